/*
 * Presentation model for the document's file: its title, its dirty state and the new, open, save,
 * save-as, drag-and-drop and close-prompt handlers. Any history change marks the document dirty
 * and notifies registered views. A successful save clears the flag. Saving writes in place when
 * the current file supports it and otherwise asks the application for a file. Each save path
 * reports success as a bool, so the close prompt can cancel closing when saving does not complete.
 */
using System;
using System.Windows.Forms;

using Obdania.Core;
using Obdania.Editor;

namespace Obdania.PresentationModels
{
    public sealed class FilePresentationModel : PresentationModelBase
    {
        private readonly ObdaniaApplicationContext appContext;
        private readonly Session session;
        private readonly IHistory history;
        /// <summary>
        /// Null for an image never saved; SaveAs replaces it with the chosen file.
        /// </summary>
        private ImageFile imageFile;
        private bool dirty;

        public FilePresentationModel(ObdaniaApplicationContext appContext, Session session, IHistory history, ImageFile imageFile)
        {
            this.appContext = appContext;
            this.session = session;
            this.imageFile = imageFile;
            this.dirty = false;

            this.history = history;
            // This subscription is removed in Dispose; without that, the history would keep
            // calling this model after its view is gone.
            history.HistoryChanged += OnHistoryChanged;
        }

        public override void Dispose()
        {
            history.HistoryChanged -= OnHistoryChanged;
            base.Dispose();
        }

        private void OnHistoryChanged(object sender, EventArgs e)
        {
            // Every HistoryChanged event sets the flag, whatever the change.
            this.dirty = true;
            RaisePresentationChanged();
        }

        /// <summary>
        /// Null when there is no file yet; it is passed as the suggested name to the save dialog.
        /// </summary>
        private string CurrentFilename
        {
            get
            {
                if (this.imageFile != null)
                {
                    return System.IO.Path.GetFileName(this.imageFile.Path);
                }
                else
                {
                    return null;
                }
            }
        }

        public bool IsDirty
        {
            get { return this.dirty; }
        }

        public bool CanSave
        {
            // An image without a file can always be saved; an existing file only when there are
            // unsaved changes.
            get { return this.imageFile == null || this.dirty; }
        }

        public string FileTitle
        {
            get
            {
                if (imageFile != null)
                {
                    return System.IO.Path.GetFileName(imageFile.Path);
                }
                else
                {
                    return "Untitled";
                }
            }
        }

        public void OnNew(object sender, EventArgs e)
        {
            appContext.DoNewImage(sender as Control);
        }

        public void OnOpen(object sender, EventArgs e)
        {
            appContext.DoOpenImage(sender as Control);
        }

        public void OnSave(object sender, EventArgs e)
        {
            Save(sender as Control);
        }

        public void OnSaveAs(object sender, EventArgs e)
        {
            SaveAs(sender as Control);
        }

        public void OnDragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Only file drops are accepted; other data leaves the effect unset, which refuses the
            // drop.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.All;
            }
        }

        public void OnDragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

            foreach (string file in files)
            {
                // Each dropped file is opened separately, in the order the drop supplies them.
                appContext.OpenImage(file);
            }
        }

        public void OnEditorClosing(object sender, FormClosingEventArgs e)
        {
            Control control = sender as Control;
            // A clean document closes without a prompt.
            if (dirty)
            {
                // The third button, Cancel, is the default, so pressing Enter neither saves nor
                // discards.
                DialogResult result = MessageBox.Show(control, string.Format("Do you want to save changes to {0}?", FileTitle), "Obdania", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3);
                switch (result)
                {
                    case DialogResult.No:
                        break;
                    case DialogResult.Yes:
                        // If the save dialog is cancelled or the save fails, closing is
                        // cancelled too, so changes are not lost.
                        if (!Save(control))
                        {
                            e.Cancel = true;
                        }
                        break;
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                }
            }
        }

        private bool Save(Control sender)
        {
            // Writes in place only when the current file supports saving; otherwise it falls back
            // to the save-as path and its dialog.
            if (imageFile != null && imageFile.CanSave)
            {
                return SaveImage();
            }
            else
            {
                return SaveAs(sender);
            }
        }

        private bool SaveAs(Control sender)
        {
            ImageFile imageFile = appContext.DoGetImageFile(sender, CurrentFilename);
            // Null means the user cancelled; the current file and dirty state stay as they were.
            if (imageFile == null)
            {
                return false;
            }

            // The chosen file is kept even if the save below fails, so a later Save tries the same
            // file again.
            this.imageFile = imageFile;

            return SaveImage();
        }

        private bool SaveImage()
        {
            // Errors are reported to the user and not rethrown; the document stays dirty and
            // false is returned, so closing is cancelled and the changes are kept.
            try
            {
                ImageFidelity fidelity;
                imageFile.Save(session.Image, out fidelity);
                this.dirty = false;
                // Views are notified so the title and the CanSave state refresh.
                this.RaisePresentationChanged();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("There was a problem saving " + imageFile.Path + ":\n\n" + ex.Message, "Obdania", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
