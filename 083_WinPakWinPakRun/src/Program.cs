/*
 * Entry point for the run process. The static constructor sets up log4net before anything logs.
 * Main then localizes resources, checks that an id argument was given, initializes SprParser and
 * runs the debug form around a new Handler.
 */
using DebugForm;
using DRAREREX.LocalizationForm;
using log4net;
using log4net.Config;
using SharpHandlers;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using WinPak.WinPakRun.Objects;
using WinPak.WinPakRun.Properties;

using JaldeRen;

namespace WinPak.WinPakRun
{
    static class Program
    {
        static Program()
        {
            // The config file sits next to the executable, e.g. WinPakRun.exe maps to
            // WinPakRun.config.
            var logConfigPath = Assembly.GetExecutingAssembly().Location.Replace(".exe", ".config").Replace(".run", ".config");
            try {
                if (File.Exists(logConfigPath)) {
                    XmlConfigurator.ConfigureAndWatch(new FileInfo(logConfigPath));
                }
                else {
                    throw new FileNotFoundException(string.Format("File '{0}' not found", logConfigPath));
                }
            }
            catch (Exception exc) {
                // A missing or bad config is only written to the console, and the logger below is
                // still created.
                Console.WriteLine("Init log4net: " + exc.Message);
            }
            Log = LogManager.GetLogger(typeof(Program));
            Log.Info("======================================================");
        }

        internal static ILog Log;
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            UILocalizer.Get().LocalizeResource(typeof(Resources));
            // args[0] becomes the handler's intellect id; without it an error box is shown and the
            // process exits.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(Resources.NoParametersError, Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            SprParser.Init(null, null, null);
            SprParser.InitReaderTypes(new string[0]);

            Application.Run(new DebugForm.DebugForm(new Handler(args[0]), 2308, Resources.notifyIcon, Resources.LoggerCaption));
        }
    }
}
