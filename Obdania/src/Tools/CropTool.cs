/*
 * Lets the user drag out a crop rectangle over the image view and crop the image to it. The first
 * press creates a CropTracker, adds it to the drawable container and enables the panel's Crop
 * button. Later presses and drags resize that same tracker. Reset removes the tracker and disables
 * the button again; it runs when the view size or aspect ratio changes and on deactivation. As a
 * result, the button is enabled only while a tracker exists.
 */
using System;
using System.Drawing;
using Obdania.Drawables;
using Obdania.Editor;
using Obdania.Editor.Services;
using Obdania.UI.Tools;
using Obdania.Tools.Tracking;
using System.ComponentModel;
using Obdania.Gdi;

namespace Obdania.Tools {
	public class CropTool : Tool {

		private readonly CropPanel panel;
		private readonly IDrawableContainer container;
		private readonly ImageService imageService;
		private readonly IImageView view;

		private CropTracker tracker;

		public CropTool(IDrawableContainer container, ImageService imageService, IImageView view) {
			this.panel = new CropPanel();
			this.panel.AspectRatioChanged += panel_AspectRatioChanged;
			this.panel.CropButton.Click += panel_CropButtonClick;
			this.panel.CropButton.Enabled = false;
			this.container = container;
			this.imageService = imageService;
			this.view = view;
			view.PropertyChanged += OnViewPropertyChanged;
			this.panel.ShowGuidesChanged += panel_ShowGuidesChanged;
		}
		
		public override void Dispose() {
			view.PropertyChanged -= OnViewPropertyChanged;
			if (tracker != null)
				tracker.Dispose();
			this.panel.Dispose();
			base.Dispose();
		}

		private void OnViewPropertyChanged(object sender, PropertyChangedEventArgs e) {
			if (e.PropertyName == "ViewSize")
				Reset();
		}

		public override System.Windows.Forms.Control Panel {
			get {
				return this.panel;
			}
		}

		public override System.Windows.Forms.Cursor Cursor {
			get {
				if (tracker != null)
					return tracker.Cursor;
				return ToolCursors.Cross;
			}
		}

		public override Size? TrackingSize {
			get {
				if (tracker == null)
					return null;
				return tracker.Rectangle.Size;
			}
		}

		public override void Activate() {
		}

		public override void Deactivate() {
			Reset();
		}

		public override void Move(Point pt) {
			if (tracker != null)
				tracker.Move(pt);
		}

		public override void Begin(Point pt) {
			if (tracker == null) {
				// The bounds cover the whole view in view coordinates, so the tracker is held
				// inside the visible image.
				Rectangle bounds = new Rectangle(Point.Empty, SizeAdapter.Convert(view.ViewSize));
				AspectRatio aspectRatio = this.panel.GetAspectRatio(bounds.Size);
				
				// An 8x8 start matches the minimum side that TransformTracker enforces while
				// tracking.
				Rectangle initialRect = new Rectangle(pt.X, pt.Y, 8, 8);
				if (aspectRatio != null)
					initialRect = aspectRatio.Constrain(initialRect);
				
				this.tracker = new CropTracker(initialRect, bounds, aspectRatio);
				this.tracker.DrawGuides = this.panel.ShowGuides;
				container.Add(this.tracker);
				panel.CropButton.Enabled = true;
				// The first drag is handled by the SE region, not by whatever region an earlier
				// Move found.
				this.tracker.Region = TrackerRegion.SE;
			}
			tracker.Begin(pt);
		}

		public override void Track(Point pt) {
			tracker.Track(pt);
			// Invalidating the container redraws the moved rectangle together with its shading and
			// handles.
			container.Invalidate();
		}

		public override void Commit() {
		}

		public override void Cancel() {
		}

		private void panel_ShowGuidesChanged(object sender, EventArgs e) {
			if (this.tracker != null) {
				this.tracker.DrawGuides = this.panel.ShowGuides;
				this.container.Invalidate();
			}
		}

		private void panel_CropButtonClick(object sender, EventArgs e) {
			// The tracker works in view coordinates, so its rectangle is mapped to image
			// coordinates before cropping. The button is enabled only while a tracker exists, so
			// tracker is set here.
			Core.Rectangle rect = view.ViewToImage(RectangleAdapter.Convert(tracker.Rectangle));
			this.imageService.CropImage(rect);
		}

		private void panel_AspectRatioChanged(object sender, EventArgs e) {
			Reset();
		}

		/// <summary>
		/// Removing and disposing the tracker makes the next Begin build a fresh rectangle from the
		/// current view size and aspect ratio.
		/// </summary>
		private void Reset() {
			if (this.tracker != null) {
				container.Remove(this.tracker);
				this.tracker.Dispose();
				this.tracker = null;
				panel.CropButton.Enabled = false;
			}
		}
	}
}
