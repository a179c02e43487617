/*
 * Class attribute that stores the plugin version as a plain, unparsed string and exposes it
 * through the read-only Version.
 */
namespace Obdania.Core
{
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginVersionAttribute : Attribute
    {
        public PluginVersionAttribute(string version)
        {
            this.version = version;
        }

        public string Version
        {
            get { return this.version; }
        }

        private readonly string version;
    }
}
