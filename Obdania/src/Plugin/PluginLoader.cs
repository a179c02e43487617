/*
 * Loads plugin bundles from the subdirectories of a root folder and merges them into one
 * repository. A bundle named X must contain X.dll and manifest.xml. The manifest is parsed against
 * the loaded assembly to produce that bundle's repository. A failure in one bundle is logged, and
 * loading continues with the next bundle.
 */
using System;
using System.IO;
using System.Reflection;

using Obdania.Logging;
using Obdania.Plugin.Xml;
using System.Runtime.Serialization;

namespace Obdania.Plugin
{
    static class PluginLoader
    {
        private static readonly Logger Log = Logger.GetCurrentClassLogger();

        /// <summary>
        /// Private wrapper that marks failures from one bundle. Its message is the bundle name, and
        /// the real cause is the inner exception.
        /// </summary>
        [Serializable]
        private class BundleException : Exception
        {
            public BundleException(string message, Exception inner) : base(message, inner) { }

            /// <summary>
            /// Serialization constructor that goes with the Serializable attribute.
            /// </summary>
            protected BundleException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        }

        public static PluginRepository LoadPlugins(string pluginsRoot)
        {
            var pluginRepository = new PluginRepository();

            // A missing root is not an error; an empty repository is returned.
            if (Directory.Exists(pluginsRoot))
            {
                Log.Info("Loading plugins from " + pluginsRoot);
                
                foreach (string bundleRoot in Directory.EnumerateDirectories(pluginsRoot))
                {
                    try
                    {
                        // Only BundleException is caught here. LoadBundle wraps every failure in
                        // one, so a bad bundle never stops the others from loading.
                        pluginRepository.Add(LoadBundle(bundleRoot));
                    }
                    catch (BundleException ex)
                    {
                        Log.Error("Error loading plugin " + ex.Message, ex.InnerException);
                    }
                }
            }

            return pluginRepository;
        }

        private static PluginRepository LoadBundle(string bundleRoot)
        {
            // The directory name is also the DLL's base name, for example plugins/Blur loads
            // plugins/Blur/Blur.dll.
            string bundleName = Path.GetFileName(bundleRoot);
            Log.Info("Loading plugin " + bundleName);
            try
            {
                string dllPath = Path.Combine(bundleRoot, bundleName + ".dll");
                Assembly assembly = Assembly.LoadFrom(dllPath);

                string manifestPath = Path.Combine(bundleRoot, "manifest.xml");
                using (Stream stream = File.OpenRead(manifestPath))
                {
                    return XmlManifestParser.Parse(stream, assembly);
                }
            }
            catch (Exception ex)
            {
                // Wraps any failure, including a missing DLL, a missing manifest or a parse error,
                // with the bundle name for the log.
                throw new BundleException(bundleName, ex);
            }
        }
    }
}
