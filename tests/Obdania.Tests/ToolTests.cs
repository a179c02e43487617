/*
 * Runs each editing tool through ToolController on a fresh 40x30 white session and checks the
 * selection mask, layer pixels, image size or undo history it leaves. xUnit builds a new instance
 * per test, so every test gets its own session, context, canvas and controller. A test sets the
 * zoom first, picks a tool, feeds mouse events through Drag or the controller, and then calls
 * Wait, because the work runs on the shared TaskQueue and has to finish before the asserts read
 * its results.
 */
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Obdania.Core;
using Obdania.Editor;
using Obdania.Editor.Services;
using Obdania.PresentationModels;
using Obdania.Threading;
using Obdania.Tools;
using Obdania.Tools.Tracking;
using Obdania.UI;
using Obdania.UI.Tools;
using Obdania.ViewModels;
using Xunit;
using Point = System.Drawing.Point;
using SelectionMode = Obdania.Core.SelectionMode;

namespace Obdania.Tests
{
    /// <summary>
    /// Drives each tool through ToolController on a 40x30 white image, as the editor window wires
    /// them; points are in view coordinates, so at zoom 2 they are twice the image ones.
    /// </summary>
    public class ToolTests
    {
        /// <summary>
        /// Each test gets its own session, so changes such as fills, crops and undo entries never
        /// carry over into another test.
        /// </summary>
        private readonly Session session = new SessionFactory().CreateSession(40, 30, SessionFactory.Background.White);
        private readonly PresenterContext context;
        private readonly ImagePanel canvas = new ImagePanel();
        private readonly ToolPanelCache panels = new ToolPanelCache();
        private readonly ToolController controller;
        /// <summary>
        /// Only MoveTool uses this, and it works on the same session and editor as the context.
        /// </summary>
        private readonly LayerService layers;

        /// <summary>
        /// Made here, as in the window's constructor, so they raise their events outside the
        /// test method's own synchronization context, which would wait for them.
        /// </summary>
        public ToolTests()
        {
            context = PresenterContext.Create(session);
            controller = new ToolController(context.TaskToken, canvas);
            layers = new LayerService(session, context.Editor, new BitmapThumbnailCache());
        }

        /// <summary>
        /// Tests assert on its top command name and CanUndo to check that one gesture makes exactly
        /// one undo step.
        /// </summary>
        private IHistory History
        {
            get { return context.Editor.History; }
        }

        /// <summary>
        /// Queues a callback that sets the event, then blocks until it runs, failing the test after
        /// ten seconds; work queued earlier by a tool or by Undo has run by then.
        /// </summary>
        private static void Wait()
        {
            var done = new ManualResetEventSlim();
            TaskQueue.Instance.Add(done.Set);
            Assert.True(done.Wait(10000));
        }

        /// <summary>
        /// The zoom change goes through the task queue, so the view must settle before any view
        /// point can be turned into image pixels.
        /// </summary>
        private void Zoom(double zoom)
        {
            context.View.Zoom = zoom;
            Wait();
        }

        /// <summary>
        /// Presses at the first point, moves through the rest and releases at the last.
        /// </summary>
        private void Drag(Tool tool, params int[] xy)
        {
            // Points come in x,y pairs and the last pair is both a move target and the release
            // point; a single pair is a plain click, e.g. Drag(tool, 30, 30) presses and releases
            // at (30, 30) without moving.
            controller.Tool = tool;
            controller.OnMouseDown(new Point(xy[0], xy[1]), MouseButtons.Left);
            for (int i = 2; i < xy.Length; i += 2)
                controller.OnMouseMove(new Point(xy[i], xy[i + 1]));
            controller.OnMouseUp(new Point(xy[xy.Length - 2], xy[xy.Length - 1]));
            Wait();
        }

        /// <summary>
        /// The panel's first control is a ToolStrip, and box counts only its combo boxes; the tests
        /// use 0 for the selection type and 1 for the mode.
        /// </summary>
        private static void Choose(Control panel, int box, object value)
        {
            ((ToolStrip)panel.Controls[0]).Items.OfType<ToolStripComboBox>().ElementAt(box).SelectedItem = value;
        }

