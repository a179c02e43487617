/*
 * Maps a codec's format element, with its name and its repeated file-extension children, to an
 * ImageFormat. It throws a manifest error if either is missing.
 */
using System.Xml.Serialization;

namespace Obdania.Plugin.Xml
{
    public class XmlImageFormatDefinition
    {
        [XmlAttribute("name")]
        public string Name
        {
            get;
            set;
        }

        [XmlElement("file-extension")]
        public string[] FileExtensions
        {
            get;
            set;
        }

        public ImageFormat ToImageFormat()
        {
            if (Name == null)
                throw new XmlManifestException("Missing format name in codec definition");

            // A null array, as when no file-extension element was read, is rejected here before
            // the format is built.
            if (FileExtensions == null)
                throw new XmlManifestException("No file extensions defined for codec " + Name);

            return new ImageFormat(Name, FileExtensions);
        }
    }
}
