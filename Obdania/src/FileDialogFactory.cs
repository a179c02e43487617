using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Obdania.Plugin;

namespace Obdania
{
    /// <summary>
    /// Creates open and save dialogs whose filters list the formats the plug-ins can read or write.
    /// The filters are built once, from the codecs present when the factory is created.
    /// </summary>
    public sealed class FileDialogFactory
    {
        private readonly string openFilter;
        private readonly string saveFilter;

        private FileDialogFactory(string openFilter, string saveFilter)
        {
            this.openFilter = openFilter;
            this.saveFilter = saveFilter;
        }

        /// <summary>
        /// The open filter starts with one entry covering every readable extension.
        /// </summary>
        public static FileDialogFactory Create(PluginRepository pluginRepository)
        {
            var readable = pluginRepository.ReadableFormats.ToList();
            var all = new[] { "All Images", string.Join(";", readable.SelectMany(Patterns)) };
            return new FileDialogFactory(string.Join("|", all.Concat(Filters(readable))), string.Join("|", Filters(pluginRepository.WritableFormats)));
        }

        public OpenFileDialog CreateOpenFileDialog()
        {
            return new OpenFileDialog { Filter = openFilter };
        }

        public SaveFileDialog CreateSaveFileDialog(string defaultName)
        {
            return new SaveFileDialog { Filter = saveFilter, FileName = defaultName };
        }

        private static IEnumerable<string> Filters(IEnumerable<ImageFormat> formats)
        {
            return formats.SelectMany(f => new[] { f.Name, string.Join(";", Patterns(f)) });
        }

        private static IEnumerable<string> Patterns(ImageFormat format)
        {
            return format.GetFileExtensions().Select(e => "*." + e);
        }
    }
}
