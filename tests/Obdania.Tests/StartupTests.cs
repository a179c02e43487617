using System.IO;
using System.Linq;
using System.Xml.Linq;
using Obdania.Plugin;
using Xunit;

namespace Obdania.Tests
{
    public class StartupTests
    {
        // The build lays the bundles out beside Obdania.exe, where Program looks by default.
        internal static readonly string PluginsRoot = Path.GetFullPath(Path.Combine(
            System.AppDomain.CurrentDomain.BaseDirectory, "../../../../../001_Obdania/bin/Debug/net48/Plugins"));

        [Fact]
        public void CommandLineSplitsFilesAndOptions()
        {
            var commandLine = CommandLine.Parse(new[] { "a.png", "/Plugins:dir", "/quiet", "sub/b.pcx" });
            Assert.Equal(new[] { "a.png", "sub/b.pcx" }, commandLine.Files);
            Assert.True(commandLine.ContainsOption("plugins"));
            Assert.Equal("dir", commandLine.GetOption("plugins"));
            Assert.False(commandLine.ContainsOption("quiet"));
        }

        [Fact]
        public void LoaderLoadsEveryBundleAndSkipsABrokenOne()
        {
            string root = Path.Combine(Path.GetTempPath(), "obdania-plugins-" + Path.GetRandomFileName());
            foreach (var dir in Directory.GetDirectories(PluginsRoot))
            {
                string target = Directory.CreateDirectory(Path.Combine(root, Path.GetFileName(dir))).FullName;
                foreach (var file in Directory.GetFiles(dir))
                    File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
            }
            string broken = Directory.CreateDirectory(Path.Combine(root, "ObdaniaFilters2")).FullName;
            File.Copy(Path.Combine(root, "ObdaniaFilters", "ObdaniaFilters.dll"), Path.Combine(broken, "ObdaniaFilters2.dll"));
            File.WriteAllText(Path.Combine(broken, "manifest.xml"), "<manifest><filter name=\"X\" class=\"No.Such\" /></manifest>");

            PluginRepository repository = PluginLoader.LoadPlugins(root);

            var manifests = Directory.GetDirectories(PluginsRoot).Select(d => XDocument.Load(Path.Combine(d, "manifest.xml")).Root).ToList();
            var formats = manifests.SelectMany(m => m.Elements("codec")).Select(c => c.Element("format").Attribute("name").Value);
            var filters = manifests.SelectMany(m => m.Elements("filter").Concat(m.Elements("adjustment"))).Select(f => f.Attribute("name").Value);
            Assert.Equal(3, manifests.Count);
            Assert.Equal(formats.OrderBy(n => n), repository.ReadableFormats.Select(f => f.Name).OrderBy(n => n));
            Assert.Equal(filters.OrderBy(n => n), repository.FilterDefinitions.Select(f => f.Name).OrderBy(n => n));
            Directory.Delete(root, true);
        }
    }
}
