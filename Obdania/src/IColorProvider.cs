/*
 * Exposes the current foreground and background colors as read-only values.
 */
using System.Drawing;
namespace Obdania
{
    public interface IColorProvider
    {
        Color ForegroundColor { get; }
        Color BackgroundColor { get; }
    }
}
