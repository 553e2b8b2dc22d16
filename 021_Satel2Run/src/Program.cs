/*
 * Starts the driver process. It configures log4net from a .run.config file next to the executable
 * and localizes the resources. It then requires args[0] and sets up SprParser with its reader
 * types. Last, it runs a DebugForm that hosts a SatelRoot built from args[0].
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JaldeRen;
using DRAREREX.Misc;
using System.IO;
using System.Reflection;

namespace Satel2Run
{
    static class Program
    {
        internal static log4net.ILog Log;

        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Configure log4net
            configLogger(args);

            DRAREREX.LocalizationForm.UILocalizer.Get().LocalizeResource(typeof(Satel2Run.Properties.Resources));

            // configLogger has already run by this point. With no arguments, its args[0] read
            // throws inside its try and the message is only written to the console.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(Satel2Run.Properties.Resources.NoParametersError, Satel2Run.Properties.Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }
            SprParser.Init(new Dictionary<int, string> { { 0, "surname" } }, null, null);
            SprParser.InitReaderTypes(new string[] { "SATEL2_GROUP", "SATEL2_DOOR", "SATEL2_TEMPLATE" });

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new DebugForm.DebugForm(new SatelRoot(args[0]), 2296, Satel2Run.Properties.Resources.notifyIcon, Satel2Run.Properties.Resources.LoggerCaption));
        }

        private static void configLogger(string[] args)
        {
            // For example, "...\Satel2.run" becomes "...\Satel2.run.config", and "...\Satel2.exe"
            // becomes "...\Satel2.run.config" as well.
            string log4netConfig = Assembly.GetExecutingAssembly().Location
                .Replace(".run", ".run.config")
                .Replace(".exe", ".run.config");

            try
            {
                if (File.Exists(log4netConfig))
                {
                    // This is set before Configure, so the config can refer to
                    // %property{objectId}.
                    log4net.GlobalContext.Properties["objectId"] = args[0];
                    log4net.Config.XmlConfigurator.Configure(new FileInfo(log4netConfig));
                }
                else
                {
                    // A missing file is turned into an exception, so both failure cases reach the
                    // same console message.
                    throw new FileNotFoundException(string.Format("File '{0}' not found", log4netConfig));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Init log4net: " + e.Message);
            }

            // The logger is created even when configuration failed, so Log is never left null
            // after this call.
            Log = log4net.LogManager.GetLogger(typeof(Program));
            Log.Info("======================================================");
        }
    }
}
