/*
 * Enumerates the five selection functions: rectangle and ellipse shapes, two lasso variants, and
 * the magic wand.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
using Obdania.Commands;
using System.Windows.Forms;
using Obdania.Drawables;

namespace Obdania.Tools.Tracking
{
    /// <summary>
    /// An enumeration of selection functions.
    /// </summary>
    internal enum SelectionType
    {
        Rectangle,
        Ellipse,
        PolygonalLasso,
        Lasso,
        MagicWand
    }
}
