/*
 * Represents a reaction node that either reacts on an object or runs a shell command, chosen by
 * the "react_mode" parameter, which is re-read on init and on each parameter change. It can launch
 * the configured command for a person and send an ACTION_EXECUTED message carrying a filtered copy
 * of an event's parameters.
 */
using System;
using System.Diagnostics;
using System.Linq;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
	internal class React : ManagerTreeBase
	{
		internal enum Modes
		{
			ObjectReaction = 0,
			ShellCommand = 1,
		}

		internal React.Modes Mode { get; private set; }

		internal React(Msg message) : base(message)
		{
		}

		protected override void onInit(Msg message)
		{
			base.onInit(message);
			this.update();
		}

		protected override void onSetParams(Msg oldParams)
		{
			this.update();
		}

		private void update()
		{
			int mode = base.DrarerexParams.GetParamAsInt32("react_mode");
			// Unknown numbers fall back to ObjectReaction, so a "react_mode" of 5 gives
			// ObjectReaction while 1 gives ShellCommand.
			this.Mode = (Enum.IsDefined(typeof(React.Modes), (object)mode) ? (React.Modes)mode : React.Modes.ObjectReaction);
		}

		internal void ProcessShellCmd(Guid personGuid)
		{
			string cmdLine = base.DrarerexParams.GetParam("shell_cmd");
			if (personGuid != Guid.Empty)
			{
				// The "B" format wraps the GUID in braces; with an empty GUID the placeholder text
				// stays in the command.
				cmdLine = cmdLine.Replace("{person_guid}", personGuid.ToString("B"));
			}
			if (string.IsNullOrWhiteSpace(cmdLine))
			{
				return;
			}
			try
			{
				Process.Start(new ProcessStartInfo(cmdLine)
				{
					Verb = base.DrarerexParams.GetParam("shell_verb")
				});
			}
			catch (Exception ex)
			{
				Trace.WriteLine(string.Format("event_manager: unable to process shell command: {0}", (object)ex));
			}
		}

		internal void ProcessActionExecuted(Msg eventMessage, string operatorId, string operatorComment)
		{
			Msg msg = new Msg(this.CoreType, this.CoreId, "ACTION_EXECUTED");
			msg.SetParam("rule_service_computer_name", Environment.MachineName);
			msg.SetParam("rule_service_operator_id", operatorId);
			// Parameters whose names are restricted, or whose values contain restricted
			// characters, are left out of the copy.
			foreach (string paramName in eventMessage.GetParamNames().Where<string>((Func<string, bool>)(name => !Utils.IsParamNameRestricted(name))))
			{
				string param = eventMessage.GetParam(paramName);
				if (!param.HasRestrictedCharacrters())
					msg.SetParam(paramName, param);
			}
			if (operatorComment != null)
				msg.SetParam("operator_comment", operatorComment);
			SendMessage(msg);
		}
	}
}
