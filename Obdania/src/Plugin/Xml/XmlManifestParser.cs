/*
 * Turns a plugin's XML manifest into a PluginRepository: the stream is deserialized into an
 * XmlManifest, then each codec, filter and adjustment entry becomes a live object built from types
 * in the given assembly. Any of the three sections may be missing.
 */
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Obdania.Core;
using Obdania.Logging;
using Obdania.Plugin;

namespace Obdania.Plugin.Xml
{
    static class XmlManifestParser
    {
        private static readonly Logger Log = Logger.GetCurrentClassLogger();

        public static PluginRepository Parse(Stream stream, Assembly assembly)
        {
            // The stream is read here but not closed.
            XmlSerializer s = new XmlSerializer(typeof(XmlManifest));
            XmlManifest manifest = (XmlManifest)s.Deserialize(stream);

            PluginRepository repository = new PluginRepository();

            if (manifest.Codecs != null)
            {
                foreach (XmlCodecDefinition definition in manifest.Codecs)
                {
                    // A codec without a format aborts the whole parse, and the partly filled
                    // repository is discarded.
                    if (definition.Format == null)
                    {
                        throw new XmlManifestException("Missing format definition for codec");
                    }

                    // A second codec for a format already added makes AddCodec throw.
                    repository.AddCodec(definition.Format.ToImageFormat(), definition.CreateInstance(assembly));
                    Log.Info("Found codec " + definition.Format.Name);
                }
            }

            if (manifest.Filters != null)
            {
                foreach (var definition in manifest.Filters)
                {
                    repository.AddFilterDefinition(definition.ToFilterDefinition(assembly));
                    Log.Info("Found filter " + definition.Name);
                }
            }

            if (manifest.Adjustments != null)
            {
                foreach (var definition in manifest.Adjustments)
                {
                    // Adjustments join the same list as filters, so FilterDefinitions lists both.
                    repository.AddFilterDefinition(definition.ToAdjustmentDefinition(assembly));
                    Log.Info("Found adjustment " + definition.Name);
                }
            }

            return repository;
        }
    }
}
