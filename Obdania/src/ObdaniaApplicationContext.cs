/*
 * Runs the application's message loop across any number of image editor windows and ends it when
 * the last one closes. New images take their size from a dialog and their session from the session
 * factory. Opened images first get a codec picked from the plugin repository by file extension;
 * the codec then decodes the file and reports how faithfully it was read. Each editor is counted
 * when it is shown and uncounted when it closes. The save path uses the same extension lookup, and
 * a single plugins window is created on first use and reused.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Obdania.Editor;
using Obdania.Core;
using Obdania.UI;
using Obdania.Plugin;

namespace Obdania
{
    public class ObdaniaApplicationContext : ApplicationContext
    {
        private readonly PluginRepository pluginRepository;
        private readonly SessionFactory sessionFactory;
        private readonly FileDialogFactory fileDialogFactory;

        private int windowCount;
        private PluginsForm pluginsForm;

        internal ObdaniaApplicationContext(SessionFactory sessionFactory, PluginRepository pluginRepository)
        {
            this.sessionFactory = sessionFactory;
            this.pluginRepository = pluginRepository;
            this.fileDialogFactory = FileDialogFactory.Create(pluginRepository);
        }

        public PluginRepository PluginRepository
        {
            get { return pluginRepository; }
        }

        /// <summary>
        /// Returns true only when the dialog is confirmed and an editor is opened; 640x480 is the
        /// size the dialog starts with.
        /// </summary>
        public bool DoNewImage(Control sender)
        {
            using (var dialog = new NewImageDialog() { ImageWidth = 640, ImageHeight = 480 })
            {
                if (dialog.ShowDialog(sender) == DialogResult.OK)
                {
                    NewImage(dialog.ImageWidth, dialog.ImageHeight, dialog.InitialContent);
                    return true;
                }
            }

            return false;
        }

        public void NewImage(int width, int height, SessionFactory.Background background)
        {
            var session = sessionFactory.CreateSession(width, height, background);
            CreateImageEditor(session, null);
        }

        public bool DoOpenImage(Control sender)
        {
            using (var dialog = fileDialogFactory.CreateOpenFileDialog())
            {
                if (dialog.ShowDialog(sender) == DialogResult.OK)
                {
                    OpenImage(dialog.FileName);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false, after telling the user, when no codec matches the extension or decoding
        /// throws. Otherwise it opens an editor and returns true, even when the fidelity warning is
        /// shown.
        /// </summary>
        public bool OpenImage(string path)
        {
            var imageFile = CreateImageFile(path);

            if (imageFile == null)
            {
                MessageBox.Show(path + " is not in a recognized image format.", "Obdania", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            Image image;
            ImageFidelity fidelity;

            try
            {
                image = imageFile.Open(out fidelity);
            }
            catch (Exception ex)
            {
                MessageBox.Show("There was a problem opening " + path + ":\n\n" + ex.Message, "Obdania", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            var editor = CreateImageEditor(sessionFactory.CreateSession(image), imageFile);

            // Any value other than Full triggers the warning, and each known flag adds its own
            // line, so an image with both flags lists two reasons. The warning is owned by the new
            // editor, so it appears over that window.
            if (fidelity != ImageFidelity.Full)
            {
                string message = "The image may not have opened correctly. If you save the image again, some information may be lost.\n\n";
                if (fidelity.HasFlag(ImageFidelity.ConversionLoss)) message += "- There may be some loss of color information.\n";
                if (fidelity.HasFlag(ImageFidelity.UnsupportedFeatures)) message += "- Some features of the original image are not supported.\n";
                MessageBox.Show(editor, message, "Obdania", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return true;
        }

        /// <summary>
        /// Returns null when the dialog is cancelled or the chosen name has no matching codec, so
        /// callers must treat null as having no target.
        /// </summary>
        public ImageFile DoGetImageFile(Control sender, string defaultFilename)
        {
            using (var dialog = fileDialogFactory.CreateSaveFileDialog(defaultFilename))
            {
                if (dialog.ShowDialog(sender) == DialogResult.OK)
                {
                    return CreateImageFile(dialog.FileName);
                }
            }

            return null;
        }

        private ImageFile CreateImageFile(string path)
        {
            // The extension is lower-cased and stripped of its dot, e.g. "photo.PNG" is looked up
            // as "png".
            string extension = Path.GetExtension(path).TrimStart('.').ToLower();
            var codec = pluginRepository.GetCodecForFileExtension(extension);

            if (codec == null)
            {
                return null;
            }

            return new ImageFile(path, codec);
        }

        /// <summary>
        /// The count is raised as each editor is shown, and WindowClosed's matching decrement keeps
        /// it equal to the number of open editors.
        /// </summary>
        private Form CreateImageEditor(Session session, ImageFile imageFile)
        {
            var editor = new ImageEditorForm(this, session, imageFile);
            editor.FormClosed += WindowClosed;
            windowCount++;
            editor.Show();
            return editor;
        }

        /// <summary>
        /// Unsubscribing first means each form is counted down only once; reaching zero ends the
        /// message loop and so the application.
        /// </summary>
        private void WindowClosed(object sender, FormClosedEventArgs e)
        {
            ((Form)sender).FormClosed -= WindowClosed;

            windowCount--;

            if (windowCount == 0)
            {
                ExitThread();
            }
        }

        /// <summary>
        /// The form is created on first use and then shown again on later calls.
        /// </summary>
        public void ShowInstalledPlugins()
        {
            if (pluginsForm == null)
            {
                pluginsForm = new PluginsForm();
            }

            pluginsForm.Show();
        }
    }
}
