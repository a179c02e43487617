/*
 * Shows the foreground and background colors as two overlapping squares and a row of swatch cells
 * graded from one to the other. Clicking a square opens a color dialog and rebuilds the swatch
 * from the new pair; left- or right-clicking a cell copies its color into the foreground or
 * background without rebuilding. Other code reads the current pair through the color provider
 * properties.
 */
namespace Obdania.UI {
	using Obdania;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;

	public class ColorsPanel : UserControl, IColorProvider {

		/// <summary>
		/// The foreground square overlaps the background square from 16 to 26 on both axes.
		/// </summary>
		private static readonly Rectangle fgRect = new Rectangle(4, 4, 22, 22);
		private static readonly Rectangle bgRect = new Rectangle(16, 16, 22, 22);
		private static readonly Rectangle swatchRect = new Rectangle(45, 16, 34, 22);

		private readonly Pen borderPen;

		private Color foregroundColor;
		private Color backgroundColor;
		private readonly Color[] swatch;

		public ColorsPanel() {
			this.borderPen = new Pen(UIColors.PanelBorder);
			this.foregroundColor = Color.Black;
			this.backgroundColor = Color.White;
			swatch = new Color[5];
			// Built before the first paint from the default black and white pair.
			BuildSwatch();

			InitializeComponent();

			this.DoubleBuffered = true;
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
				borderPen.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The ends hold the two colors; inner cell i blends by i / Length, so with five cells the
		/// fractions are 0.2, 0.4 and 0.6, giving grays of 51, 102 and 153 from black to white.
		/// </summary>
		private void BuildSwatch() {
			int size = swatch.Length;
			swatch[0] = foregroundColor;
			swatch[size - 1] = backgroundColor;

			for (int i = 1; i < size - 1; i++) {
				swatch[i] = BlendColor(foregroundColor, backgroundColor, (double)i / size);
			}
		}

		/// <summary>
		/// Linear mix per channel, truncated by the byte cast; alpha is dropped, so the result is
		/// opaque. With a of 0.2, red 0 and 255 gives 51.
		/// </summary>
		private Color BlendColor(Color c1, Color c2, double a) {
			byte r = (byte)(c1.R * (1 - a) + c2.R * a);
			byte g = (byte)(c1.G * (1 - a) + c2.G * a);
			byte b = (byte)(c1.B * (1 - a) + c2.B * a);
			return Color.FromArgb(r, g, b);
		}

		public Color ForegroundColor {
			get { return foregroundColor; }
		}

		public Color BackgroundColor {
			get { return backgroundColor; }
		}

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);

			Graphics graphics = e.Graphics;
			// Background is painted first so the foreground square lies on top where they overlap.
			using (Brush brush = new SolidBrush(backgroundColor)) {
				graphics.FillRectangle(brush, bgRect);
			}
			graphics.DrawRectangle(borderPen, bgRect);
			using (Brush brush = new SolidBrush(foregroundColor)) {
				graphics.FillRectangle(brush, fgRect);
			}
			graphics.DrawRectangle(borderPen, fgRect);

			for (int i = 0; i < swatch.Length; i++) {
				Rectangle boundsRect = swatchRect;
				// Cells sit side by side, each shifted by one cell width: 45, 79, 113 and so on.
				boundsRect.Offset(i * boundsRect.Width, 0);
				graphics.DrawRectangle(borderPen, boundsRect);

				Rectangle fillRect = boundsRect;
				// The fill is inset inside the outline so a gap shows between border and color.
				fillRect.X += 2;
				fillRect.Y += 2;
				fillRect.Width -= 3;
				fillRect.Height -= 3;
				using (Brush brush = new SolidBrush(swatch[i])) {
					graphics.FillRectangle(brush, fillRect);
				}
			}
		}

		protected override void OnMouseClick(MouseEventArgs e) {
			base.OnMouseClick(e);

			// Foreground is tested first, so clicks in the overlap pick the square drawn on top.
			if (fgRect.Contains(e.Location)) {
				ChooseColor(ref foregroundColor);
				return;
			}

			if (bgRect.Contains(e.Location)) {
				ChooseColor(ref backgroundColor);
				return;
			}

			int index = (e.Location.X - swatchRect.X) / swatchRect.Width;
			int offsetY = e.Location.Y - swatchRect.Y;
			// The X check is needed because integer division truncates toward zero: X of 30 gives
			// (30 - 45) / 34 = 0, which would otherwise select the first cell.
			if (e.Location.X >= swatchRect.X && index >= 0 && index < this.swatch.Length && offsetY >= 0 && offsetY < swatchRect.Height) {
				if (e.Button == MouseButtons.Left) {
					foregroundColor = swatch[index];
				}
				else if (e.Button == MouseButtons.Right) {
					backgroundColor = swatch[index];
				}
				this.Invalidate();
			}
		}

		/// <summary>
		/// Takes the field by reference so one method serves both colors; a canceled dialog leaves
		/// color and swatch unchanged.
		/// </summary>
		private void ChooseColor(ref Color color) {
			using (ColorDialog dialog = new ColorDialog()) {
				dialog.Color = color;
				dialog.FullOpen = true;
				if (dialog.ShowDialog(this) == DialogResult.OK) {
					color = dialog.Color;
					BuildSwatch();
					this.Invalidate();
				}
			}
		}
		
		#region Component Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.SuspendLayout();
			// 
			// ColorsPanel
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "ColorsPanel";
			this.Size = new System.Drawing.Size(148, 50);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
