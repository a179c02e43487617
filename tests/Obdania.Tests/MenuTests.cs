/*
 * Drives the edit, adjust, filter, layer and view menus on a fresh 10x10 white session, through
 * the command bindings and presentation models the editor window uses. The class is the
 * IAdjustmentUIHost and records in begun any adjustment a command opens, instead of showing it. As
 * in EditorTests, work goes to the shared TaskQueue, so Wait runs before each check. At reads one
 * byte at image coordinates.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Obdania.Adjustments;
using Obdania.Commands;
using Obdania.Core;
using Obdania.Editor;
using Obdania.Editor.Commands;
using Obdania.Editor.Preview;
using Obdania.Editor.Services;
using Obdania.Plugin;
using Obdania.PresentationModels;
using Obdania.Threading;
using Obdania.UI;
using Obdania.Winforms;
using Xunit;
using FilterService = Obdania.Editor.Services.FilterService;

namespace Obdania.Tests
{
    /// <summary>
    /// Drives the menu commands on a 10x10 white image through the objects the editor window binds
    /// them with; this class stands in for the window as the adjustment UI host.
    /// </summary>
    public class MenuTests : IAdjustmentUIHost
    {
        private readonly Session session = new SessionFactory().CreateSession(10, 10, SessionFactory.Background.White);
        private readonly ImageEditor editor;
        /// <summary>
        /// Stays null while commands apply their effect directly; it is set only when a command
        /// asks the host to begin an adjustment.
        /// </summary>
        private IAdjustment begun;

        public MenuTests()
        {
            editor = new ImageEditor(session, TaskQueue.Instance, new TaskToken(), 20);
        }

        void IAdjustmentUIHost.BeginAdjustment(IAdjustment adjustment)
        {
            begun = adjustment;
        }

        /// <summary>
        /// OnPopup is protected in MenuItem, so this subclass exposes it to open the menu without a
        /// form.
        /// </summary>
        private sealed class PopupMenu : MenuItem
        {
            public void Open()
            {
                OnPopup(EventArgs.Empty);
            }
        }

        private static void Wait()
        {
            var done = new ManualResetEventSlim();
            TaskQueue.Instance.Add(done.Set);
            Assert.True(done.Wait(10000));
        }

        private static MenuItem Item(Menu menu, string text)
        {
            // Single throws if no item, or more than one item, has the text.
            return menu.MenuItems.Cast<MenuItem>().Single(item => item.Text == text);
        }

        private static byte At(Accessor acc, int x, int y)
        {
            var row = new byte[acc.Width];
            acc.Read(y - acc.Bounds.Y, row);
            return row[x - acc.Bounds.X];
        }

        [Fact]
        public void EditMenuNamesAndEnablesItsCommandsWhenItOpensOrAShortcutIsPressed()
        {
            var edit = new PopupMenu();
            using (var bindings = new CommandBindingCollection(new ImageEditorModel { Editor = editor, View = new ImageView() }))
            {
                var items = new[] { EditorCommands.Undo, EditorCommands.Redo, EditorCommands.SelectAll, EditorCommands.DeselectAll, EditorCommands.Delete }
                    .Select((command, i) =>
                    {
                        // Only Undo gets Ctrl+Z, so the later RefreshShortcut call is matched
                        // through that item.
                        var item = new MenuItem { Shortcut = i == 0 ? Shortcut.CtrlZ : Shortcut.None };
                        edit.MenuItems.Add(item);
                        bindings.Add(item, command);
                        return item;
                    }).ToArray();
                MenuItem undo = items[0], redo = items[1];
                // The binding names the item as soon as it is added, before the menu opens.
                Assert.Equal("Undo", undo.Text);

                edit.Open();
                // Opening refreshes text and state: there is no history and no selection yet, so
                // only Select All is enabled.
                Assert.Equal(new[] { "Can't Undo", "Can't Redo" }, new[] { undo.Text, redo.Text });
                Assert.Equal(new[] { false, false, true, false, false }, items.Select(item => item.Enabled));

                items[2].PerformClick();
                Wait();
                // Refreshing through the Ctrl+Z shortcut updates the whole menu, not only Undo, as
                // the changed enabled flags show.
                bindings.RefreshShortcut(Keys.Control | Keys.Z);
                Assert.Equal(session.Image.Bounds, session.Selection.Bounds);
                Assert.Equal("Undo Select All", undo.Text);
                Assert.Equal(new[] { true, false, true, true, true }, items.Select(item => item.Enabled));

                undo.PerformClick();
                Wait();
                edit.Open();
                Assert.True(session.Selection.IsEmpty);
                // Undo empties the selection and moves Select All onto the redo side.
                Assert.Equal(new[] { "Can't Undo", "Redo Select All" }, new[] { undo.Text, redo.Text });
            }
        }

        [Fact]
        public void FilterMenusHoldAdjustmentsWithShortcutsAndCategoriesAndApplyOrOpenTheAdjustment()
        {
            // Loads the plugins under StartupTests.PluginsRoot, then adds Gaussian Blur under a
            // "Blur" category.
            PluginRepository repository = PluginLoader.LoadPlugins(StartupTests.PluginsRoot);
            repository.AddFilterDefinition(new FilterDefinition("Gaussian Blur", typeof(Filters.GaussianBlurFilter), typeof(Filters.BlurParams), "Blur"));
            var filterPM = new FilterPresentationModel(new FilterService(session, editor), this);
            MenuItem[] menus = new FilterMenuFactory(repository).CreateMenu(filterPM.OnFilterClicked);

            Assert.Equal(new[] { "&Adjust", "Fil&ter" }, menus.Select(menu => menu.Text));
            Assert.Equal(Shortcut.CtrlL, Item(menus[0], "Exposure...").Shortcut);
            // The added "Blur" category comes after the loaded ones, so categories keep the order
            // in which they are first met.
            Assert.Equal(new[] { "Sharpen", "Stylize", "Blur" }, menus[1].MenuItems.Cast<MenuItem>().Select(item => item.Text));
            Assert.Equal(new[] { "Find Edges", "Emboss" }, menus[1].MenuItems["Stylize"].MenuItems.Cast<MenuItem>().Select(item => item.Text));

            MenuItem invert = Item(menus[0], "Invert");
            Assert.Equal(Shortcut.CtrlI, invert.Shortcut);
            // Invert takes no parameters, so clicking it applies the filter at once and never
            // begins an adjustment.
            invert.PerformClick();
            Wait();
            Assert.Null(begun);
            Assert.Equal(0, At(session.ActiveLayer.GetAccessor(ChannelType.Red), 5, 5));

            // An item whose text ends in "..." opens its adjustment through the host, which
            // records it in begun.
            Item(menus[1].MenuItems["Blur"], "Gaussian Blur...").PerformClick();
            Assert.Equal("Gaussian Blur", begun.Name);
        }

        /// <summary>
        /// As the window's dialog does: each change in the parameters panel updates the preview; OK
        /// commits and clears it, Cancel only clears it.
        /// </summary>
        [Fact]
        public void LayerPropertiesPreviewEachChangeAndOnlyCommitChangesTheLayer()
        {
            var preview = new ImagePreview(session, new ImageView { Viewport = new Rectangle(0, 0, 100, 100) });
            var target = new AsyncPreviewCommandTarget(preview, TaskQueue.Instance);
            // Asks the host to begin the layer properties adjustment, so begun holds it when track
            // runs.
            new LayerPresentationModel(new LayerService(session, editor, new BitmapThumbnailCache()), this).OnEditLayerProperties(null, EventArgs.Empty);
            // Waits for the queued preview work, then reads alpha at (5,5) under the preview's
            // SyncRoot.
            Func<int> alpha = () =>
            {
                Wait();
                lock (preview.SyncRoot)
                    return At(preview.GetPreviewAccessor(preview.RenderedBounds).Alpha, 5, 5);
            };
            Func<AdjustmentTracker> track = () =>
            {
                var tracker = new AdjustmentTracker(target, begun);
                var panel = new ParametersPanel(tracker.ParameterObject);
                panel.ParametersChanged += (s, e) => tracker.UpdatePreview();
                ((TrackBar)panel.Controls["Opacity"]).Value = 50;
                return tracker;
            };

            AdjustmentTracker cancelled = track();
            Assert.InRange(alpha(), 126, 129);
            // Hiding the preview shows the unchanged layer, at full alpha, and showing it again
            // brings the half-opacity version back.
            cancelled.PreviewVisible = false;
            Assert.Equal(255, alpha());
            cancelled.PreviewVisible = true;
            Assert.InRange(alpha(), 126, 129);
            cancelled.ClearPreview();
            Assert.Equal(255, alpha());
            // Clearing without a commit leaves the layer's own opacity untouched.
            Assert.Equal(1.0, session.ActiveLayer.Opacity);

            AdjustmentTracker committed = track();
            // Commit changes the layer and records it in history; the preview cleared afterwards
            // still shows half alpha, because it now comes from the layer itself.
            committed.Commit();
            committed.ClearPreview();
            Assert.InRange(alpha(), 126, 129);
            Assert.Equal(0.5, session.ActiveLayer.Opacity);
            Assert.Equal("Layer Properties", editor.History.UndoCommandName);
        }

        [Fact]
        public void LayerListTogglesVisibilityWithUndoAndPicksTheActiveLayer()
        {
            var layerPM = new LayerPresentationModel(new LayerService(session, editor, new BitmapThumbnailCache()), this);
            editor.Execute(new AddLayerCommand());
            Wait();
            layerPM.SetActiveLayer(0);
            // Toggling the visibility of layer 1 leaves layer 0 active.
            layerPM.ToggleVisibility(1);
            Wait();
            Assert.Equal(0, layerPM.ActiveLayerIndex);
            Assert.False(((Layer)layerPM.Layers[1]).Visible);

            editor.History.Undo();
            Wait();
            Assert.True(((Layer)layerPM.Layers[1]).Visible);
        }

        [Fact]
        public void PasteAddsTheSystemClipboardImageAsANewLayer()
        {
            var model = new ImageEditorModel { Editor = editor, View = new ImageView() };
            // Puts a 3x2 bitmap on the system clipboard, where the Paste command reads it from.
            ClipboardAdapter.SetImage(new System.Drawing.Bitmap(3, 2));
            Assert.True(EditorCommands.Paste.CanExecute(model));

            EditorCommands.Paste.Execute(model);
            Wait();
            Assert.Equal(2, session.Image.Layers.Count);
            // The pasted layer takes the bitmap's size and is placed at the origin.
            Assert.Equal(new Rectangle(0, 0, 3, 2), session.ActiveLayer.Bounds);
        }

        [Fact]
        public void ViewMenuZoomsByStepsAndFitsTheImageToTheCanvas()
        {
            var view = new ImageView { ImageSize = new Size(400, 300) };
            using (var canvas = new Control { Width = 200, Height = 100 })
            {
                var viewPM = new ViewPresentationModel(view, canvas);
                // The size text uses the multiplication sign "×" and a "px" suffix.
                Assert.Equal("400 × 300 px", viewPM.ImageSize);
                viewPM.OnLoad(null, EventArgs.Empty);
                // On load, a 400x300 image on a 200x100 canvas fits at min(200 / 400, 100 / 300) =
                // 1/3.
                Assert.Equal(1 / 3.0, view.Zoom, 6);
                viewPM.OnZoomIn(null, EventArgs.Empty);
                Assert.Equal(2 / 3.0, view.Zoom, 6);
                viewPM.OnZoom100Percent(null, EventArgs.Empty);
                viewPM.OnZoomOut(null, EventArgs.Empty);
                // Zoom Out from 100% gives 0.5.
                Assert.Equal(0.5, view.Zoom);
                viewPM.OnZoomToFit(null, EventArgs.Empty);
                Assert.Equal(1 / 3.0, view.Zoom, 6);

                canvas.Width = canvas.Height = 2000;
                viewPM.OnLoad(null, EventArgs.Empty);
                // On a 2000x2000 canvas the image would fit at 5, but loading leaves it at 1.0, so
                // loading never zooms in past 100%.
                Assert.Equal(1.0, view.Zoom);
            }
        }
    }
}
