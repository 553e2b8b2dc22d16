/*
 * Turns action messages for an integration, area, zone or output node into panel protocol
 * commands, sends them through the Root ancestor, and reports each outcome back as CMD_DONE or
 * CMD_FAIL. Each command's target comes from the node's "number" parameter, plus "location" for
 * outputs. UpdateStates keeps the last reported state set and announces it only when it changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using DRAREREX.QuadeDor.Protocol.Consts;
using DRAREREX.QuadeDor.Protocol.Messages;
using DRAREREX.QuadeDor.Protocol.Messages.Commands;
using DRAREREX.QuadeDor.Utils;
using JaldeRen;

namespace DRAREREX.QuadeDor.Intellect.Objects
{
	/// <summary>
	/// Integration and panel specific part
	/// </summary>
	internal class IntegrationTreeBase : TreeBase
	{
		internal log4net.ILog Log => Program.GetLogger();
		internal IntegrationTreeBase(Msg msg) : base(msg) { }
		public HashSet<string> State { get; private set; }
		/// <summary>
		/// Parsed again on each read, and used as the 1-based output bit position for TURN_ON and
		/// TURN_OFF.
		/// </summary>
		internal int Number => DrarerexParams.GetParamAsInt32("number");

		protected override void onInit(Msg message)
		{
			base.onInit(message);
			Log.Debug(message);
		}

		protected override void onMessage(Msg message)
		{
			Log.Debug(message);
			switch (message.Action)
			{
				// ARM and ARM0 send the same full-arm command and differ only in the name reported
				// back.
				case "ARM":
					GetParent<Root>().SendCommand(new ArmAreas(ArmingType.FullArm, new byte[] { DrarerexParams.GetParamAsByte("number") }),
						(c, r) => { SendCommandExecuted("ARM", r.IsNak()); });
					break;
				case "DISARM":
					GetParent<Root>().SendCommand(new DisarmAreas(new byte[] { DrarerexParams.GetParamAsByte("number") }),
						(c, r) => { SendCommandExecuted("DISARM", r.IsNak()); });
					break;
				case "RESET":
					GetParent<Root>().SendCommand(new ResetAreas(new byte[] { DrarerexParams.GetParamAsByte("number") }),
						(c, r) => { SendCommandExecuted("RESET", r.IsNak()); });
					break;
				case "ARM0":
					GetParent<Root>().SendCommand(new ArmAreas(ArmingType.FullArm, new byte[] { DrarerexParams.GetParamAsByte("number") }),
						(c, r) => { SendCommandExecuted("ARM0", r.IsNak()); });
					break;
				case "ARM1":
					GetParent<Root>().SendCommand(new ArmAreas(ArmingType.PartArm1, new byte[] { DrarerexParams.GetParamAsByte("number") }),
						(c, r) => { SendCommandExecuted("ARM1", r.IsNak()); });
					break;
				case "ARM2":
					GetParent<Root>().SendCommand(new ArmAreas(ArmingType.PartArm2, new byte[] { DrarerexParams.GetParamAsByte("number") }),
						(c, r) => { SendCommandExecuted("ARM2", r.IsNak()); });
					break;
				case "ARM3":
					GetParent<Root>().SendCommand(new ArmAreas(ArmingType.PartArm3, new byte[] { DrarerexParams.GetParamAsByte("number") }),
						(c, r) => { SendCommandExecuted("ARM3", r.IsNak()); });
					break;
				case "OMIT":
					GetParent<Root>().SendCommand(new OmitZone(DrarerexParams.GetParamAsByte("number")),
						(c, r) => { SendCommandExecuted("OMIT", r.IsNak()); });
					break;
				case "UNOMIT":
					GetParent<Root>().SendCommand(new UnOmitZone(DrarerexParams.GetParamAsByte("number")),
						(c, r) => { SendCommandExecuted("UNOMIT", r.IsNak()); });
					break;
				case "TURN_OFF":
				case "TURN_ON":
					// The mask selects one output bit, and both actions send the same mask. For
					// example, Number 3 gives 1<<2 = 0x04, so TURN_ON sends the value 0x04 and
					// TURN_OFF sends 0.
					GetParent<Root>().SendCommand(new SetOutputState((DRAREREX.QuadeDor.Protocol.Consts.Location)DrarerexParams.GetParamAsByte("location"),
						message.Action == "TURN_ON"? (byte)(1<<(Number-1)):(byte)(0), (byte)(1<<(Number-1))),
					(c, r) => { SendCommandExecuted(message.Action, r.IsNak()); });
					break;

			}
		}

		internal void SendCommandExecuted(string commandName, bool failed = false, string param0 = "")
		{
			// The callbacks pass r.IsNak() as failed, so a NAK reply becomes CMD_FAIL and any
			// other reply becomes CMD_DONE.
			SendMessage(failed ? "CMD_FAIL" : "CMD_DONE", new Dictionary<string, object> {
					{"cmd_name", commandName},
					{"param0", param0},
				});
		}

		
		internal void UpdateStates(string state)
		{
			UpdateStates(new HashSet<string> { state });
		}

		internal void UpdateStates(HashSet<string> states)
		{
			// On the first call State is null, so the set is always announced. After that,
			// order-insensitive set equality suppresses repeats.
			if (State == null || !states.SetEquals(State))
			{
				if ((CoreType == "TEXECOM_AREA") || (CoreType == "TEXECOM_ZONE"))
				{
					(State != null ? states.Except(State) : states).ToList().ForEach(s =>
					{
						SendMessage(s, "");
					});
				}
				// The caller's set is stored as the new baseline for the next comparison.
				State = states;
				SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, states.ToArray()));
			}
		}
	}
}
