/*
 * Recolours tool strips. The background is cleared to one colour, and strips with a Tag get a
 * border inset by one pixel. Buttons, split buttons and drop-down buttons get a background fill
 * chosen by state: pressed beats hover, and for plain buttons hover beats checked. Drop-down
 * buttons with a Tag are filled with their own BackColor instead. The renderer owns its border pen
 * and frees it on Dispose.
 */
using System.Drawing;
using Obdania.UI;

namespace Obdania.Winforms
{
    public sealed class ModernToolStripRenderer : System.Windows.Forms.ToolStripProfessionalRenderer, System.IDisposable
    {
        private readonly Pen borderPen;

        public ModernToolStripRenderer()
        {
            borderPen = new Pen(UIColors.RibbonBorder);
        }

        public void Dispose()
        {
            borderPen.Dispose();
        }

        protected override void OnRenderToolStripBackground(System.Windows.Forms.ToolStripRenderEventArgs e)
        {
            e.Graphics.Clear(UIColors.RibbonBackground);
        }

        protected override void OnRenderToolStripBorder(System.Windows.Forms.ToolStripRenderEventArgs e)
        {
            if (e.ToolStrip.Tag != null)
            {
                var borders = e.AffectedBounds;
                // The bounds are shrunk by one on every side because DrawRectangle covers one
                // pixel past the width and height. This keeps the right and bottom edges inside
                // the affected area.
                borders.Inflate(-1, -1);
                e.Graphics.DrawRectangle(borderPen, borders);
            }
        }

        protected override void OnRenderButtonBackground(System.Windows.Forms.ToolStripItemRenderEventArgs e)
        {
            var button = (System.Windows.Forms.ToolStripButton)e.Item;

            if (button.Pressed)
            {
                FillItem(e, UIColors.ButtonPressedBackground);
            }
            else if (button.Selected)
            {
                FillItem(e, UIColors.ButtonHoverBackground);
            }
            else if (button.Checked)
            {
                // A checked button is filled only when it is neither pressed nor hovered.
                // Unchecked idle buttons get no fill and show the strip background.
                FillItem(e, UIColors.ButtonCheckedBackground);
            }
        }

        protected override void OnRenderSplitButtonBackground(System.Windows.Forms.ToolStripItemRenderEventArgs e)
        {
            // Split buttons have no checked fill, only pressed and hover fills.
            System.Windows.Forms.ToolStripSplitButton button = (System.Windows.Forms.ToolStripSplitButton)e.Item;

            if (button.Pressed)
            {
                FillItem(e, UIColors.ButtonPressedBackground);
            }
            else if (button.Selected)
            {
                FillItem(e, UIColors.ButtonHoverBackground);
            }
        }

        protected override void OnRenderDropDownButtonBackground(System.Windows.Forms.ToolStripItemRenderEventArgs e)
        {
            System.Windows.Forms.ToolStripDropDownButton button = (System.Windows.Forms.ToolStripDropDownButton)e.Item;

            // A Tag on the button makes its BackColor win over the pressed and hover states.
            if (button.Tag != null)
            {
                FillItem(e, button.BackColor);
            }
            else if (button.Pressed)
            {
                FillItem(e, UIColors.ButtonPressedBackground);
            }
            else if (button.Selected)
            {
                FillItem(e, UIColors.ButtonHoverBackground);
            }
        }

        /// <summary>
        /// Fills only the item's own area; Mono hands items the strip's unclipped graphics, where
        /// Clear would wipe the other items.
        /// </summary>
        private static void FillItem(System.Windows.Forms.ToolStripItemRenderEventArgs e, System.Drawing.Color color)
        {
            using (var brush = new System.Drawing.SolidBrush(color))
                e.Graphics.FillRectangle(brush, new System.Drawing.Rectangle(System.Drawing.Point.Empty, e.Item.Size));
        }
    }
}
