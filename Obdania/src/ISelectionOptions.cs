/*
 * Declares read-only selection settings: the selection mode and a magic-wand threshold.
 */
using System.Windows.Forms;

namespace Obdania
{
    internal interface ISelectionOptions
    {
        Core.SelectionMode SelectionMode { get; }
        double MagicWandThreshold { get; }
    }
}
