/*
 * Declares a container that drawables can be added to or removed from, and which can be
 * invalidated.
 */
namespace Obdania.Drawables
{
    public interface IDrawableContainer
    {
        void Add(IDrawable drawable);
        void Remove(IDrawable drawable);
        void Invalidate();
    }
}
