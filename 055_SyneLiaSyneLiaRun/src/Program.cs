/*
 * Sets up log4net, checks for a command-line id, and runs a DebugForm around a Handler. Handler
 * passes every incoming message to a SyneLiaSystem and stops it on Release. MessageSenderWrapper
 * logs each event and sends it through the handler's MessageSender.
 */
using System;
using System.Windows.Forms;
using SharpHandlers;
using System.Reflection;
using DRAREREX.LocalizationForm;
using System.IO;

namespace SyneLia.SyneLiaRun
{
    internal static class Program
    {
        /// <summary>	Журнал логгирования</summary>
        internal static log4net.ILog Log = null;
        /// <summary>	Инициирует файл конфигурации к логгированию. </summary>
        static Program()
        {
            // Every ".exe" or ".run" in the full path is replaced, so "Reader.exe" becomes
            // "Reader.config".
            string confPath = Assembly.GetExecutingAssembly().Location.Replace(".exe", ".config").
                Replace(".run", ".config");
            try
            {
                if (File.Exists(confPath))
                {
                    // ConfigureAndWatch also reloads the settings when the file changes.
                    log4net.Config.XmlConfigurator.ConfigureAndWatch(new FileInfo(confPath));
                }
                else
                {
                    // A missing file is only reported to the console by the catch below. The
                    // logger is still obtained afterwards.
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
            localizator.LocalizeResource(typeof(Properties.Resources));

            // Without an argument, a message box is shown and no window or handler is created.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(Properties.Resources.NoParametersError, Properties.Resources.ErrorCaption,
                                MessageBoxButtons.OK);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                // args[0] becomes the handler's id. Any exception escaping the form is logged as
                // fatal and rethrown.
                Application.Run(new DebugForm.DebugForm(new Handler(args[0]), 2901,
                    Properties.Resources.notifyIcon, Properties.Resources.LoggerCaption));
            }
            catch (Exception ex)
            {
                Log.FatalFormat("Unhandled exception was caught. Exception: {0}", ex);
                throw;
            }
        }
    }

    internal class Handler : IntellectMessageHandler
    {
        private Objects.SyneLiaSystem _SyneLiaSystem;

        public Handler(string intellectId)
            :
            base( intellectId)
        {
            // Creating the system here starts its worker thread together with the handler.
            _SyneLiaSystem = new Objects.SyneLiaSystem(intellectId, this);
        }

        public override void OnMessage(ref DRAREREX.Misc.Msg msg)
        {
            // Only queues the message, so serial reads on the worker thread never block the
            // caller.
            _SyneLiaSystem.OnMessage(msg);
        }

        public override void Release()
        {
            _SyneLiaSystem.Stop();
        }
    }

    public class MessageSenderWrapper
    {
        internal MessageSenderWrapper(SharpHandlers.IntellectMessageHandler val)
        {
            Value = val;
        }
        internal SharpHandlers.IntellectMessageHandler Value { get; private set; }

        /// <summary>Посылает событие в Интеллект.</summary>
        /// <param name="msg">Параметры сообщения.</param>
        internal void SendEvent(DRAREREX.Misc.Msg msg)
        {
            Program.Log.InfoFormat("Send event " + msg.ToString());
            // Sends through the MessageSender of the handler passed to the constructor.
            Value.MessageSender.SendMsg(ref msg);
        }

    }
}
