/*
 * Localizes resource strings, requires a first command-line argument as the handler id, and runs a
 * DebugForm around a MainHandler created with that id.
 */
using System;
using System.Windows.Forms;
using DRAREREX.LocalizationForm;
using DebugForm;
using QuadeDor.keywatcher_interface_run;

namespace QuadeDor
{
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			// Runs before any resource string below is read, including the error texts.
			UILocalizer.Get().LocalizeResource(typeof(keywatcher_interface_run.Properties.Resources));
			
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			if (args.GetLength(0) < 1)
			{
				MessageBox.Show(
					keywatcher_interface_run.Properties.Resources.NoParametersError,
					keywatcher_interface_run.Properties.Resources.ErrorCaption,
					MessageBoxButtons.OK);
				return;
			}
			Application.Run( new DebugForm.DebugForm(new MainHandler(args[0]),
				2259, keywatcher_interface_run.Properties.Resources.notifyIcon,
				keywatcher_interface_run.Properties.Resources.LoggerCaption));
		}
	}
}
