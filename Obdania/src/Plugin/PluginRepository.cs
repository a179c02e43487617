/*
 * Collects the image codecs and filter definitions that plugins supply: codecs keyed by image
 * format, filters in the order added. Per-plugin repositories can be merged into one with Add.
 */
using System.Collections.Generic;
using System.Linq;
using Obdania.Core;

namespace Obdania.Plugin
{
    public class PluginRepository
    {
        private readonly Dictionary<ImageFormat, ImageCodec> codecs = new Dictionary<ImageFormat, ImageCodec>();
        private readonly List<IFilterDefinition> filters = new List<IFilterDefinition>();

        public void Add(PluginRepository other)
        {
            foreach (var e in other.codecs)
            {
                // Dictionary.Add throws ArgumentException for a format already present, so a clash
                // stops the merge partway.
                codecs.Add(e.Key, e.Value);
            }

            this.filters.AddRange(other.filters);
        }

        public void AddCodec(ImageFormat format, ImageCodec codec)
        {
            codecs.Add(format, codec);
        }

        public IEnumerable<ImageFormat> ReadableFormats
        {
            // Recomputed on each enumeration.
            get { return codecs.Where(e => e.Value.CanRead).Select(e => e.Key); }
        }

        public IEnumerable<ImageFormat> WritableFormats
        {
            get { return codecs.Where(e => e.Value.CanWrite).Select(e => e.Key); }
        }

        public ImageCodec GetCodec(ImageFormat format)
        {
            return codecs[format];
        }

        public ImageCodec GetCodecForFileExtension(string fileExtension)
        {
            // With no match, FirstOrDefault yields a default pair, so the result is
            // default(ImageCodec).
            return codecs.FirstOrDefault(e => e.Key.IsValidFileExtension(fileExtension)).Value;
        }

        public void AddFilterDefinition(IFilterDefinition filter)
        {
            filters.Add(filter);
        }

        public IEnumerable<IFilterDefinition> FilterDefinitions
        {
            // Returns the list itself, so later additions show through.
            get { return this.filters; }
        }
    }
}
