/*
 * Starts the application. It sets up logging to the console and to a log file, then loads plugins
 * from a folder and adds two built-in blur filters. It then opens each image named on the command
 * line, or a new 640 by 480 transparent image if none is named, and runs the message loop only if
 * some image was opened. Any exception escaping Run is logged, and the log writers are flushed on
 * every way out of Main.
 */
using System;
using System.Windows.Forms;
using System.IO;

using Obdania.Editor;
using Obdania.Plugin;
using Obdania.Winforms;

namespace Obdania
{
    internal static class Program
    {
        private const string AppName = "Obdania";
        private const string LogFileName = "Obdania.log";
        
        private const string PluginDir = "Plugins";
        
        private static readonly Obdania.Logging.Logger Log = Obdania.Logging.Logger.GetCurrentClassLogger();

        [STAThread]
        static void Main(string[] args)
        {
            SetupLogging();

            Log.Info("Starting Obdania");

            try
            {
                Run(CommandLine.Parse(args));
            }
            catch (Exception ex)
            {
                Log.Error("Unexpected exception", ex);
            }
            finally
            {
                Logging.Logger.FlushWriters();
            }
        }

        private static void Run(CommandLine commandLine)
        {
            string pluginsRoot;
            // A plugins option on the command line replaces the default folder, which is a Plugins
            // folder beside the executable.
            if (commandLine.ContainsOption("plugins"))
            {
                pluginsRoot = commandLine.GetOption("plugins");
            }
            else
            {
                pluginsRoot = Path.Combine(Application.StartupPath, PluginDir);
            }

            // These must run before any window is created, so they come ahead of creating the
            // application context and opening images.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            ToolStripManager.Renderer = new Winforms.ModernToolStripRenderer();

            var applicationContext = CreateApplicationContext(pluginsRoot);

            // If every named file fails to open, run stays false and the program exits without
            // ever starting a message loop.
            bool run = false;
            if (commandLine.Files.Count > 0)
            {
                foreach (var file in commandLine.Files)
                {
                    if (applicationContext.OpenImage(file))
                        run = true;
                }
            }
            else
            {
                applicationContext.NewImage(640, 480, SessionFactory.Background.Transparent);
                run = true;
            }

            if (run)
                Application.Run(applicationContext);
        }

        private static void SetupLogging()
        {
            // The console writer is added first, so logging still works if no log file can be
            // opened.
            Logging.Logger.Writers.Add(Logging.TextLogWriter.ConsoleLogWriter);

            try
            {
                try
                {
                    var fileLogWriter = Logging.TextLogWriter.FromFile(Path.Combine(Application.StartupPath, LogFileName));
                    Logging.Logger.Writers.Add(fileLogWriter);
                }
                catch (System.UnauthorizedAccessException)
                {
                    // fall back to user local directory if no write access to the startup directory
                    string logFileDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppName);
                    // Creates the per-user folder before opening the log file inside it;
                    // CreateDirectory does nothing if the folder already exists.
                    Directory.CreateDirectory(logFileDir);
                    var fileLogWriter = Logging.TextLogWriter.FromFile(Path.Combine(logFileDir, LogFileName));
                    Logging.Logger.Writers.Add(fileLogWriter);
                }
            }
            catch (Exception e)
            {
                // Any failure, including one in the per-user fallback, is shown to the user, and
                // the program goes on with console logging only.
                MessageBox.Show("Error initializing logging. Diagnostic logs may not be available:\n\n" + e.Message, "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private static ObdaniaApplicationContext CreateApplicationContext(string pluginsRoot)
        {
            SessionFactory sessionFactory = new SessionFactory();
            PluginRepository pluginRepository = PluginLoader.LoadPlugins(pluginsRoot);

            AddDefaultPlugins(pluginRepository);

            return new ObdaniaApplicationContext(sessionFactory, pluginRepository);
        }

        private static void AddDefaultPlugins(PluginRepository pluginRepository)
        {
            pluginRepository.AddFilterDefinition(new FilterDefinition("Blur", typeof(Filters.BoxBlurFilter), typeof(Filters.BlurParams), "Blur"));
            pluginRepository.AddFilterDefinition(new FilterDefinition("Gaussian Blur", typeof(Filters.GaussianBlurFilter), typeof(Filters.BlurParams), "Blur"));
        }
    }
}
