/*
 * Entry point that builds the device tree and hosts it in a debug window. createDelegate is the
 * factory the tree uses to turn each child's SourceType into a node class. Its keys must match the
 * type names given by MidedexUtils, and any other type throws and halts construction.
 */
using System;
using System.Windows.Forms;

using DebugForm;
using DRAREREX.Misc;
using SharpHandlers;
using JaldeRen;
using QuadeDor.midedex_run.Properties;
using DRAREREX.LocalizationForm;

namespace QuadeDor
{
	internal static class Program
	{
		static TreeBase createDelegate(Msg msg)
		{
			switch (msg.SourceType)
			{
				case "MIDEDEX_FP": return new MidedexPanel(msg);
				case "MIDEDEX_LOOP": return new MidedexLoop(msg);
				case "MIDEDEX_ZONE": return new MidedexZone(msg);
				case "MIDEDEX_FD71": return new MidedexFD71(msg);
				case "MIDEDEX_FD7203": return new MidedexFD7203(msg);
				case "MIDEDEX_FD7203_IN": return new MidedexFD7203In(msg);
				case "MIDEDEX_FD7203_OUT": return new MidedexFD7203Out(msg);
				case "MIDEDEX_FD7203OC": return new MidedexFD7203OC(msg);
				case "MIDEDEX_FD7203OC_OUT": return new MidedexFD7203OCOut(msg);
				case "MIDEDEX_FD7203R": return new MidedexFD7203R(msg);
				case "MIDEDEX_FD7203R_OUT": return new MidedexFD7203ROut(msg);
				case "MIDEDEX_FD7204": return new MidedexFD7204(msg);
				case "MIDEDEX_FD7204_OUT": return new MidedexFD7204Out(msg);
				case "MIDEDEX_FD7203O": return new MidedexFD7203O(msg);
				case "MIDEDEX_FD7203O_IN": return new MidedexFD7203OIn(msg);
				case "MIDEDEX_FD7203O_IN_EX": return new MidedexFD7203OInEx(msg);
				case "MIDEDEX_FD7203O_OUT": return new MidedexFD7203OOut(msg);
				case "MIDEDEX_FD7203O_OUT_EX": return new MidedexFD7203OOutEx(msg);
				case "MIDEDEX_FD7203IO": return new MidedexFD7203IO(msg);
				case "MIDEDEX_FD7203IO_IN": return new MidedexFD7203IOIn(msg);
				case "MIDEDEX_FD7203IO_OUT": return new MidedexFD7203IOOut(msg);
				default: throw new InvalidOperationException("Bad tree structure");
			}
		}

		[STAThread]
		static void Main(string[] args)
		{			
			// Localization runs before anything reads Resources, so the missing-argument message
			// already appears localized.
			UILocalizer.Get().LocalizeResource(typeof(midedex_run.Properties.Resources));
			// The first argument is required and is passed to MidedexRoot; without it the program
			// shows an error and exits.
			if (args.GetLength(0) < 1)
			{
				MessageBox.Show(Resources.NoParametersError, Resources.ErrorCaption, MessageBoxButtons.OK);
				return;
			}
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new DebugForm.DebugForm(new MidedexRoot(args[0], createDelegate), 2184, Resources.notifyIcon, Resources.LoggerCaption));
		}
	}
}
