/*
 * Starts the RENNOVIO debug window. The static constructor sets up log4net from a config file
 * beside the executable before Main runs. Main then localizes the resources, checks for an
 * argument and runs a DebugForm around a RENNOVIO instance. That instance is given createDelegate,
 * which turns each tree message into a controller, sensor or zone node.
 */
using DebugForm;
using DRAREREX.LocalizationForm;
using SharpHandlers;
using JaldeRen;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DRAREREX.Misc;
using rennovio.run.Properties;
using log4net;
using log4net.Config;

namespace rennovio.run
{
    /// <summary>
    /// Passes a fixed number, the notifyIcon resource and the LoggerCaption resource to the base
    /// StartupParameters constructor.
    /// </summary>
    public class ResourceWrapper : StartupParameters
    {
        public ResourceWrapper():
               base(2289, rennovio.run.Properties.Resources.notifyIcon, rennovio.run.Properties.Resources.LoggerCaption)
        {
        }
    }



    static class Program
    {
        static Program()
        {
            // Both the ".exe" and the ".run" parts of the path are replaced, so "rennovio.run.exe"
            // becomes "rennovio.config.config".
            var configFilePath = Assembly.GetExecutingAssembly().Location.Replace(".exe", ".config").Replace(".run", ".config");
            // A missing or unreadable config is only reported on the console, so startup continues
            // and the logger below is still created either way.
            try
            {
                if (File.Exists(configFilePath))
                    XmlConfigurator.ConfigureAndWatch(new FileInfo(configFilePath));
                else
                    throw new FileNotFoundException(string.Format("File '{0}' not found", configFilePath));
            }
            catch (Exception e)
            {
                Console.WriteLine("Init log4net: " + e.Message);
            }
            Log = LogManager.GetLogger(typeof (Program));
            Log.Info("======================================================");
        }

        internal static ILog Log;

        /// <summary>
        /// Chooses the node class from msg.SourceType; any other source type, plain
        /// Devices.RENNOVIO included, throws InvalidOperationException.
        /// </summary>
        static TreeBase createDelegate(Msg msg)
        {
            switch (msg.SourceType)
            {
                case Devices.RENNOVIO_CONTROLLER: return new RENNOVIOController(msg);
                case Devices.RENNOVIO_SENSOR: return new RENNOVIOSensor(msg);
                case Devices.RENNOVIO_ZONE: return new RENNOVIOZone(msg);
                default:
                    throw new InvalidOperationException("Bad tree structure");
            }
        }

        [STAThread]
        static void Main(string[] args)
        {
            // Localizing first means the error box below already shows translated text.
            UILocalizer.Get().LocalizeResource(typeof(Resources));

            // The first argument is passed on to RENNOVIO; without it the program shows an error and
            // exits.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(Resources.NoParametersError, Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new DebugForm.DebugForm(new RENNOVIO(args[0], createDelegate), new ResourceWrapper()));
        }
    }
}
