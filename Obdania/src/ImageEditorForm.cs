/*
 * Builds every editing object for one session in the constructor, joins them to WinForms controls
 * and keeps the disposable ones in a list that is emptied when the form closes. Presentation
 * models call back through handlers made by OnUI, which post to the UI thread once the window has
 * a handle. Menu items for editor commands go through the command bindings, which also see each
 * shortcut key before the base form processes it. BeginAdjustment serves as the adjustment host,
 * running a modal dialog that previews, commits and clears an adjustment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Obdania.Adjustments;
using Obdania.Commands;
using Obdania.Drawables;
using Obdania.Editor;
using Obdania.Editor.Services;
using Obdania.PresentationModels;
using Obdania.Threading;
using Obdania.Tools;
using Obdania.UI;
using Obdania.UI.Tools;
using Obdania.ViewModels;
using Obdania.Winforms;

namespace Obdania
{
    /// <summary>
    /// The editor window of one session: creates the editing objects and joins them to the menus,
    /// tools, canvas, panels and status bar. Model events may arrive off the UI thread, so views
    /// are updated through OnUI.
    /// </summary>
    public sealed class ImageEditorForm : Form, IAdjustmentUIHost
    {
        /// <summary>
        /// Supplies the editor, view, preview, overlay and task token shared by the objects built
        /// below, and the preview command target used by adjustments.
        /// </summary>
        private readonly PresenterContext context;
        private readonly CommandBindingCollection bindings;
        /// <summary>
        /// Disposed in the order added, once the form has closed.
        /// </summary>
        private readonly List<IDisposable> owned = new List<IDisposable>();

        public ImageEditorForm(ObdaniaApplicationContext appContext, Session session, ImageFile imageFile)
        {
            // Both need this thread's synchronization context, which the form's creation installs.
            EditorCommands.InitClipboard();
            context = PresenterContext.Create(session);

            var editor = context.Editor;
            var view = context.View;
            // The model given to the command bindings and to the selection tool.
            var model = new ImageEditorModel { Editor = editor, View = view };
            // Shared by the layer service, which fills it, and the layer list painter, which draws
            // from it.
            var thumbnails = new BitmapThumbnailCache();
            var layerService = new LayerService(session, editor, thumbnails);
            var imageService = new ImageService(session.Image, editor);
            var imagePanel = new ImagePanel { Dock = DockStyle.Fill, BackColor = UIColors.WindowBackground, View = view };
            var filePM = new FilePresentationModel(appContext, session, editor.History, imageFile);
            // This form is passed to the filter presentation model as its adjustment host.
            var filterPM = new FilterPresentationModel(new FilterService(session, editor), this);
            var layerPM = new LayerPresentationModel(layerService, this);
            var previewPM = new PreviewPresentationModel(context.ImagePreview);
            var viewPM = new ViewPresentationModel(view, imagePanel);
            var toolPanelCache = new ToolPanelCache();
            var layerPainter = new LayerListItemPainter(thumbnails);
            var colorsPanel = new ColorsPanel { Dock = DockStyle.Top };
            bindings = new CommandBindingCollection(model);

            // Menus
            var menu = new MainMenu();
            var file = AddItem(menu, "&File");
            AddItem(file, "&New...", Own(filePM.OnNew), Shortcut.CtrlN);
            AddItem(file, "&Open...", Own(filePM.OnOpen), Shortcut.CtrlO);
            // Kept so the file view callback below can enable or disable it.
            var save = AddItem(file, "&Save", Own(filePM.OnSave), Shortcut.CtrlS);
            AddItem(file, "Save &As...", Own(filePM.OnSaveAs), Shortcut.CtrlShiftS);
            var edit = AddItem(menu, "&Edit");
            // Bind items start with no text; the binding gets the item along with its command.
            Bind(edit, EditorCommands.Undo, Shortcut.CtrlZ);
            Bind(edit, EditorCommands.Redo, Shortcut.CtrlY);
            AddItem(edit, "-");
            Bind(edit, EditorCommands.Cut, Shortcut.CtrlX);
            Bind(edit, EditorCommands.Copy, Shortcut.CtrlC);
            Bind(edit, EditorCommands.Paste, Shortcut.CtrlV);
            Bind(edit, EditorCommands.Delete, Shortcut.Del);
            AddItem(edit, "-");
            Bind(edit, EditorCommands.SelectAll, Shortcut.CtrlA);
            Bind(edit, EditorCommands.DeselectAll, Shortcut.CtrlD);
            Bind(edit, EditorCommands.InvertSelection, Shortcut.CtrlShiftI);
            Bind(AddItem(menu, "&Image"), EditorCommands.ResizeImage);
            var layer = AddItem(menu, "&Layer");
            Bind(layer, EditorCommands.NewLayer, Shortcut.CtrlShiftN);
            Bind(layer, EditorCommands.NewLayerViaCut, Shortcut.CtrlShiftJ);
            Bind(layer, EditorCommands.NewLayerViaCopy, Shortcut.CtrlJ);
            Bind(layer, EditorCommands.DuplicateActiveLayer);
            Bind(layer, EditorCommands.DeleteActiveLayer);
            Bind(layer, EditorCommands.MergeDown, Shortcut.CtrlE);
            AddItem(layer, "-");
            AddItem(layer, "&Rename Layer...", Own(layerPM.OnRenameLayer));
            AddItem(layer, "Layer &Properties...", layerPM.OnEditLayerProperties);
            // Filter menus come from the plug-in repository and sit between Layer and View.
            menu.MenuItems.AddRange(new FilterMenuFactory(appContext.PluginRepository).CreateMenu(filterPM.OnFilterClicked));
            var viewMenu = AddItem(menu, "&View");
            AddItem(viewMenu, "Zoom &In", viewPM.OnZoomIn);
            AddItem(viewMenu, "Zoom &Out", viewPM.OnZoomOut);
            AddItem(viewMenu, "&Actual Size", viewPM.OnZoom100Percent, Shortcut.Ctrl0);
            AddItem(viewMenu, "Zoom to &Fit", viewPM.OnZoomToFit);
            AddItem(AddItem(menu, "&Help"), "Installed &Plug-ins...", (s, e) => appContext.ShowInstalledPlugins());
            Menu = menu;

            // Tools: the active tool's panel shows above the canvas.
            var toolController = new ToolController(context.TaskToken, imagePanel);
            var toolPanelHost = new Panel { Dock = DockStyle.Top, Height = 42 };
            var toolStrip = new ToolStrip { Dock = DockStyle.Left, GripStyle = ToolStripGripStyle.Hidden };
            var toolGroup = new ToolStripButtonGroup<Tool>();
            var brushViewModel = new BrushViewModel(editor, session, context.OverlayTarget, view, TaskQueue.Instance);
            // Paired by index with toolNames, so both arrays must keep the same length and order;
            // the loop runs over tools and indexes toolNames with the same counter.
            var tools = new Tool[]
            {
                new SelectionTool(imagePanel, model, toolPanelCache),
                new MoveTool(imagePanel, layerService, editor, view),
                new CropTool(imagePanel, imageService, view),
                new BrushTool(brushViewModel, colorsPanel, toolPanelCache),
                new EraserTool(editor, session, view, toolPanelCache),
                new PanTool(imagePanel, imagePanel),
            };
            string[] toolNames = { "Selection", "Move", "Crop", "Brush", "Eraser", "Pan" };
            EventHandler selectTool = (s, e) =>
            {
                // The sender is the clicked button, whose paired tool becomes active; its panel,
                // if it has one, replaces the previous one above the canvas.
                toolGroup.SelectedButton = (ToolStripButton)s;
                toolController.Tool = toolGroup.SelectedValue;
                toolPanelHost.Controls.Clear();
                if (toolController.Tool.Panel != null)
                    toolPanelHost.Controls.Add(toolController.Tool.Panel);
            };
            for (int i = 0; i < tools.Length; i++)
            {
                var button = new ToolStripButton(toolNames[i], null, selectTool);
                toolGroup.Add(button, tools[i]);
                toolStrip.Items.Add(button);
            }
            // Selects the first tool, Selection, before any input arrives.
            selectTool(toolStrip.Items[0], EventArgs.Empty);
            imagePanel.ToolController = toolController;

            // Canvas: checkerboard, then the rendered image, then the selection marquee.
            var grid = new GridDrawable();
            var imageDrawable = new ImageDrawable();
            var marqueeDrawable = new ImageDrawable();
            imagePanel.Add(grid);
            imagePanel.Add(imageDrawable);
            imagePanel.Add(marqueeDrawable);
            // Each preview update copies the image and selection into the drawables and repaints
            // on the UI thread.
            previewPM.RegisterView(OnUI(() =>
            {
                imageDrawable.Image = previewPM.PreviewImage;
                marqueeDrawable.Image = previewPM.PreviewSelection;
                imagePanel.Invalidate();
            }));

            // Layer list: the check box column toggles visibility, a click picks the layer and a
            // drag onto another row moves the layer there.
            var layerList = new ListBox { Dock = DockStyle.Fill, DrawMode = DrawMode.OwnerDrawFixed, ItemHeight = 52, IntegralHeight = false };
            // Row pressed and not yet released; -1 means no press is pending.
            int dragIndex = -1;
            layerList.DrawItem += (s, e) =>
            {
                // The index is -1 when there is no item to draw.
                if (e.Index >= 0)
                    layerPainter.DrawItem((Core.Layer)layerList.Items[e.Index], e.Graphics, e.Bounds,
                        (e.State & DrawItemState.Selected) != 0, (e.State & DrawItemState.Focus) != 0);
            };
            layerList.MouseDown += (s, e) =>
            {
                dragIndex = layerList.IndexFromPoint(e.Location);
                // A press within 20 pixels of the list's left edge toggles visibility and cancels
                // the pending press, so the release does nothing.
                if (dragIndex >= 0 && e.X < 20)
                {
                    layerPM.ToggleVisibility(dragIndex);
                    dragIndex = -1;
                }
            };
            layerList.MouseUp += (s, e) =>
            {
                int index = layerList.IndexFromPoint(e.Location);
                // A release on another row moves the pressed layer there: pressing row 2 and
                // releasing on row 0 gives ReorderLayer(2, 0). A release on the same row or
                // outside any row makes the pressed row active.
                if (dragIndex >= 0 && index >= 0 && index != dragIndex)
                    layerPM.ReorderLayer(dragIndex, index);
                else if (dragIndex >= 0)
                    layerPM.SetActiveLayer(dragIndex);
                dragIndex = -1;
            };
            EventHandler layersChanged = OnUI(() =>
            {
                // The items are rebuilt from the layer list and the active row is selected again,
                // with painting held off between BeginUpdate and EndUpdate.
                layerList.BeginUpdate();
                layerList.Items.Clear();
                foreach (object item in layerPM.Layers)
                    layerList.Items.Add(item);
                layerList.SelectedIndex = layerPM.ActiveLayerIndex;
                layerList.EndUpdate();
            });
            // Registered with the view and subscribed to LayersChanged, so the list is refilled on
            // both paths.
            layerPM.RegisterView(layersChanged);
            layerPM.LayersChanged += layersChanged;
            var sidePanel = new Panel { Dock = DockStyle.Right, Width = 220 };
            sidePanel.Controls.Add(layerList);
            sidePanel.Controls.Add(colorsPanel);

            // Status bar: image size, zoom, and the pointer and tracking size in image pixels.
            var sizeLabel = new ToolStripStatusLabel();
            var zoomLabel = new ToolStripStatusLabel();
            var pointerLabel = new ToolStripStatusLabel();
            var trackingLabel = new ToolStripStatusLabel();
            var statusStrip = new StatusStrip();
            statusStrip.Items.AddRange(new ToolStripItem[] { sizeLabel, zoomLabel, pointerLabel, trackingLabel });
            viewPM.RegisterView(OnUI(() =>
            {
                sizeLabel.Text = viewPM.ImageSize;
                zoomLabel.Text = viewPM.Zoom;
            }));
            toolController.TrackingChanged += (s, e) =>
            {
                Point? location = toolController.TrackingLocation;
                Size size = toolController.TrackingSize ?? Size.Empty;
                // The tracking rectangle, anchored at the pointer, is converted to image
                // coordinates so its size can be shown in image pixels.
                Core.Rectangle rect = location.HasValue ? view.ViewToImage(new Core.Rectangle(location.Value.X, location.Value.Y, size.Width, size.Height)) : Core.Rectangle.Empty;
                // The pointer stands inside one image pixel: the one the canvas draws under it.
                pointerLabel.Text = location.HasValue ? string.Format("{0}, {1}", Math.Floor(location.Value.X / view.Zoom), Math.Floor(location.Value.Y / view.Zoom)) : "";
                // An empty tracking size leaves the label blank.
                trackingLabel.Text = size.IsEmpty ? "" : string.Format("{0} × {1}", rect.Width, rect.Height);
            };

            // File: title, drag-and-drop and the unsaved-changes prompt.
            filePM.RegisterView(OnUI(() =>
            {
                // The title is the file name, an asterisk while there are unsaved changes, then
                // the application name.
                Text = filePM.FileTitle + (filePM.IsDirty ? "*" : "") + " - Obdania";
                save.Enabled = filePM.CanSave;
            }));
            // Drops are accepted on the form and on the canvas alike.
            foreach (Control control in new Control[] { this, imagePanel })
            {
                control.AllowDrop = true;
                control.DragEnter += filePM.OnDragEnter;
                control.DragDrop += filePM.OnDragDrop;
            }
            // Attached to FormClosing, which runs before the form closes, so the handler can still
            // cancel the close.
            FormClosing += filePM.OnEditorClosing;
            Load += viewPM.OnLoad;

            ClientSize = new Size(1100, 760);
            // The canvas comes first, at the top of the z-order, so it is docked last and fills
            // what the tool strip, side panel, tool panel host and status strip leave.
            Controls.AddRange(new Control[] { imagePanel, toolStrip, sidePanel, toolPanelHost, statusStrip });

            owned.AddRange(new IDisposable[] { bindings, new ProgressMonitor(this), filePM, filterPM, layerPM, previewPM, viewPM,
                imageService, brushViewModel, layerPainter, grid, toolPanelCache });
            // Tools are appended after the other objects, so they are disposed last.
            owned.AddRange(tools);
        }

        /// <summary>
        /// Mono only: without a window manager the keyboard focus stays with a closed modal dialog,
        /// and the menu shortcuts stop. Mono disables the other forms while a dialog runs, so the
        /// focus is taken back once this form is enabled again.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // BeginInvoke defers the focus call until the current message is handled; it needs a
            // window handle, which is why the handle is checked.
            if (Enabled && IsHandleCreated)
                BeginInvoke(new Action(() => Focus()));
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Runs before the base handling, which dispatches menu shortcuts, so the binding for
            // the key is refreshed first.
            bindings.RefreshShortcut(keyData);
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Disposal waits until after closing, so nothing owned is torn down while FormClosing
            // can still cancel.
            foreach (var disposable in owned)
                disposable.Dispose();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Shows the adjustment's parameters in a dialog, previewing each change; OK commits it.
        /// </summary>
        public void BeginAdjustment(IAdjustment adjustment)
        {
            // Previews go to the context's preview command target; the tracker holds the parameter
            // object that the panel edits.
            var tracker = new AdjustmentTracker(context.PreviewCommandTarget, adjustment);
            var parameters = new ParametersPanel(tracker.ParameterObject);
            var preview = new CheckBox { Text = "Preview", Checked = true, AutoSize = true };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            // Every parameter edit refreshes the preview, and the check box shows or hides it.
            parameters.ParametersChanged += (s, e) => tracker.UpdatePreview();
            preview.CheckedChanged += (s, e) => tracker.PreviewVisible = preview.Checked;
            // With right-to-left flow the first control sits at the right: Cancel rightmost, then
            // OK, then the Preview box.
            buttons.Controls.AddRange(new Control[] { cancel, ok, preview });

            // The dialog is at least 280 wide: a panel preferring 200 gets 280, one preferring 350
            // gets 350. The height stacks the panel and the buttons.
            using (var dialog = new Form
            {
                Text = tracker.AdjustmentName, AcceptButton = ok, CancelButton = cancel, FormBorderStyle = FormBorderStyle.FixedDialog,
                MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent,
                ClientSize = new Size(Math.Max(280, parameters.PreferredSize.Width), parameters.PreferredSize.Height + buttons.PreferredSize.Height),
            })
            {
                dialog.Controls.AddRange(new Control[] { parameters, buttons });
                // The first preview is shown before the dialog opens, with the starting
                // parameters.
                tracker.UpdatePreview();
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    tracker.Commit();
                // Runs after OK and Cancel alike, and after any commit.
                tracker.ClearPreview();
            }
        }

        private static MenuItem AddItem(Menu parent, string text, EventHandler click = null, Shortcut shortcut = Shortcut.None)
        {
            // The text "-" makes a separator; the item is returned so it can be the parent of
            // further items.
            var item = new MenuItem(text, click, shortcut);
            parent.MenuItems.Add(item);
            return item;
        }

        private void Bind(MenuItem parent, ICommand command, Shortcut shortcut = Shortcut.None)
        {
            // Adds an item without text and hands it, with the command, to the bindings.
            bindings.Add(AddItem(parent, "", null, shortcut), command);
        }

        /// <summary>
        /// Passes this form as the sender, so dialogs the handler opens are owned by it.
        /// </summary>
        private EventHandler Own(EventHandler handler)
        {
            return (s, e) => handler(this, e);
        }

        private EventHandler OnUI(Action action)
        {
            return (s, e) =>
            {
                // Before the window has a handle, as during construction, BeginInvoke cannot post,
                // so the action runs at once on the calling thread.
                if (IsHandleCreated)
                    BeginInvoke(action);
                else
                    action();
            };
        }
    }
}
