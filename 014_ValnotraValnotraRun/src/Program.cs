/*
 * Starts the driver process. A static constructor sets up log4net from a config file beside the
 * executable before Main runs. Main checks for the id argument, registers the extended parameter
 * names and reader types with the user parser, then runs the debug form around a Handler. Handler
 * creates the ValnotraSystem, forwards every incoming message to it and stops it on Release.
 */
using log4net;
using log4net.Config;
using SharpHandlers;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Valnotra.ValnotraRun.Objects;
using Valnotra.ValnotraRun.Properties;

namespace Valnotra.ValnotraRun
{
    static class Program
    {
        /// <summary>
        /// Assigned by the static constructor, which runs before Main, so every class can log
        /// through it from the start.
        /// </summary>
        internal static ILog Log = null;

        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            DRAREREX.LocalizationForm.UILocalizer.Get().LocalizeResource(typeof(Resources));
            // args[0] is the id that is passed to Handler; without it the program shows an error
            // and exits before any setup.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(Resources.NoParametersError, Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // 0-valnotra_code 1-lift_handicapped 2-lift_default_floor 3-surname
            JaldeRen.SprParser.Init(new System.Collections.Generic.Dictionary<int, string>() { { 0, "valnotra_code" }, { 1, "lift_handicapped" }, { 2, "lift_default_floor" }, { 3, "surname" } }, null, null);
            JaldeRen.SprParser.InitReaderTypes(new string[] { "VALNOTRA_U700_MODULE_ACP_READER", "VALNOTRA_FLOOR" });
            // Application.Run keeps the message loop inside the form until it closes.
            Application.Run(new DebugForm.DebugForm(new Handler(args[0]), 2298, Resources.notifyIcon, Resources.LoggerCaption));
        }

        static Program()
        {
            // Config sits beside the executable, e.g. "Valnotra.exe" becomes "Valnotra.config".
            string path = Assembly.GetExecutingAssembly().Location.Replace(".exe", ".config").Replace(".run", ".config");
            try
            {
                // A missing file is thrown as an exception only so that the catch prints it; the
                // logger below is still created, just without this configuration.
                if (File.Exists(path))
                {
                    XmlConfigurator.Configure(new FileInfo(path));
                }
                else
                {
                    throw new FileNotFoundException(string.Format("File '{0}' not found", path));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Init log4net: " + ex.Message); // Инициализация Log4Net здесь, т.к. конструктор базового класса DebugForm.DebugForm не отработал до выполнения метода Main()
            }
            Log = LogManager.GetLogger(typeof(Program));
            Log.Info("======================================================");
        }
    }

    class Handler : IntellectMessageHandler
    {
        private ValnotraSystem _valnotraServer;

        public Handler(string intellectId)
            : base(intellectId)
        {
            // The system is built once per handler, and both OnMessage and Release rely on it
            // being here.
            _valnotraServer = new ValnotraSystem(intellectId, this);
        }

        public override void OnMessage(ref DRAREREX.Misc.Msg msg)
        {
            _valnotraServer.OnMessage(msg);
        }

        /// <summary>
        /// Stops the ValnotraSystem created in the constructor.
        /// </summary>
        public override void Release()
        {
            Program.Log.Info("Called Release method");
            _valnotraServer.Stop();
        }
    }
}