        /// <summary>
        /// Reads the selection mask, which is 255 where selected and 0 where not.
        /// </summary>
        private byte Selected(int x, int y)
        {
            return MaskSelectionTests.At(session.Selection, x, y);
        }

        /// <summary>
        /// Accessors cover only their Bounds, so the row is read relative to Bounds.Y into a buffer
        /// one accessor wide and indexed relative to Bounds.X; x and y are image coordinates.
        /// </summary>
        private static byte At(Accessor acc, int x, int y)
        {
            var row = new byte[acc.Width];
            acc.Read(y - acc.Bounds.Y, row);
            return row[x - acc.Bounds.X];
        }

        private byte Pixel(ChannelType channel, int x, int y)
        {
            return At(session.ActiveLayer.GetAccessor(channel), x, y);
        }

        [Fact]
        public void EachSelectionTypeSelectsItsShapeAndAPlainClickDeselects()
        {
            Zoom(2);
            var tool = new SelectionTool(canvas, new ImageEditorModel { Editor = context.Editor, View = context.View }, panels);
            var panel = tool.Panel;

            // At zoom 2 the view points (4,4) to (24,16) become image (2,2) to (12,8), a 10x6
            // rectangle at (2,2).
            Drag(tool, 4, 4, 14, 10, 24, 16);
            Assert.Equal(new Rectangle(2, 2, 10, 6), session.Selection.Bounds);
            Assert.Equal("Selection", History.UndoCommandName);

            // Added to it, the ellipse fills its middle but not the corners of its box.
            Choose(panel, 1, SelectionMode.Add);
            Choose(panel, 0, SelectionType.Ellipse);
            Drag(tool, 40, 20, 80, 60);
            // The earlier rectangle keeps (3,3) selected because Add mode joins the shapes; the
            // ellipse box is image (20,10) to (40,30), centred on (30,20).
            Assert.Equal(255, Selected(3, 3));
            Assert.Equal(255, Selected(30, 20));
            Assert.Equal(0, Selected(21, 11));

            Choose(panel, 1, SelectionMode.Default);
            Choose(panel, 0, SelectionType.Lasso);
            // Default mode replaces the selection with the image triangle (2,2), (18,2), (2,18);
            // (14,14) lies past its long edge x+y=20, and the ellipse at (30,20) is gone.
            Drag(tool, 4, 4, 36, 4, 4, 36);
            Assert.Equal(255, Selected(4, 4));
            Assert.Equal(0, Selected(14, 14));
            Assert.Equal(0, Selected(30, 20));

            // The polygonal lasso takes a click per corner and ends on a repeated point.
            Choose(panel, 0, SelectionType.PolygonalLasso);
            // In image pixels the corners are (20,2), (38,2) and (38,18); the long edge at x=37 is
            // near y=17, so (37,10) is inside and (22,16) is outside.
            foreach (var p in new[] { new Point(40, 4), new Point(76, 4), new Point(76, 36), new Point(76, 36) })
            {
                controller.OnMouseDown(p, MouseButtons.Left);
                controller.OnMouseUp(p);
            }
            Wait();
            // The repeated corner ends the gesture, so the controller stops tracking and no
            // further press is needed.
            Assert.False(controller.IsTracking);
            Assert.Equal(255, Selected(37, 10));
            Assert.Equal(0, Selected(22, 16));
            Assert.Equal(0, Selected(4, 4));

            Choose(panel, 0, SelectionType.Rectangle);
            // A click with no movement makes an empty rectangle, which clears the whole selection
            // and records it as its own undo step.
            Drag(tool, 30, 30);
            Assert.Equal(Rectangle.Empty, session.Selection.Bounds);
            Assert.Equal("Deselect All", History.UndoCommandName);
        }

