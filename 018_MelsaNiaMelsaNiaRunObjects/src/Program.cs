// The program's start (missing from the part): written like its sibling run programs (056, 055).
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DRAREREX.LocalizationForm;
using MelsaNia.MelsaNiaRun.Objects;
using SharpHandlers;

namespace MelsaNia.MelsaNiaRun
{
    internal static class Program
    {
        /// <summary>Port of the core link of this driver.</summary>
        private const int CORE_PORT = 2918;

        /// <summary>Журнал логгирования</summary>
        internal static log4net.ILog Log = null;

        /// <summary>Инициирует файл конфигурации к логгированию.</summary>
        static Program()
        {
            // The log config lies next to the program, with ".exe" replaced by ".config".
            string confPath = Assembly.GetExecutingAssembly().Location.Replace(".exe", ".config");
            try
            {
                if (File.Exists(confPath))
                    log4net.Config.XmlConfigurator.ConfigureAndWatch(new FileInfo(confPath));
                else
                    throw new FileNotFoundException(string.Format("File '{0}' not found", confPath));
            }
            catch (Exception ex)
            {
                Console.WriteLine("Init log4net: " + ex.Message);
            }
            Log = log4net.LogManager.GetLogger(typeof(Program));
            Log.Info("======================================================");
        }

        /// <summary>The main entry point for the application.</summary>
        [STAThread]
        private static void Main(string[] args)
        {
            var localizator = UILocalizer.Get();
            localizator.LocalizeResource(typeof(Properties.Resources));

            // The first argument is the platform id of this driver; without it the program shows
            // an error and exits.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(Properties.Resources.NoParametersError, Properties.Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                Application.Run(new DebugForm.DebugForm(new Handler(args[0]), CORE_PORT,
                    Properties.Resources.notifyIcon, Properties.Resources.LoggerCaption));
            }
            catch (Exception ex)
            {
                Log.FatalFormat("Unhandled exception was caught. Exception: {0}", ex);
                throw;
            }
        }
    }

    /// <summary>Bridge from the platform: every message goes to the system object.</summary>
    internal class Handler : IntellectMessageHandler
    {
        private readonly MelsaNiaSystem _system;

        public Handler(string intellectId)
            : base(intellectId)
        {
            _system = new MelsaNiaSystem(this);
        }

        public override void OnMessage(ref DRAREREX.Misc.Msg msg)
        {
            _system.OnMessage(msg);
        }

        public override void Release()
        {
            _system.Stop();
        }
    }
}
