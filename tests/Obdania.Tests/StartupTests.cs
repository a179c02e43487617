/*
 * Tests how the program starts: parsing the command line, loading the plug-in bundles from the
 * folder beside the built executable, and opening a PNG into an editor window through the
 * application context. A module initializer turns off WinForms' automatic synchronization context
 * before any test runs, and parallel test runs are disabled for the whole assembly. PluginsRoot is
 * shared with other test classes, which load their codecs from it.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using Obdania.Editor;
using Obdania.Plugin;
using Xunit;

// Windows and the editors' task queue are shared by the whole process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The C# compiler recognizes this attribute by its full name, so declaring it here lets Init
    /// run as a module initializer on net48, which lacks the type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace Obdania.Tests
{
    internal static class TestSetup
    {
        /// <summary>
        /// A control made on a test thread would install WinForms' context there, and xunit would
        /// then post its own continuations to a message queue that no loop empties.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }
    }

    public class StartupTests
    {
        // The build lays the bundles out beside Obdania.exe, where Program looks by default.
        internal static readonly string PluginsRoot = Path.GetFullPath(Path.Combine(
            System.AppDomain.CurrentDomain.BaseDirectory, "../../../../../Obdania/bin/Debug/net48/Plugins"));

        [Fact]
        public void CommandLineSplitsFilesAndOptions()
        {
            // Arguments starting with a slash are options written as name:value, and the lookup
            // ignores case, so "/Plugins:dir" is found as "plugins"; other arguments, including
            // relative paths, stay files in their given order.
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
            // The broken bundle reuses the real filters DLL under a new name, but its manifest
            // names a class that does not exist, so loading it must fail and be skipped.
            string broken = Directory.CreateDirectory(Path.Combine(root, "ObdaniaFilters2")).FullName;
            File.Copy(Path.Combine(root, "ObdaniaFilters", "ObdaniaFilters.dll"), Path.Combine(broken, "ObdaniaFilters2.dll"));
            File.WriteAllText(Path.Combine(broken, "manifest.xml"), "<manifest><filter name=\"X\" class=\"No.Such\" /></manifest>");

            // Loading must not throw on the broken bundle; the repository should hold exactly what
            // the three real manifests declare.
            PluginRepository repository = PluginLoader.LoadPlugins(root);

            // Expected names come from the real manifests alone: each codec's format name, and
            // each filter and adjustment name.
            var manifests = Directory.GetDirectories(PluginsRoot).Select(d => XDocument.Load(Path.Combine(d, "manifest.xml")).Root).ToList();
            var formats = manifests.SelectMany(m => m.Elements("codec")).Select(c => c.Element("format").Attribute("name").Value);
            var filters = manifests.SelectMany(m => m.Elements("filter").Concat(m.Elements("adjustment"))).Select(f => f.Attribute("name").Value);
            Assert.Equal(3, manifests.Count);
            Assert.Equal(formats.OrderBy(n => n), repository.ReadableFormats.Select(f => f.Name).OrderBy(n => n));
            Assert.Equal(filters.OrderBy(n => n), repository.FilterDefinitions.Select(f => f.Name).OrderBy(n => n));
            Directory.Delete(root, true);
        }

        [Fact]
        public void ContextOpensAPngIntoAnEditorWindow()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
            using (var bitmap = new System.Drawing.Bitmap(30, 20))
                bitmap.Save(path);
            var context = new ObdaniaApplicationContext(new SessionFactory(), PluginLoader.LoadPlugins(PluginsRoot));

            // A GDI read reports a loss, so the fidelity warning shows over the new window; the
            // timer answers it.
            var timer = new Timer { Interval = 100 };
            // Every open form other than an editor window is the fidelity warning; closing it ends
            // the modal loop that OpenImage is blocked in.
            timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => !(f is ImageEditorForm)).ToList().ForEach(f => f.Close());
            timer.Start();
            Assert.True(context.OpenImage(path));
            timer.Dispose();

            // The editor window's title begins with the file name, which picks out the window this
            // test opened.
            Application.OpenForms.OfType<ImageEditorForm>().Single(f => f.Text.StartsWith(Path.GetFileName(path))).Close();
            File.Delete(path);
        }
    }
}
