using System;
using System.Drawing;

namespace Obdania.Drawables
{
    /// <summary>
    /// Represents a drawable object.
    /// </summary>
    public interface IDrawable : IDisposable
    {
        /// <summary>
        /// Draws the entity using the specified <see cref="Graphics"/> object.
        /// </summary>
        /// <param name="graphics">The <see cref="Graphics"/> object to use for drawing.</param>
        /// <param name="clipRect">The rectangle that needs to be drawn.</param>
        void Draw(Graphics graphics, Rectangle clipRect);
    }
}
