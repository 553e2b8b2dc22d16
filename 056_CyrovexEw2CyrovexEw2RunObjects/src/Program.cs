using System;
using System.Windows.Forms;
using SharpHandlers;
using System.Reflection;
using DRAREREX.LocalizationForm;
using System.IO;

namespace CyrovexEw2
{
    internal static class Program
    {
        /// <summary>Port of the core link of this driver.</summary>
        private const int CORE_PORT = 2956;

        /// <summary>	Журнал логгирования</summary>
        internal static log4net.ILog Log = null;
        /// <summary>	Инициирует файл конфигурации к логгированию. </summary>
        static Program()
        {
            // The log config lies next to the program, with ".exe" replaced by ".config".
            string confPath = Assembly.GetExecutingAssembly().Location.Replace(".exe", ".config");
            try
            {
                if (File.Exists(confPath))
                {
                    log4net.Config.XmlConfigurator.ConfigureAndWatch(new FileInfo(confPath));
                }
                else
                {
                    throw new FileNotFoundException(string.Format("File '{0}' not found", confPath));
                }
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
            localizator.LocalizeResource(typeof(CyrovexEw2Run.Properties.Resources));

            // The first argument is the platform id of this driver; without it the program shows
            // an error and exits.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(CyrovexEw2Run.Properties.Resources.NoParametersError, CyrovexEw2Run.Properties.Resources.ErrorCaption,
                                MessageBoxButtons.OK);
                return;
            }
            // The personnel model (time zones, levels, persons) without extra person fields.
            JaldeRen.SprParser.Init();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                Application.Run(new DebugForm.DebugForm(new Handler(args[0]), CORE_PORT,
                    CyrovexEw2Run.Properties.Resources.notifyIcon, CyrovexEw2Run.Properties.Resources.LoggerCaption));
            }
            catch (Exception ex)
            {
                Log.FatalFormat("Unhandled exception was caught. Exception: {0}", ex);
                throw;
            }
        }
    }

    /// <summary>
    /// Bridge from the platform: every message goes to the system object, and release stops its
    /// worker.
    /// </summary>
    internal class Handler : IntellectMessageHandler
    {
        private CyrovexEw2Run.Objects.CyrovexEw2System _system;

        public Handler(string intellectId)
            : base(intellectId)
        {
            _system = new CyrovexEw2Run.Objects.CyrovexEw2System(intellectId, this);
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

    /// <summary>
    /// Holds the platform handler and sends events through its message sender.
    /// </summary>
    public class MessageSenderWrapper
    {
        internal MessageSenderWrapper(IntellectMessageHandler val)
        {
            Value = val;
        }
        internal IntellectMessageHandler Value { get; private set; }

        /// <summary>Посылает событие в Интеллект.</summary>
        internal void SendEvent(DRAREREX.Misc.Msg msg)
        {
            Program.Log.InfoFormat("Send event " + msg.ToString());
            Value.MessageSender.SendMsg(ref msg);
        }
    }
}
