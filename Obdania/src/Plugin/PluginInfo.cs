/*
 * Describes a plugin type. Name, version and author are read from the plugin attributes declared
 * on the type itself, ignoring inherited ones. The id is the type's full name and the location is
 * its assembly's file path. The private constructor means instances come only from ForType, which
 * ForObject reaches through the object's runtime type.
 */
using System;
using System.Diagnostics.Contracts;
using Obdania.Core;

namespace Obdania.Plugin
{
    public class PluginInfo
    {
        private PluginInfo() { }

        public string Name { get; private set; }
        public string Version { get; private set; }
        public string Author { get; private set; }
        public string Id { get; private set; }
        public string Location { get; private set; }

        [Pure]
        public static PluginInfo ForObject(object obj)
        {
            return ForType(obj.GetType());
        }

        [Pure]
        public static PluginInfo ForType(Type type)
        {
            return new PluginInfo
            {
                Name = FindAttributeValue<PluginNameAttribute>(type, attr => attr.Name),
                Version = FindAttributeValue<PluginVersionAttribute>(type, attr => attr.Version),
                Author = FindAttributeValue<PluginAuthorAttribute>(type, attr => attr.Author),
                Id = type.FullName,
                Location = type.Assembly.Location
            };
        }

        /// <summary>
        /// A missing attribute gives an empty string; if several are present, only the first one
        /// returned is read.
        /// </summary>
        private static string FindAttributeValue<T>(Type type, Func<T, string> resolver)
        {
            object[] attributes = type.GetCustomAttributes(typeof(T), inherit: false);
            if (attributes.Length > 0)
                return resolver.Invoke((T)attributes[0]);
            else
                return "";
        }
    }
}
