/*
 * Draws dashed outlines that show on both light and dark backgrounds by stroking each shape twice.
 * The white pen and the black pen share one pattern of equal dash and gap lengths, and the black
 * pen is offset by one dash so that its dashes fill the white pen's gaps. The painter owns both
 * pens and frees them on Dispose.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Obdania.Drawing
{
    public class RubberbandPainter : System.IDisposable
    {
        private readonly float dashWidth;
        private readonly Pen whitePen;
        private readonly Pen blackPen;

        public RubberbandPainter(float dashWidth)
        {
            this.dashWidth = dashWidth;
            this.whitePen = new Pen(Color.White);
            this.blackPen = new Pen(Color.Black);

            this.whitePen.DashStyle = this.blackPen.DashStyle = DashStyle.Custom;
            this.whitePen.DashPattern = this.blackPen.DashPattern = new[] { dashWidth, dashWidth };
            this.blackPen.DashOffset = dashWidth;
        }

        public void Dispose()
        {
            this.whitePen.Dispose();
            this.blackPen.Dispose();
        }

        public void DrawLine(Graphics g, int x1, int y1, int x2, int y2)
        {
            g.DrawLine(this.whitePen, x1, y1, x2, y2);
            g.DrawLine(this.blackPen, x1, y1, x2, y2);
        }

        public void DrawRectangle(Graphics g, Rectangle rect)
        {
            if (!rect.IsEmpty)
            {
                g.DrawRectangle(this.whitePen, rect);

                // The black pass is skipped unless both sides are longer than one dash, so very
                // small shapes get only the white pass.
                if (rect.Width > this.dashWidth && rect.Height > this.dashWidth)
                    g.DrawRectangle(this.blackPen, rect);
            }
        }

        public void DrawEllipse(Graphics g, Rectangle rect)
        {
            if (!rect.IsEmpty)
            {
                g.DrawEllipse(this.whitePen, rect);

                if (rect.Width > this.dashWidth && rect.Height > this.dashWidth)
                    g.DrawEllipse(this.blackPen, rect);
            }
        }

        /// <summary>
        /// Paths are stroked black first and white second, the reverse of the order used for lines,
        /// rectangles and ellipses.
        /// </summary>
        public void DrawPath(Graphics g, GraphicsPath path)
        {
            g.DrawPath(this.blackPen, path);
            g.DrawPath(this.whitePen, path);
        }
    }
}
