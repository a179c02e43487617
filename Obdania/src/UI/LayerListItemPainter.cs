/*
 * Paints one row of a layer list: the background and focus cue, a visibility checkbox, a thumbnail
 * over a checkerboard, and the layer name. DrawItem keeps no state between calls, so it can be
 * called once per item from an owner-draw handler. Dispose releases the painter's own drawing
 * objects.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Layer = Obdania.Core.Layer;
using Obdania.Drawing;

namespace Obdania.UI
{
    public sealed class LayerListItemPainter : IDisposable
    {
        /// <summary>
        /// Side of the square slot reserved for thumbnails. Smaller thumbnails are centered inside
        /// it, and the name text starts after it.
        /// </summary>
        private const int ThumbnailSize = 48;

        private readonly BitmapThumbnailCache thumbnailCache;

        private readonly CheckerboardPainter gridPainter;
        private readonly StringFormat stringFormat;

        public LayerListItemPainter(BitmapThumbnailCache thumbnailCache)
        {
            this.thumbnailCache = thumbnailCache;

            this.gridPainter = new CheckerboardPainter(4);
            this.stringFormat = new StringFormat()
            {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Center,
            };
        }

        public void Dispose()
        {
            // Only objects created in the constructor are released here; the thumbnail cache was
            // passed in and is not disposed.
            this.gridPainter.Dispose();
            this.stringFormat.Dispose();
        }

        public void DrawItem(Layer layer, Graphics graphics, Rectangle bounds, bool selected, bool focus)
        {
            int xStart = bounds.X + 1;
            int yStart = bounds.Y + 1;
            // Text starts 72 px past xStart: the 48 px thumbnail slot plus 24 px for the checkbox
            // and gaps. With bounds 200 wide, the text area is 128 wide.
            RectangleF textBounds = new RectangleF(xStart + ThumbnailSize + 24, yStart, bounds.Width - ThumbnailSize - 24, bounds.Height - 2);

            graphics.FillRectangle(selected ? SystemBrushes.Highlight : SystemBrushes.Window, bounds);
            if (focus)
            {
                ControlPaint.DrawFocusRectangle(graphics, bounds);
            }

            // Draw checkbox
            CheckBoxRenderer.DrawCheckBox(graphics, new Point(xStart, yStart), layer.Visible ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal);

            // Draw thumbnail
            Bitmap thumbnail = thumbnailCache.GetThumbnail(layer);
            if (thumbnail != null)
            {
                Rectangle thumbnailBounds = new Rectangle(new Point(xStart + 20, yStart + 1), thumbnail.Size);
                // Centers the thumbnail in the 48 px slot. For example, a 48x32 image gets no X
                // shift and a Y shift of (48-32)/2 = 8.
                thumbnailBounds.X += (ThumbnailSize - thumbnail.Width) / 2;
                thumbnailBounds.Y += (ThumbnailSize - thumbnail.Height) / 2;

                // The checkerboard is drawn before the image so that transparent thumbnail pixels
                // show the pattern.
                gridPainter.DrawCheckerboard(graphics, thumbnailBounds);
                graphics.DrawImage(thumbnail, thumbnailBounds.X, thumbnailBounds.Y);
            }

            // Draw layer name
            Brush brush = selected ? SystemBrushes.HighlightText : SystemBrushes.WindowText;
            graphics.DrawString(layer.Name, SystemFonts.MessageBoxFont, brush, textBounds, stringFormat);
        }
    }
}
