/*
 * Declares a filter's UI metadata: an adjustment flag, a keyboard shortcut and a category.
 */
using System.Windows.Forms;

namespace Obdania
{
    public interface IFilterUI
    {
        bool IsAdjustment { get; }
        Shortcut Shortcut { get; }
        string Category { get; }
    }
}
