/*
 * Starts the process: it localizes the resources, requires the server id as the first argument,
 * and runs a DebugForm hosting a BellarelServer whose createDelegate turns create messages into
 * tree nodes.
 */
using System;
using System.Windows.Forms;
using DebugForm;
using DRAREREX.Misc;
using SharpHandlers;
using JaldeRen;
using DRAREREX.LocalizationForm;
using System.Resources;

namespace QuadeDor
{
	static class Program
	{
		internal static ResourceManager ResourceMng { get; private set; }
		static TreeBase createDelegate(Msg msg)
		{
			// Each node type gets its starting main state: DISARM for controllers and outputs,
			// Secure for inputs. Any other type throws.
			switch (msg.SourceType)
			{
				case "BELLAREL_CNT":
					return new BellarelCnt(msg, "DISARM");
				case "BELLAREL_INPUT":
					return new BellarelInput(msg, "Secure");
				case "BELLAREL_OUTPUT":
					return new BellarelOutput(msg, "DISARM");
				default:
					throw new InvalidOperationException("Bad tree structure");
			}
		}

		[STAThread]
		static internal void Main(string[] args)

		{
			UILocalizer.Get().LocalizeResource(typeof(Bellarel_run.Properties.Resources));
			ResourceMng = new ResourceManager(typeof(Bellarel_run.Properties.Resources));
			// Without an argument, an error box is shown and the process exits before any form
			// runs.
			if (args.GetLength(0) < 1)
			{
				MessageBox.Show(Bellarel_run.Properties.Resources.NoParametersError,
					Bellarel_run.Properties.Resources.ErrorCaption, MessageBoxButtons.OK);
				return;
			}
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new DebugForm.DebugForm(new BellarelServer(args[0], createDelegate), 2418, Bellarel_run.Properties.Resources.notifyIcon_Icon, Bellarel_run.Properties.Resources.LoggerCaption));
		}

	}
}
