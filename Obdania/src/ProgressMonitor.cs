/*
 * Shows that the task queue is busy: on Busy a half-second WinForms timer starts, turning on the
 * wait cursor at the first tick and opening a modal progress dialog at the fifth. Any other status
 * stops the timer, clears the cursor and ends the dialog. Invoke carries queue events to the
 * parent's thread.
 */
using System;
using System.Windows.Forms;
using Obdania.Threading;
using Obdania.UI;

namespace Obdania
{
    class ProgressMonitor : IDisposable
    {
        private const int WaitCursorThreshold = 1;
        private const int ProgressDialogThreshold = 5;

        private readonly Control parent;
        private readonly ProgressForm progressForm;
        private readonly Timer timer;
        private int elapsedTime;

        internal ProgressMonitor(Control parent)
        {
            this.parent = parent;
            this.progressForm = new ProgressForm();

            timer = new Timer();
            timer.Interval = 500;
            timer.Tick += OnTimerTick;

            // The event is static, so Dispose must unhook it or the queue keeps this monitor
            // alive.
            TaskQueue.StatusChanged += OnTaskQueueStatusChanged;
        }

        public void Dispose()
        {
            TaskQueue.StatusChanged -= OnTaskQueueStatusChanged;

            progressForm.Dispose();
            timer.Dispose();
        }

        private void OnTaskQueueStatusChanged(object sender, TaskQueueStatusChangedArgs e)
        {
            if (e.Status == TaskQueueStatus.Busy)
            {
                parent.Invoke(new Action(() =>
                {
                    this.elapsedTime = 0;
                    this.timer.Enabled = true;
                }));
            }
            else
            {
                parent.Invoke(new Action(() =>
                {
                    parent.UseWaitCursor = false;
                    timer.Enabled = false;
                    // Ends the dialog as Hide would; Mono re-enables the other forms only when a
                    // modal dialog closes, and Hide leaves the editor disabled.
                    progressForm.DialogResult = DialogResult.OK;
                }));
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            elapsedTime++;

            // Progress is time, not work: 5 per tick, so the bar is full after 20 ticks, about ten
            // seconds.
            progressForm.Progress = Math.Min(elapsedTime * 5, 100);

            if (elapsedTime >= WaitCursorThreshold)
            {
                parent.UseWaitCursor = true;
            }
            if (elapsedTime >= ProgressDialogThreshold && !progressForm.Visible)
            {
                // ShowDialog blocks this tick handler, but its message loop keeps the timer
                // ticking; the Visible check stops a second dialog from opening.
                progressForm.ShowDialog(parent);
            }
        }
    }
}
