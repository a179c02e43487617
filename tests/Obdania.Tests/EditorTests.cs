/*
 * Runs commands, undo and redo, layer edits, selections, clipboard, resize, crop and filter
 * preview on a fresh 10x10 white session; xUnit creates a new instance for each test. ImageEditor
 * and the services only queue their work on the shared TaskQueue, so every step is followed by
 * Wait before the session is inspected, and Run executes commands and then waits. At and Red read
 * one byte at image coordinates by converting them to the accessor's own row and column.
 */
using System.Threading;
using Obdania.Core;
using Obdania.Editor;
using Obdania.Editor.Commands;
using Obdania.Editor.Preview;
using Obdania.Editor.Services;
using Obdania.Filters;
using Obdania.Threading;
using Xunit;
using FilterService = Obdania.Editor.Services.FilterService;

namespace Obdania.Tests
{
    /// <summary>
    /// Drives a 10x10 white image through ImageEditor and the services, as the program joins them,
    /// waiting for the task queue where they queue their work.
    /// </summary>
    public class EditorTests
    {
        /// <summary>
        /// The field initializer runs before the constructor, so session exists when the editor is
        /// built from it.
        /// </summary>
        private readonly Session session = new SessionFactory().CreateSession(10, 10, SessionFactory.Background.White);
        private readonly ImageEditor editor;

        public EditorTests()
        {
            // The last argument is the history size; 20 is more than any test here fills.
            editor = new ImageEditor(session, TaskQueue.Instance, new TaskToken(), 20);
        }

        private sealed class Clipboard : IClipboard
        {
            /// <summary>
            /// Public so that tests can read what was cut or copied, and reset it to null between
            /// steps.
            /// </summary>
            public CompositeLayer Contents;

            public void SetContents(CompositeLayer layer)
            {
                Contents = layer;
            }
        }

        /// <summary>
        /// The queue runs in order, so once this action has run, all work queued before it has too.
        /// </summary>
        private static void Wait()
        {
            var done = new ManualResetEventSlim();
            TaskQueue.Instance.Add(done.Set);
            // Fails the test if the queue has not reached this action within ten seconds.
            Assert.True(done.Wait(10000));
        }

        private void Run(params NewCommand[] commands)
        {
            foreach (NewCommand command in commands)
                editor.Execute(command);
            Wait();
        }

        private static byte At(Accessor acc, int x, int y)
        {
            var row = new byte[acc.Width];
            // Accessor rows and columns start at its bounds: for a layer at (2,2,3,3), pixel (3,3)
            // is row 1, column 1.
            acc.Read(y - acc.Bounds.Y, row);
            return row[x - acc.Bounds.X];
        }

        private byte Red(int layer, int x, int y)
        {
            return At(session.Image.Layers[layer].GetAccessor(ChannelType.Red), x, y);
        }

        [Fact]
        public void FilterUndoThenRedo()
        {
            // The layer starts white, so inverting turns red 255 into 0.
            new FilterService(session, editor).ApplyFilter(new InvertFilter(), "Invert");
            Wait();
            Assert.Equal(0, Red(0, 5, 5));
            Assert.Equal("Invert", editor.History.UndoCommandName);

            editor.History.Undo();
            Wait();
            Assert.Equal(255, Red(0, 5, 5));
            Assert.False(editor.History.CanUndo);

            editor.History.Redo();
            Wait();
            Assert.Equal(0, Red(0, 5, 5));
            Assert.False(editor.History.CanRedo);
        }

        [Fact]
        public void HistoryDropsTheOldestPastItsSize()
        {
            // With a history of size 2, the three Add Layer commands keep only the last two
            // entries. The third Undo then has nothing to undo, so the layer count goes from 4
            // back to 2, not 1.
            var small = new ImageEditor(session, TaskQueue.Instance, new TaskToken(), 2);
            for (int i = 0; i < 3; i++)
                small.Execute(new AddLayerCommand());
            small.History.Undo();
            small.History.Undo();
            small.History.Undo();
            Wait();
            Assert.Equal(2, session.Image.Layers.Count);
            Assert.False(small.History.CanUndo);
            Assert.Equal("Add Layer", small.History.RedoCommandName);
        }

