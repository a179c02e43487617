/*
 * Declares a serializable exception that adds no data of its own, so every constructor only
 * forwards to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Obdania.Plugin.Xml
{
    [Serializable]
    public class XmlManifestException : Exception
    {
        public XmlManifestException() { }
        public XmlManifestException(string message) : base(message) { }
        public XmlManifestException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Used when deserializing; the base restores message and inner exception, which covers all
        /// this type's state.
        /// </summary>
        protected XmlManifestException(
          SerializationInfo info,
          StreamingContext context) : base(info, context) { }
    }
}
