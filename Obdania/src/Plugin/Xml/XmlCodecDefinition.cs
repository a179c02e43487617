/*
 * Maps one codec element of a plugin manifest to a class name and an image format. It creates the
 * codec from a given assembly by reflection.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;
using Obdania.Core;

namespace Obdania.Plugin.Xml
{
    public class XmlCodecDefinition
    {
        [XmlAttribute("class")]
        public string Class
        {
            get;
            set;
        }

        [XmlElement("format")]
        public XmlImageFormatDefinition Format
        {
            get;
            set;
        }

        public ImageCodec CreateInstance(Assembly assembly)
        {
            if (Class == null)
                throw new XmlManifestException("Missing class name in codec definition");

            // Assembly.GetType returns null for an unknown name, so that case becomes a manifest
            // error. The type needs a public parameterless constructor and must be an ImageCodec,
            // or the creation or cast throws.
            Type type = assembly.GetType(Class);
            if (type == null)
                throw new XmlManifestException("Class not found: " + Class);

            return (ImageCodec)Activator.CreateInstance(type);
        }
    }
}
