/*
 * Defines the root of a plugin manifest for XmlSerializer. Repeated codec, filter and adjustment
 * elements fill the three arrays, and filter and adjustment entries share one element shape.
 */
using System.Xml.Serialization;
using Obdania.Plugin;

namespace Obdania.Plugin.Xml
{
    [XmlRoot("manifest")]
    public class XmlManifest
    {
        [XmlElement("codec")]
        public XmlCodecDefinition[] Codecs
        {
            get;
            set;
        }

        [XmlElement("filter")]
        public XmlFilterDefinition[] Filters
        {
            get;
            set;
        }

        [XmlElement("adjustment")]
        public XmlFilterDefinition[] Adjustments
        {
            get;
            set;
        }
    }
}
