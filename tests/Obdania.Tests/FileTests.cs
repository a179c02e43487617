using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Obdania.Codecs;
using Obdania.Core;
using Obdania.Editor;
using Obdania.Editor.Commands;
using Obdania.Gdi.Codecs;
using Obdania.Plugin;
using Obdania.PresentationModels;
using Obdania.Threading;
using Xunit;

namespace Obdania.Tests
{
    /// <summary>
    /// The File menu's parts without their dialogs: filters, title and dirty state, save and reopen.
    /// </summary>
    public class FileTests
    {
        private static readonly PluginRepository Plugins = PluginLoader.LoadPlugins(StartupTests.PluginsRoot);

        private static string TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + "." + extension);
        }

        private sealed class ReadOnlyCodec : ImageCodec
        {
            public override bool CanRead { get { return true; } }
            public override bool CanWrite { get { return false; } }
            public override Image Read(Stream stream, out ImageFidelity fidelity) { throw new NotSupportedException(); }
            public override void Write(Image image, Stream stream, out ImageFidelity fidelity) { throw new NotSupportedException(); }
        }

        [Fact]
        public void OpenFilterListsReadableFormatsAndSaveFilterWritableOnes()
        {
            var repository = new PluginRepository();
            repository.AddCodec(new ImageFormat("PNG", new[] { "png" }), new PngImageCodec());
            repository.AddCodec(new ImageFormat("JPEG", new[] { "jpg", "jpeg" }), new JpegImageCodec());
            repository.AddCodec(new ImageFormat("RO", new[] { "ro" }), new ReadOnlyCodec());
            var factory = FileDialogFactory.Create(repository);

            Assert.Equal("All Images|*.png;*.jpg;*.jpeg;*.ro|PNG|*.png|JPEG|*.jpg;*.jpeg|RO|*.ro", factory.CreateOpenFileDialog().Filter);
            var save = factory.CreateSaveFileDialog("a.png");
            Assert.Equal("PNG|*.png|JPEG|*.jpg;*.jpeg", save.Filter);
            Assert.Equal("a.png", save.FileName);
        }

        /// <summary>
        /// Any history change marks every model of the session dirty; a document never saved can
        /// always be saved, one with a file only once changed, and saving clears the mark.
        /// </summary>
        [Fact]
        public void HistoryMarksDirtyAndSaveClearsIt()
        {
            var session = new SessionFactory().CreateSession(8, 6, SessionFactory.Background.White);
            var editor = new ImageEditor(session, TaskQueue.Instance, new TaskToken(), 20);
            string path = TempFile("fgx");
            var untitled = new FilePresentationModel(null, session, editor.History, null);
            var model = new FilePresentationModel(null, session, editor.History, new ImageFile(path, new FgxImageCodec()));
            var changed = new ManualResetEventSlim();
            model.RegisterView((s, e) => changed.Set());
            changed.Reset();

            Assert.Equal("Untitled", untitled.FileTitle);
            Assert.Equal(Path.GetFileName(path), model.FileTitle);
            Assert.True(untitled.CanSave);
            Assert.False(untitled.IsDirty || model.IsDirty || model.CanSave);

            editor.Execute(new AddLayerCommand());
            Assert.True(changed.Wait(10000));
            Assert.True(untitled.IsDirty && model.IsDirty && model.CanSave);

            model.OnSave(null, EventArgs.Empty);
            Assert.False(model.IsDirty || model.CanSave);
            ImageFidelity fidelity;
            Assert.Equal(2, new ImageFile(path, new FgxImageCodec()).Open(out fidelity).Layers.Count);
            untitled.Dispose();
            model.Dispose();
            File.Delete(path);
        }

        /// <summary>
        /// Yes to the prompt on closing a changed document, then a save that fails because its
        /// folder is gone: the error is shown and the window stays open. A timer answers the two
        /// message boxes from within their modal loops.
        /// </summary>
        [Fact]
        public void ClosingIsCancelledWhenTheSaveFails()
        {
            var session = new SessionFactory().CreateSession(8, 6, SessionFactory.Background.White);
            var editor = new ImageEditor(session, TaskQueue.Instance, new TaskToken(), 20);
            string path = Path.Combine(TempFile("gone"), "a.fgx");
            var model = new FilePresentationModel(null, session, editor.History, new ImageFile(path, new FgxImageCodec()));
            var changed = new ManualResetEventSlim();
            model.RegisterView((s, e) => changed.Set());
            changed.Reset();
            editor.Execute(new AddLayerCommand());
            Assert.True(changed.Wait(10000));

            var answers = new Queue<DialogResult>(new[] { DialogResult.Yes, DialogResult.OK });
            var closing = new FormClosingEventArgs(CloseReason.UserClosing, false);
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(form => form.Modal && form.DialogResult == DialogResult.None).ToList())
                        box.DialogResult = answers.Dequeue();
                };
                timer.Start();
                model.OnEditorClosing(null, closing);
            }
            Assert.Empty(answers);
            Assert.True(closing.Cancel);
            Assert.True(model.IsDirty);
            model.Dispose();
        }

        /// <summary>
        /// One codec of each bundle, found by extension as File > Open finds it; the file is
        /// reopened while another reader holds it, as a read-only file would be. A GDI read reports
        /// a loss, so the fidelity warning shows.
        /// </summary>
        [Theory]
        [InlineData("png", ImageFidelity.ConversionLoss)]
        [InlineData("fgx", ImageFidelity.Full)]
        public void SavedFileReopensThroughItsCodec(string extension, ImageFidelity expected)
        {
            var layer = CodecTests.Pattern(new Rectangle(0, 0, 15, 6), true);
            var file = new ImageFile(TempFile(extension), Plugins.GetCodecForFileExtension(extension));
            ImageFidelity fidelity;
            file.Save(new Image(layer), out fidelity);

            Image read;
            using (File.Open(file.Path, FileMode.Open, FileAccess.Read, FileShare.Read))
                read = file.Open(out fidelity);

            Assert.Equal(expected, fidelity);
            Assert.Equal(CodecTests.Pixels(layer), CodecTests.Pixels(read.Layers[0]));
            File.Delete(file.Path);
        }
    }
}
