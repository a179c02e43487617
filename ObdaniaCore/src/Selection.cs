/*
 * Abstract region whose subclasses supply Bounds, slicing and accessor wrappers that mask or blend
 * pixels.
 */
namespace Obdania.Core {

    public abstract class Selection {

        public static readonly Selection Empty = new RectangularSelection(Rectangle.Empty);
        /// <summary>
        /// Starts at -32768 on both axes, with a size of 65534 each way.
        /// </summary>
        public static readonly Selection All = new RectangularSelection(new Rectangle(-32768, -32768, 65534, 65534));

        /// <summary>
        /// An internal constructor keeps all subclasses inside this assembly.
        /// </summary>
        internal Selection() { }

        /// <summary>
        /// Emptiness depends only on Bounds, whatever the selection's shape.
        /// </summary>
        public bool IsEmpty { get { return Bounds.IsEmpty; } }

        public abstract Rectangle Bounds { get; }

        public abstract Selection Slice(Rectangle rect);

        internal Rectangle MaskRectangle(Rectangle rect) {
            return rect.Intersection(Bounds);
        }

        internal abstract Accessor MaskAccessor(Accessor acc);

        internal abstract Accessor BlendAccessor(Accessor src, Accessor dest);

        internal abstract CompositeAccessor BlendAccessor(CompositeAccessor src, CompositeAccessor dest);
    }
}
