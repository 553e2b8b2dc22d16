/*
 * Starts the Windows Forms application. It sets up visual styles and text rendering, localizes the
 * resource strings and enables dump collection. It then runs an AmAppContext built from the first
 * command-line argument, and shows an error and exits when there are no arguments.
 */
using System;
using System.Windows.Forms;
using JaldeRen;
using QuadeDor.Objects;

namespace QuadeDor
{
    static class Program
    {
		/// <summary>
		/// Chooses the tree object type by an exact match on the message's SourceType; any other
		/// type throws with the localized IncorrectTree message.
		/// </summary>
		static TreeBase createDelegate(DRAREREX.Misc.Msg msg)
		{
			string msgType = msg.SourceType;
			switch (msgType)
			{
				case "AM_USER_RIGHT": return new UserRight(msg);
				case "AM_DEPARTMENT_TYPE": return new DepartmentType(msg);
				case "AM_WORKTIME_SUPPORT": return new WTSupport(msg);
				default: throw new InvalidOperationException(
					account_manager_run.Properties.Resources.IncorrectTree);
			}
		}

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // SetCompatibleTextRenderingDefault must run before any window is created, so it comes
            // first.
            Application.SetCompatibleTextRenderingDefault(false);
            DRAREREX.LocalizationForm.UILocalizer.Get().LocalizeResource(
                typeof(QuadeDor.account_manager_run.Properties.Resources));
            DebugForm.Utility.EnableDumpCollector();
            // Only the first argument is used, and any extra arguments are ignored.
            if (args.GetLength(0) < 1)
            {
                MessageBox.Show(account_manager_run.Properties.Resources.NoParametersError,
                    account_manager_run.Properties.Resources.ErrorCaption, MessageBoxButtons.OK);
                return;
            }
            ApplicationContext context = new AmAppContext(args[0]);
            Application.Run(context);
        }
    }
}
