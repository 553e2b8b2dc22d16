/*
 * Entry point that runs the module as a standalone Windows Forms process. It localizes resources,
 * requires an object id as the first argument and sets up logging with that id. It then runs a
 * DebugForm hosting one SupremaCr object.
 */
using System;
using System.Windows.Forms;

namespace QuadeDor.suprema_cr_run
{
    static class Program
    {
        internal static Form MainForm { get; private set; }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Localization runs first so that even the missing-argument dialog shows localized
            // text.
            DRAREREX.LocalizationForm.UILocalizer.Get().LocalizeResource(typeof(QuadeDor.suprema_cr_run.Properties.Resources));

            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(Properties.Resources.NoParametersError, Properties.Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }

            // The first argument serves both as the object id and as the log line prefix.
            CSharpRunUtils.Logging.Init(String.Format("SUPREMA_CR {0} | ", args[0]), typeof(Program));

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The child-creation delegate throws InvalidOperationException for any request.
            Application.Run
            (
                MainForm = new DebugForm.DebugForm
                (
                    new IntellectObjects.SupremaCr
                    (
                        args[0],
                        msg => { throw new InvalidOperationException("Bad tree structure"); }
                    ),
                    2319,
                    Properties.Resources.notifyIcon,
                    Properties.Resources.LoggerCaption
                )
            );
        }
    }
}
