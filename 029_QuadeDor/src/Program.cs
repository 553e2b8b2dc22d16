using System;
using System.Windows.Forms;
using DRAREREX.Misc;
using DRAREREX.LocalizationForm;
using JaldeRen;
using QuadeDor.melronor_run.Properties;

namespace QuadeDor
{
	internal static class Program
	{
		/// <summary>
		/// Maps each object type of the line to its class; an unknown type throws.
		/// </summary>
		static TreeBase createDelegate(Msg msg)
		{
			switch (msg.SourceType)
			{
				case "MELRONOR_SENSOR": return new Sensor(msg);
				case "MELRONOR_SINGLE": return new Single(msg);
				case "MELRONOR_SINGLE_ZONE": return new SingleZone(msg);
				case "MELRONOR_DOUBLE": return new Double(msg);
				case "MELRONOR_MELRONOR_M": return new MelronorM(msg);
				case "MELRONOR_FORT_K": return new FortK(msg);
				case "MELRONOR_FORT_K_RELAY": return new FortKRelay(msg);
				case "MELRONOR_LED": return new Led(msg);
				default: throw new InvalidOperationException("Bad tree structure");
			}
		}

		[STAThread]
		static void Main(string[] args)
		{
			UILocalizer.Get().LocalizeResource(typeof(Resources));
			if (args.GetLength(0) < 1)
			{
				MessageBox.Show(Resources.NoParametersError, Resources.ErrorCaption, MessageBoxButtons.OK);
				return;
			}
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new DebugForm.DebugForm(new MelronorRoot(args[0], createDelegate), 2407, Resources.notifyIcon, Resources.LoggerCaption));
		}
	}
}
