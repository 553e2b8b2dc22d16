/*
 * Entry point: localizes resources and requires a first command-line argument. It uses that
 * argument as the log prefix and passes it to App.Init with the device factory, then runs the
 * debug form until the form closes.
 */
using System;
using System.Windows.Forms;
using DRAREREX.LocalizationForm;
using CSharpRunUtils;
using DebugForm;
using QuadeDor.bacnetwrapper_run.Properties;

namespace QuadeDor
{
  namespace bacnetwrapper_run
  {
		internal static class Program
		{
			[STAThread]
			private static void Main(string[] args)
			{
				UILocalizer.Get().LocalizeResource(typeof(Resources));

				// Without an argument the program shows an error box and exits before logging or
				// App.Init run.
				if (args.GetLength(0) < 1)
				{
					MessageBox.Show(Resources.NoParametersError, Resources.ErrorCaption, MessageBoxButtons.OK);
					return;
				}

				Logging.Init("BACNET " + args[0] + " | ", typeof(Program));
				CSharpRunUtils.App.Init(new DevicesFactory(), args[0]);

				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				Application.Run(new DebugForm.DebugForm(App.Inst, new ResourceWrapper()));
			}
		}

		public class ResourceWrapper : StartupParameters
		{
			public ResourceWrapper() :
				base(2285, Resources.NotifyIcon, Resources.LoggerCaption)
			{
			}
		}
  }
}
