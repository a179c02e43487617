/*
 * Routes mouse input on a control to the current tool. A left press begins a drag, moves pass to
 * Track while the button is held and to Move otherwise, and a release commits the drag. A right
 * press or a change of tool cancels it. For a multi-tracking tool a release does not commit, and
 * later left presses go to Track. Editing tools acquire the shared task token when a drag starts
 * and invalidate it when the drag ends. Each mouse event reports the point and the tool's size
 * through TrackingChanged.
 */
using System;
using System.Drawing;
using Obdania.Tools;

namespace Obdania
{
    public class ToolController : ICancelable
    {
        private readonly TaskToken token;
        private readonly System.Windows.Forms.Control trackingControl;
        private Tool tool;
        private bool tracking;

        public EventHandler TrackingChanged;

        public ToolController(TaskToken token, System.Windows.Forms.Control trackingControl)
        {
            this.token = token;
            this.trackingControl = trackingControl;
        }

        public Tool Tool
        {
            get { return tool; }
            set
            {
                // A drag in progress is cancelled on the old tool before it is deactivated, so the
                // old tool gets Cancel before Deactivate.
                if (IsTracking)
                {
                    Cancel();
                }

                if (tool != null)
                    tool.Deactivate();

                tool = value;
                if (tool.IsEditingTool)
                {
                    // Force a repaint to make sure that cached data associated with the new tool 
                    // is regenerated. For example, this is necessary when switching from a non-editing tool 
                    // to a font tool, since the original layer may have been transformed.
                    token.Invalidate();
                }
                tool.Activate();
            }
        }

        private void RaiseTrackingChanged()
        {
            var handler = TrackingChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public bool IsTracking
        {
            get { return IsTrueTracking || IsMultiTracking; }
        }

        private bool IsTrueTracking
        {
            get { return tracking; }
        }

        private bool IsMultiTracking
        {
            get { return tool != null && tool.IsMultiTracking; }
        }

        public Point? TrackingLocation { get; private set; }
        public Size? TrackingSize { get; private set; }

        public void OnMouseDown(Point pt, System.Windows.Forms.MouseButtons button)
        {
            switch (button)
            {
                case System.Windows.Forms.MouseButtons.Left:

                    // While multi-tracking, a left press adds a point through Track. Otherwise a
                    // drag starts only if none is running, so a second left press during a drag
                    // only updates the reported location.
                    if (IsMultiTracking)
                    {
                        this.tool.Track(pt);
                    }
                    else if (!IsTrueTracking)
                    {
                        Acquire();
                        this.tool.Begin(pt);
                    }

                    // This is set on every left press, including multi-tracking ones, so moves
                    // while the button is held go to Track and not to Move.
                    tracking = true;
                    break;

                case System.Windows.Forms.MouseButtons.Right:

                    if (IsTracking)
                    {
                        Cancel();
                    }

                    break;
            }

            UpdateTracking(pt);
        }

        public void OnMouseMove(Point pt)
        {
            if (IsTrueTracking)
            {
                this.tool.Track(pt);
            }
            else
            {
                this.tool.Move(pt);
            }

            trackingControl.Cursor = tool.Cursor;
            UpdateTracking(pt);
        }

        public void OnMouseUp(Point pt)
        {
            // Only a plain drag commits on release; for a multi-tracking tool the release just
            // clears the flag and leaves the tool waiting for the next press.
            if (IsTrueTracking && !IsMultiTracking)
            {
                this.tool.Commit();
                Release();
            }

            UpdateTracking(pt);
            tracking = false;
        }

        public void OnMouseLeave()
        {
            TrackingLocation = null;
            TrackingSize = null;
            RaiseTrackingChanged();
        }

        public void Cancel()
        {
            if (IsTracking)
            {
                this.tool.Cancel();
                tracking = false;
                Release();
            }
        }

        private void Acquire()
        {
            if (this.tool.IsEditingTool)
            {
                // Only editing tools take the token, passing this controller as the holder. The
                // control captures the mouse so that moves and the release still arrive after the
                // pointer leaves it.
                this.token.Acquire(this);
            }

            this.trackingControl.Capture = true;
        }
        
        private void Release()
        {
            this.trackingControl.Capture = false;

            if (this.tool.IsEditingTool)
            {
                this.token.Invalidate();
            }
        }

        private void UpdateTracking(Point pt)
        {
            TrackingLocation = pt;
            TrackingSize = tool.TrackingSize;
            RaiseTrackingChanged();
        }
    }
}
