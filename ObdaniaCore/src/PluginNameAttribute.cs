/*
 * Class attribute that stores the plugin name given at construction and exposes it through the
 * read-only Name.
 */
namespace Obdania.Core
{
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginNameAttribute : Attribute
    {
        public PluginNameAttribute(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return this.name; }
        }

        private readonly string name;
    }
}
