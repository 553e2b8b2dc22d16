/*
 * Entry point: sets up log4net from a config file next to the executable and localizes resources.
 * It then requires the host object id as the first argument and runs the debug form with a Handler
 * for that id and the startup parameters from ResourceWrapper.
 */
using DRAREREX.LocalizationForm;
using DRAREREX.Misc;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DebugForm;
using log4net;
using log4net.Config;
using QuadeDor.CerberusProRun.Properties;
using SharpHandlers;


namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// старт-стоп
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Объект для записи в лог
        /// </summary>
        internal static ILog Log;

        /// <summary>
        /// старт
        /// </summary>
        /// <param name="args"></param>
        [STAThread]
        static void Main(string[] args)
        {
            // Runs first so that Log is assigned before anything else logs.
            configLogger(args);

            UILocalizer.Get().LocalizeResource(typeof(Resources));
            // Without an id there is no object to serve, so the user is told and the program
            // exits.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(Resources.NoParametersError,
                                Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }

            Log.InfoFormat("BACNET {0} | ", args[0], typeof(Program));

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The Handler creates the CerberusProSystem for this id. The form runs the message
            // loop until closed.
            Application.Run(new DebugForm.DebugForm(new Handler(args[0]), new ResourceWrapper()));
        }

        /// <summary>
        /// настроить лог
        /// </summary>
        private static void configLogger(string[] args)
        {
            // For example, "X.exe" maps to "X.config". A ".run" executable maps the same way.
            var configPath = Assembly.GetExecutingAssembly().Location.Replace(".exe", ".config").Replace(".run", ".config");
            try
            {
                if (File.Exists(configPath))
                {
                    // Set before configuration so that log4net patterns can include the object id.
                    log4net.GlobalContext.Properties["IntellectId"] = args[0];
                    XmlConfigurator.Configure(new FileInfo(configPath));
                }
                else
                {
                    throw new FileNotFoundException(string.Format("File '{0}' not found", configPath));
                }
            }
            catch (Exception ex)
            {
                // Logging errors are only printed to the console, and a logger is still obtained
                // below.
                Console.WriteLine("Init log4net: " + ex.Message);
            }

            Log = LogManager.GetLogger(typeof(Program));
            Log.Info("======================================================");
        }

    }
}