        [Fact]
        public void MagicWandTakesTheNeighboursWithinTheThreshold()
        {
            // The left half differs from white only in red, by 55: outside 10%, inside 30%.
            ((CompositeLayer)session.ActiveLayer).Fill(ChannelType.Red, new Rectangle(0, 0, 20, 30), 200);
            var tool = new SelectionTool(canvas, new ImageEditorModel { Editor = context.Editor, View = context.View }, panels);
            Choose(tool.Panel, 0, SelectionType.MagicWand);

            // A click in the white right half selects all of it but stops at column 19, the edge
            // of the red-altered half.
            Drag(tool, 30, 10);
            Assert.Equal(255, Selected(39, 29));
            Assert.Equal(0, Selected(19, 0));

            ((ToolStrip)tool.Panel.Controls[0]).Items.OfType<ToolStripComboBox>().Last().Text = "30%";
            // With the threshold in the last combo box raised, the same click now spreads into the
            // left half.
            Drag(tool, 30, 10);
            Assert.Equal(255, Selected(0, 0));
        }

        [Fact]
        public void MoveShiftsTheLayerAndUndoPutsItBack()
        {
            Zoom(2);
            // A drag of 20 by 10 view pixels at zoom 2 moves the layer by 10 by 5 image pixels;
            // the preview is read under its SyncRoot lock.
            Drag(new MoveTool(canvas, layers, context.Editor, context.View), 10, 10, 20, 14, 30, 20);
            Assert.Equal(new Rectangle(10, 5, 40, 30), session.ActiveLayer.Bounds);
            // The canvas shows the area the layer left as transparent.
            lock (context.ImagePreview.SyncRoot)
                Assert.Equal(0, At(context.ImagePreview.GetPreviewAccessor(new Rectangle(0, 0, 20, 10)).Alpha, 5, 5));

            // Undo runs through the queue and puts the layer back at the origin.
            History.Undo();
            Wait();
            Assert.Equal(new Rectangle(0, 0, 40, 30), session.ActiveLayer.Bounds);
        }

        [Fact]
        public void CropButtonCropsToTheDraggedRectangle()
        {
            Zoom(2);
            var tool = new CropTool(canvas, new ImageService(session.Image, context.Editor), context.View);
            var panel = (CropPanel)tool.Panel;
            ((ToolStrip)panel.Controls[0]).Items.OfType<ToolStripComboBox>().First().SelectedIndex = 1;

            // The first press makes an 8x8 rectangle and drags its south-east corner.
            Drag(tool, 4, 6, 24, 16);
            // The first press at (4,6) gives a south-east corner at (12,14), which the move of
            // (20,10) takes to (32,24); that is 28x18 view pixels, or 14x9 image pixels at zoom 2.
            Assert.Equal(new System.Drawing.Size(28, 18), tool.TrackingSize);
            panel.CropButton.PerformClick();
            Wait();
            Assert.Equal(new Size(14, 9), session.Image.Size);

            // Undoing the crop restores the full 40x30 image.
            History.Undo();
            Wait();
            Assert.Equal(new Size(40, 30), session.Image.Size);
        }

        /// <summary>
        /// The west handle dragged past the east edge leaves the east edge where it was, so the
        /// crop takes the 4 image pixels left of it, made red-free here.
        /// </summary>
        [Fact]
        public void CropHandleDraggedPastTheOppositeEdgeStopsAtTheMinimumSize()
        {
            Zoom(2);
            ((CompositeLayer)session.ActiveLayer).Fill(ChannelType.Red, new Rectangle(12, 0, 4, 30), 0);
            var tool = new CropTool(canvas, new ImageService(session.Image, context.Editor), context.View);
            var panel = (CropPanel)tool.Panel;
            ((ToolStrip)panel.Controls[0]).Items.OfType<ToolStripComboBox>().First().SelectedIndex = 1;
            // The same first drag as in the crop test above leaves the rectangle at view x 4 to 32
            // and y 6 to 24.
            Drag(tool, 4, 6, 24, 16);

            // The pointer moves onto the west handle, near the left edge at mid height, before the
            // press, as a real pointer would.
            controller.OnMouseMove(new Point(8, 15));
            controller.OnMouseDown(new Point(8, 15), MouseButtons.Left);
            // x 60 is far past the east edge at 32.
            controller.OnMouseMove(new Point(60, 15));
            controller.OnMouseUp(new Point(60, 15));
            // Eight view pixels wide, from 24 to 32, is 12 to 16 in image pixels, the red-free
            // band.
            Assert.Equal(new System.Drawing.Size(8, 18), tool.TrackingSize);
            panel.CropButton.PerformClick();
            Wait();
            Assert.Equal(new Size(4, 9), session.Image.Size);
            // Red 0 at the new origin shows the crop began at image column 12.
            Assert.Equal(0, Pixel(ChannelType.Red, 0, 0));
        }

