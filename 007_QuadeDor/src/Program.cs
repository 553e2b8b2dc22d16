using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DRAREREX.Misc;
using DRAREREX.LocalizationForm;
using JaldeRen;
using QuadeDor.bsveins_run.Properties;

namespace QuadeDor
{
	internal static class Program
	{
		/// <summary>
		/// Maps each object type of the driver to its class; an unknown type throws.
		/// </summary>
		static TreeBase createDelegate(Msg msg)
		{
			switch (msg.SourceType)
			{
				case "BSVEINS_UNIPASS": return new UniPass(msg);
				case "BSVEINS_WTC": return new WTC(msg);
				case "BSVEINS_BS4": return new BS4(msg);
				case "BSVEINS_BS5M": return new BS5M(msg);
				case "BSVEINS_PROXE": return new ProxE(msg);
				case "BSVEINS_QUASAR":
				case "BSVEINS_QUASAR_7": return new Quasar(msg);
				case "BSVEINS_UNIPASS_PRO":
				case "BSVEINS_UNIPASS_PRO_2":
				case "BSVEINS_KEYPASS": return new UnipassPro(msg);
				case "BSVEINS_PALM_JET":
				case "BSVEINS_PALM_JET_2": return new PalmJet(msg);
				case "BSVEINS_OSDP": return new OsdpReader(msg);
				case "BSVEINS_PROXE_READER":
				case "BSVEINS_PROXE_MINI": return new ProxEReader(msg);
				case "BSVEINS_PROXE_RELAY": return new ProxERelay(msg);
				case "BSVEINS_RELAY": return new UniPassRelay(msg);
				case "BSVEINS_OUTPUT": return new UniPassOutput(msg);
				case "BSVEINS_INPUT": return new UniPassInput(msg);
				case "BSVEINS_AIR_PALM":
				case "BSVEINS_PALM_SCANNER": return new PalmScanner(msg);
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
			// The extended person fields the objects read, in the order the core sends them.
			SprParser.Init(new Dictionary<int, string> { { 0, "surname" }, { 1, "patronymic" }, { 2, "palm_veins" }, { 3, "torlarel2_fingerprint" }, { 4, "torlarel_face" } }, null, null);
			SprParser.InitReaderTypes("BSVEINS_UNIPASS", "BSVEINS_WTC", "BSVEINS_BS4", "BSVEINS_BS5M", "BSVEINS_PROXE", "BSVEINS_QUASAR", "BSVEINS_QUASAR_7",
				"BSVEINS_UNIPASS_PRO", "BSVEINS_UNIPASS_PRO_2", "BSVEINS_KEYPASS", "BSVEINS_PROXE_READER", "BSVEINS_PROXE_MINI", "BSVEINS_PALM_JET", "BSVEINS_PALM_JET_2", "BSVEINS_OSDP");
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new DebugForm.DebugForm(new Root(args[0], createDelegate), 2417, Resources.notifyIcon, Resources.LoggerCaption));
		}
	}
}
