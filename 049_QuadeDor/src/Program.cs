/*
 * Entry point that localizes resources, builds an Intrepid3 instance from the first command-line
 * argument and createDelegate, and runs it inside a debug window. createDelegate is the factory
 * that turns each tree message into a device, line, segment, relay, input or auxiliary object. A
 * hidden performance window is created here so that device objects can register with it later.
 */
using System;
using DebugForm;
using DRAREREX.LocalizationForm;
using DRAREREX.Misc;
using QuadeDor.intrepid3_run.Properties;
using SharpHandlers;
using JaldeRen;

namespace QuadeDor
{
	static class Program
	{
		/// <summary>
		/// Set once in Main; MTP and PM devices call AddMTP on it during onInit.
		/// </summary>
		internal static PerformanceForm PerformanceFormInst { get; private set; }

		/// <summary>
		/// Maps the SourceType of a tree message to the object class; an unknown type throws and
		/// that object is left out of the tree.
		/// </summary>
		private static TreeBase createDelegate(Msg msg)
		{
			switch (msg.SourceType)
			{
				case ("INTREPID3_PM"):
					return new IntrepidDevicePM(msg);
				case ("INTREPID3_MTP"):
					return new IntrepidDeviceMTP(msg);
				case ("INTREPID3_330"):
					return new IntrepidDevice330(msg);
				case ("INTREPID3_AMODULE"):
					return new IntrepidAIM(msg);
				case ("INTREPID3_RMODULE8"):
					return new IntrepidROM8(msg);
				case ("INTREPID3_RMODULE16"):
					return new IntrepidROM16(msg);
				case ("INTREPID3_PM_LINE"):
					return new IntrepidLinePM(msg);
				case ("INTREPID3_MTP_LINE"):
					return new IntrepidLineMTP(msg);
				case ("INTREPID3_PM_CS"):
					return new IntrepidSegmentPM(msg);
				case ("INTREPID3_MTP_CS"):
					return new IntrepidSegmentMTP(msg);
				case ("INTREPID3_ROUT8"):
					return new IntrepidRelay8(msg);
                case ("INTREPID3_ROUT16"):
					return new IntrepidRelay16(msg);
				case ("INTREPID3_AIN"):
					return new IntrepidInput(msg);
				case ("INTREPID3_PM_AUX"):
					return new IntrepidAuxiliary(msg);
			}

			throw new InvalidOperationException("Bad tree structure");
		}

		/// <summary>
		/// Главная точка входа для приложения.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			//новый ui принимается только так
			UILocalizer uilocalizer = UILocalizer.Get();
			uilocalizer.LocalizeResource(typeof(Resources));

			// With no argument the process exits after localization and before any window is
			// created.
			if(args.GetLength(0) < 1)
				return;

			System.Windows.Forms.Application.EnableVisualStyles();
			System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
			DebugForm.DebugForm form = new DebugForm.DebugForm(new Intrepid3(args[0], createDelegate), 2240, Resources.notifyIcon,
				Resources.LoggerCaption);

			PerformanceFormInst = new PerformanceForm();
			PerformanceFormInst.Show();
			// Show followed by Hide creates the window handle while keeping the window hidden;
			// Control.Invoke needs a created handle.
			PerformanceFormInst.Hide();

			System.Windows.Forms.Application.Run(form);
		}
	}
}