        [Fact]
        public void WheelWithoutCtrlScrollsACanvasLargerThanThePanel()
        {
            // At zoom 8 the 40x30 image is 320x240 view pixels, larger than the 100x100 client
            // area, so the panel can scroll.
            Zoom(8);
            var panel = new ImagePanel { Dock = DockStyle.Fill, View = context.View };
            using (var form = new Form { ClientSize = new System.Drawing.Size(100, 100) })
            {
                form.Controls.Add(panel);
                form.Show();
                // OnMouseWheel is protected, so reflection calls it; a delta of -120 is one notch
                // down, and AutoScrollPosition turns negative as the content scrolls.
                typeof(ImagePanel).GetMethod("OnMouseWheel", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(panel, new object[] { new MouseEventArgs(MouseButtons.None, 0, 50, 50, -120) });
                Assert.True(panel.AutoScrollPosition.Y < 0);
                form.Close();
            }
        }

        [Fact]
        public void BrushStrokePaintsTheForegroundAlongThePathAsOneUndoStep()
        {
            var brush = new BrushViewModel(context.Editor, session, context.OverlayTarget, context.View, TaskQueue.Instance);
            // With no zoom change the stroke runs along image row 15 from x 5 to 35.
            Drag(new BrushTool(brush, new ColorsPanel(), panels), 5, 15, 15, 15, 35, 15);
            Assert.Equal(0, Pixel(ChannelType.Green, 20, 15));
            // Two rows off the path is still painted, so the brush is wider than one pixel.
            Assert.Equal(0, Pixel(ChannelType.Green, 35, 13));
            Assert.Equal(255, Pixel(ChannelType.Green, 20, 5));
            Assert.Equal("Brush", History.UndoCommandName);

            History.Undo();
            Wait();
            Assert.Equal(255, Pixel(ChannelType.Green, 20, 15));
            // Nothing is left to undo, so the whole stroke was one step.
            Assert.False(History.CanUndo);
        }

        [Fact]
        public void EraserStrokeClearsAlphaAlongThePathAsOneUndoStep()
        {
            Zoom(2);
            // At zoom 2 the stroke is image row 15 from x 5 to 35.
            Drag(new EraserTool(context.Editor, session, context.View, panels), 10, 30, 40, 30, 70, 30);
            Assert.Equal(0, Pixel(ChannelType.Alpha, 20, 15));
            Assert.Equal(0, Pixel(ChannelType.Alpha, 35, 17));
            Assert.Equal(255, Pixel(ChannelType.Alpha, 20, 5));
            Assert.Equal("Eraser", History.UndoCommandName);

            History.Undo();
            Wait();
            // After undo the layer has no alpha channel again, not merely an opaque one.
            Assert.False(((CompositeLayer)session.ActiveLayer).HasAlpha);
            Assert.False(History.CanUndo);
        }

        [Fact]
        public void StatusBarNamesThePixelUnderThePointerWhenZoomed()
        {
            var form = new ImageEditorForm(new ObdaniaApplicationContext(new SessionFactory(), new Plugin.PluginRepository()), session, null);
            form.Show();
            var panel = form.Controls.OfType<ImagePanel>().Single();
            // The zoom is set on the form's own panel view, so the status bar uses the same scale
            // as the pointer.
            panel.View.Zoom = 2;
            Wait();

            // View pixels 79 and 47 are the second halves of image pixels 39 and 23.
            panel.ToolController.OnMouseMove(new Point(79, 47));
            // The text is read before the form closes, and the assert runs afterwards, so a
            // failure still lets the form go.
            string pointer = form.Controls.OfType<StatusStrip>().Single().Items[2].Text;
            // Closing it, as a user does, lets go of the shared task queue.
            form.Close();
            Assert.Equal("39, 23", pointer);
        }
    }
}