        [Fact]
        public void AddDeleteDuplicateReorderAndMergeLayers()
        {
            var layers = session.Image.Layers;
            // The only layer is the background, so Delete is refused.
            Assert.False(editor.CanExecute(new DeleteActiveLayerCommand()));

            Run(new AddLayerCommand());
            Assert.Equal("Layer 2", layers[1].Name);
            Assert.Equal(1, session.ActiveLayerIndex);
            // Deleting removes Layer 2, and duplicating the background that is then active adds
            // "Background Copy" above it.
            Run(new DeleteActiveLayerCommand(), new DuplicateActiveLayerCommand());
            Assert.Equal(new[] { "Background", "Background Copy" }, new[] { layers[0].Name, layers[1].Name });

            var service = new LayerService(session, editor, new ThumbnailCache());
            // Moves the layer at index 1 to index 0, so the copy becomes the bottom layer.
            service.ReorderLayer(1, 0);
            Wait();
            Assert.Equal("Background Copy", layers[0].Name);
            Assert.False(editor.CanExecute(new MergeDownCommand()));

            // The inverted top layer covers the one below when merged into it.
            service.SetActiveLayer(1);
            // The filter is queued before the merge, and the queue runs in order, so the wait in
            // Run covers both.
            new FilterService(session, editor).ApplyFilter(new InvertFilter(), "Invert");
            Run(new MergeDownCommand());
            Assert.Single(layers);
            Assert.Equal(0, Red(0, 5, 5));
        }

        /// <summary>
        /// Undoing a layer added above the middle one, and merging the middle one down, leave
        /// active the layer that was below the one removed.
        /// </summary>
        [Fact]
        public void RemovingALayerActivatesTheOneBelowIt()
        {
            // Gives Background, Layer 2 and Layer 3; the next add goes above Layer 2 at index 1,
            // and undoing it must make Layer 2 active again.
            Run(new AddLayerCommand(), new AddLayerCommand());
            session.ActiveLayerIndex = 1;
            Run(new AddLayerCommand());
            editor.History.Undo();
            Wait();
            Assert.Equal("Layer 2", session.ActiveLayer.Name);

            // Merging Layer 2 into Background removes Layer 2, so Background becomes active.
            Run(new MergeDownCommand());
            Assert.Equal("Background", session.ActiveLayer.Name);
        }

        private sealed class ThumbnailCache : IThumbnailCache
        {
            /// <summary>
            /// Does nothing; LayerService only needs an IThumbnailCache to call.
            /// </summary>
            public void CacheThumbnail(Layer layer, CompositeLayer thumbnail) { }
            public void RemoveThumbnail(Layer layer) { }
            public void Clear() { }
        }

        [Fact]
        public void SelectRectangleThenInvertWithAddAndSubtract()
        {
            // (0,0,4,4) plus (4,0,4,4) covers (0,0,8,4); subtracting (0,0,2,4) leaves columns 2 to
            // 7, so the bounds become (2,0,6,4).
            Run(new SelectRectangleCommand(new Rectangle(0, 0, 4, 4), SelectionMode.Default),
                new SelectRectangleCommand(new Rectangle(4, 0, 4, 4), SelectionMode.Add),
                new SelectRectangleCommand(new Rectangle(0, 0, 2, 4), SelectionMode.Subtract));
            Assert.Equal(new Rectangle(2, 0, 6, 4), session.Selection.Bounds);

            // Inverting within the image selects (0,0) and (5,4), which were outside, and
            // deselects (5,2).
            Run(new InvertSelectionCommand());
            Assert.Equal(255, MaskSelectionTests.At(session.Selection, 0, 0));
            Assert.Equal(0, MaskSelectionTests.At(session.Selection, 5, 2));
            Assert.Equal(255, MaskSelectionTests.At(session.Selection, 5, 4));

            // Only the inversion is undone, so the bounds go back to those of the rectangles.
            editor.History.Undo();
            Wait();
            Assert.Equal(new Rectangle(2, 0, 6, 4), session.Selection.Bounds);
        }

