/*
 * Starts the process and defines the tree root. Main requires the root id as its first argument
 * and runs a DebugForm around a DTMRoot. On init, the root registers the core sender and asks the
 * core for CHECK_INIT. When CHECK_PASSED arrives, it raises a static event that starts each
 * device's connector, and Release stops those connectors.
 */
using DebugForm;
using DRAREREX.LocalizationForm;
using SharpHandlers;
using System;
using System.Resources;
using System.Windows.Forms;

namespace QuadeDor
{
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			if (args.GetLength(0) < 1)
			{
				MessageBox.Show(ResSingleton.GetString(() => QuadeDor.detectomat_run.Properties.Resources.NoParametersError), ResSingleton.GetString(() => QuadeDor.detectomat_run.Properties.Resources.ErrorCaption), MessageBoxButtons.OK);
				return;
			}
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new DebugForm.DebugForm(
				new DTMRoot(args[0]),
				2271,
				QuadeDor.detectomat_run.Properties.Resources.notifyIcon,
				QuadeDor.detectomat_run.Properties.Resources.LoggerCaption));
		}
	}

	internal class DTMRoot : TreeBase
	{
		/// <summary>
		/// Static, so every DTMDevice can subscribe without holding a reference to the root.
		/// </summary>
		static internal bool IsInitsReceived { get; private set; }
		static internal event EventHandler OnInitsReceived;

		public DTMRoot(string id) : base(id)
        {
            IsInitsReceived = false;
        }

		protected override int getAddressStage()
		{
			return 1;
		}

		protected override void onInit(DRAREREX.Misc.Msg message)
		{
			CoreSenderSingleton.Init(MessageSender);
			// A CHECK_PASSED message handled in onMessage completes the start-up.
			CoreSenderSingleton.SendToCore(new DRAREREX.Misc.Msg(message.SourceType, message.SourceId, "CHECK_INIT"));
		}

		protected override void onMessage(DRAREREX.Misc.Msg message)
		{
			if (message.Action == "CHECK_PASSED")
            {
                IsInitsReceived = true;
                if (OnInitsReceived != null)
					OnInitsReceived(this, new EventArgs());
			}
		}
		
		protected override bool isMyChildType(string type, out string parentType)
		{
			// Every device-related type is placed under the device type at root level.
			parentType = string.Empty;
			switch (type)
			{
				case "DETECTOMAT_DEVICE":
					parentType = "DETECTOMAT_DEVICE";
					break;
				case "DETECTOMAT_INPUT":
					parentType = "DETECTOMAT_DEVICE";
					break;
				case "DETECTOMAT_OUTPUT":
					parentType = "DETECTOMAT_DEVICE";
					break;
				case "DETECTOMAT_ZONE":
					parentType = "DETECTOMAT_DEVICE";
					break;
				case "DETECTOMAT_LOOP":
					parentType = "DETECTOMAT_DEVICE";
					break;
				case "DETECTOMAT_DETECTOR":
					parentType = "DETECTOMAT_DEVICE";
					break;
				default:
					return false;
			}
			return true;
		}

		public override void Release()
		{
			// Only direct children that are devices are stopped; the third item of each child
			// entry is the node.
			foreach (var child in _childs)
			{
				if (child.Item3 is DTMDevice)
					(child.Item3 as DTMDevice).DeviceConnector.Stop();
			}
		}
	}

}
