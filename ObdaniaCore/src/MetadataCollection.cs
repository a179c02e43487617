/*
 * Holds raw byte chunks keyed by a four-character type string and exposes them through an indexer
 * and enumeration. Clone copies every chunk array, so changing a clone's arrays does not reach the
 * original.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Obdania.Core
{
    /** Contains raw metadata chunks indexed by type */
    public sealed class MetadataCollection : ICloneable, IEnumerable<KeyValuePair<string, byte[]>>
    {
        private readonly IDictionary<string, byte[]> metadata;

        internal MetadataCollection()
        {
            metadata = new Dictionary<string, byte[]>();
        }

        /// <summary>
        /// Each chunk array is copied, not only the dictionary that holds it.
        /// </summary>
        MetadataCollection(MetadataCollection other)
        {
            metadata = new Dictionary<string, byte[]>();
            foreach (var entry in other.metadata)
            {
                // A null chunk stored through the indexer stays null.
                metadata[entry.Key] = entry.Value == null ? null : (byte[]) entry.Value.Clone();
            }
        }

        /** Clones this collection, including its contents */
        public MetadataCollection Clone()
        {
            return new MetadataCollection(this);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /** Accesses a raw metadata chunk */
        public byte[] this[string type]
        {
            get
            {
                ValidateMetadataType(type);
                byte[] value;
                // A missing type gives null instead of throwing.
                metadata.TryGetValue(type, out value);
                return value;
            }
            set
            {
                ValidateMetadataType(type);
                // Setting replaces any chunk of the same type. Null may be stored, and it then
                // reads back as null.
                metadata[type] = value;
            }
        }

        /** Removes a metadata chunk */
        public void Remove(String type)
        {
            // Unlike the indexer, removal does not check the type's length, and an unknown type is
            // ignored.
            metadata.Remove(type);
        }

        private void ValidateMetadataType(string type)
        {
            // Only the length is checked, so any four characters pass. A null type throws when its
            // Length is read.
            if (type.Length != 4)
            {
                throw new System.ArgumentException("Metadata type must be exactly 4 characters long");
            }
        }

        public IEnumerator<KeyValuePair<string, byte[]>> GetEnumerator()
        {
            // This enumerates the live dictionary and returns the stored arrays themselves, not
            // copies.
            return metadata.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return metadata.GetEnumerator();
        }
    }
}