        [Fact]
        public void CutAndCopyGiveTheSelectionToTheClipboardAndPasteAddsALayer()
        {
            var clipboard = new Clipboard();
            Run(new SelectRectangleCommand(new Rectangle(2, 2, 3, 3), SelectionMode.Default), new CopyCommand(clipboard));
            Assert.Equal(new Rectangle(2, 2, 3, 3), clipboard.Contents.Bounds);
            // The copy carries alpha 255 inside the selection, even though the active layer has no
            // alpha channel.
            Assert.Equal(255, At(clipboard.Contents.GetAccessor(ChannelType.Alpha), 3, 3));
            Assert.False(((CompositeLayer)session.ActiveLayer).HasAlpha);

            clipboard.Contents = null;
            // Cut gives the clipboard the white pixels and clears them from the layer, which gains
            // alpha: 0 inside the cut square, and 255 at (1,1) outside it.
            Run(new CutCommand(clipboard));
            Assert.Equal(255, At(clipboard.Contents.GetAccessor(ChannelType.Red), 3, 3));
            Assert.Equal(0, At(session.ActiveLayer.GetAccessor(ChannelType.Alpha), 3, 3));
            Assert.Equal(255, At(session.ActiveLayer.GetAccessor(ChannelType.Alpha), 1, 1));

            Run(new PasteCommand(clipboard.Contents));
            Assert.Equal(2, session.Image.Layers.Count);
            // Paste adds the very layer object it was given and makes it active.
            Assert.Same(clipboard.Contents, session.ActiveLayer);
        }

        [Fact]
        public void ResizeAndCropChangeTheSizeAndUndoRestoresIt()
        {
            Run(new ResizeImageCommand(20, 16, ResamplingAlgorithm.Bilinear));
            Assert.Equal(new Size(20, 16), session.Image.Size);
            // Cropping (5,5,4,3) from the 20x16 image gives a 4x3 image, and the layer moves to
            // the origin.
            new ImageService(session.Image, editor).CropImage(new Rectangle(5, 5, 4, 3));
            Wait();
            Assert.Equal(new Size(4, 3), session.Image.Size);
            Assert.Equal(new Rectangle(0, 0, 4, 3), session.ActiveLayer.Bounds);

            editor.History.Undo();
            Wait();
            Assert.Equal(new Size(20, 16), session.Image.Size);
            // The second Undo takes back the resize, returning to 10x10 with the layer at
            // (0,0,10,10).
            editor.History.Undo();
            Wait();
            Assert.Equal(new Size(10, 10), session.Image.Size);
            Assert.Equal(new Rectangle(0, 0, 10, 10), session.ActiveLayer.Bounds);
        }

        [Fact]
        public void FilterPreviewChangesThePreviewButNotTheLayerUntilApplied()
        {
            // At zoom 2 the 10x10 image renders as 20x20, so preview pixel (19,19) shows image
            // pixel (9,9).
            var view = new ImageView { Zoom = 2, Viewport = new Rectangle(0, 0, 100, 100) };
            var preview = new ImagePreview(session, view);
            var target = new AsyncPreviewCommandTarget(preview, TaskQueue.Instance);
            Assert.Equal(new Rectangle(0, 0, 20, 20), preview.RenderedBounds);
            Assert.Equal(255, At(preview.GetPreviewAccessor(preview.RenderedBounds).Red, 19, 19));

            // The preview command inverts only the rendered preview; the layer itself stays white.
            target.SetPreviewCommand(new FilterPreviewCommand(new InvertFilter()));
            Wait();
            Assert.Equal(0, At(preview.GetPreviewAccessor(preview.RenderedBounds).Red, 19, 19));
            Assert.Equal(255, Red(0, 9, 9));

            target.ClearPreviewCommand();
            new FilterService(session, editor).ApplyFilter(new InvertFilter(), "Invert");
            Wait();
            Assert.Equal(0, Red(0, 9, 9));
            // After the filter is applied for real, re-rendering the corner of the preview shows
            // the inverted layer.
            Assert.Equal(0, At(preview.GetPreviewAccessor(new Rectangle(18, 18, 2, 2)).Red, 19, 19));
        }
    }
}
