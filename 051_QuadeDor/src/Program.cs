using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CfgObjects;
using DRAREREX.LocalizationForm;
using DRAREREX.Misc;
using JaldeRen;
using QuadeDor.lenelog_run.Properties;

namespace QuadeDor
{
	internal static class Program
	{
		/// <summary>
		/// Maps each object type of the driver to its class; the server's types the driver has no
		/// class for are not built.
		/// </summary>
		static TreeBase createChild(Msg msg)
		{
			switch (msg.SourceType)
			{
				case "LENELOG_PANEL": return new Panel(msg);
				case "LENELOG_READER": return new Reader(msg);
				case "LENELOG_ONBRELAY": return new OnBoardRelay(msg);
				case "LENELOG_OFFBRELAY": return new OffBoardRelay(msg);
				case "LENELOG_INTR_ZONE": return new IntrusionZone(msg);
				case "LENELOG_INTR_AREA": return new IntrusionArea(msg);
				case "LENELOG_ALARM_PANEL": return new AlarmPanel(msg);
				case "LENELOG_READER_INPUT1": return new ReaderInput<LNLReaderInput1>(msg, "Lnl_ReaderInput1");
				case "LENELOG_READER_INPUT2": return new ReaderInput<LNLReaderInput2>(msg, "Lnl_ReaderInput2");
				case "LENELOG_AREA": return new Area(msg);
				case "LENELOG_BADGE_TYPE": return new BadgeType(msg);
				default: return null;
			}
		}

		/// <summary>The extra fields of the access database that Root and SPRReader read by name.</summary>
		static void initAccessDatabase()
		{
			SprParser.Init(new Dictionary<int, string> { { 0, "elrevex_id" }, { 1, "surname" }, { 2, "patronymic" }, { 3, "phone" }, { 4, "email" }, { 5, "teleph_work" } },
				new Dictionary<int, string> { { 0, "elrevex_id" } });
			SprParser.InitTimeZoneExParams(new Dictionary<int, string> { { 0, "elrevex_id" } });
			SprParser.InitAccessLevelExParams(new Dictionary<int, string> { { 0, "elrevex_id" }, { 1, "name" } });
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
			initAccessDatabase();

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new DebugForm.DebugForm(new Root(args[0], createChild), 2051, Resources.notifyIcon, Resources.LoggerCaption));
		}
	}
}
