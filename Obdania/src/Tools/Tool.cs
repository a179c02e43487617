/*
 * Base for editor tools: tools expect each drag as Begin, then Track as the pointer moves, then
 * Commit or Cancel, and each tool gives an options panel, or null, and a cursor. Virtual members
 * default to an editing tool with single tracking and no tracking size that ignores activation,
 * deactivation, moves and disposal.
 */
using System;
using System.Windows.Forms;
using Obdania.Drawing;

namespace Obdania.Tools
{
    public abstract class Tool : ICancelable, IDisposable
    {
        public abstract Control Panel { get; }
        public abstract Cursor Cursor { get; }

        public abstract void Begin(System.Drawing.Point pt);
        public abstract void Track(System.Drawing.Point pt);
        public abstract void Commit();
        public abstract void Cancel();

        public virtual void Dispose()
        {
        }

        public virtual bool IsEditingTool
        {
            get { return true; }
        }

        public virtual bool IsMultiTracking
        {
            get { return false; }
        }

        public virtual System.Drawing.Size? TrackingSize
        {
            get { return null; }
        }

        /// <summary>
        /// Called when the tool becomes active.
        /// </summary>
        public virtual void Activate()
        {
        }

        /// <summary>
        /// Called when the tool is deactivated.
        /// </summary>
        public virtual void Deactivate()
        {
        }

        public virtual void Move(System.Drawing.Point pt)
        {
        }
    }
}
