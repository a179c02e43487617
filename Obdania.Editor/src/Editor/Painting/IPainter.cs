/*
 * Paints towards each given point, then commits the painted result.
 */
using Obdania.Core;

namespace Obdania.Editor.Painting
{
    public interface IPainter
    {
		void PaintTo(Point pt);
		void Commit();
    }
}
