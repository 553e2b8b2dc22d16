using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DRAREREX.Misc;
using DRAREREX.LocalizationForm;
using JaldeRen;
using QuadeDor.run.Properties;

namespace QuadeDor
{
	internal static class Program
	{
		/// <summary>
		/// Maps each object type under the root to its class; an unknown type throws.
		/// </summary>
		static TreeBase createDelegate(Msg msg)
		{
			switch (msg.SourceType)
			{
				case MelnonexObjects.AC_CONTROLLER: return new Controller(msg);
				case MelnonexObjects.DOOR: return new Door(msg);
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
			SprParser.Init(new Dictionary<int, string> { { 0, "surname" }, { 1, "patronymic" }, { 2, MelnonexExtLib.ExtParms.FINGERPRINTS } });
			// The time zone's name, written to the controller with its schedule (SDKRuntime.SetTimeZone).
			SprParser.InitTimeZoneExParams(new Dictionary<int, string> { { 0, "name" } });
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new DebugForm.DebugForm(new Root(args[0], createDelegate), 2421, Resources.notifyIcon, Resources.LoggerCaption));
		}
	}
}
