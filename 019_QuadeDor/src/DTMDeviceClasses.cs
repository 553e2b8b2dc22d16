/*
 * Models a device and its loops, zones, detectors, inputs and outputs as tree nodes fed by one
 * Connector. DTMDevice creates the Connector and starts it with ip, port and a base64-decoded uid,
 * once the root reports inits received or when parameters are set; it also routes tree actions
 * such as VIRTUAL_RESET and the DO_* actions to the Connector. Each DeviceChild subscribes in its
 * constructor to the same Connector and handles packets only while its number is valid; detectors
 * reach the device through their zone. A reset, real or virtual, clears power and battery states
 * on the device and then, through OnVirtualReset, failure and alarm states on each child.
 */
using DRAREREX.Misc;
using System;
using System.Collections.Generic;
using System.Resources;
using System.Text;

namespace QuadeDor
{
	internal class DTMDevice : TreeBase
	{
		internal Connector DeviceConnector { get; private set; }

		internal DTMDevice(Msg msg, TreeBase parent)
			: base(msg, parent)
		{
			_params = msg;
			DeviceConnector = new Connector();

			// Subscribes to the static root event, so the connector starts when CHECK_PASSED
			// arrives.
			DTMRoot.OnInitsReceived += onInitsReceived;
		}

		internal event EventHandler OnVirtualReset;
		private void doReset(bool isVirtual)
		{
			// The non-short-circuit | makes both removals run even if the first one succeeds.
			if (checkRemoveState("BATTERY") | checkRemoveState("POWER"))
			{
				// Only a virtual reset posts the system message; a panel reset with status 0x90
				// has already sent RESET.
				if (isVirtual) SendSysMessage(ResSingleton.GetString(() => detectomat_run.Properties.Resources.VirtualReset));
				sendStates();
			}
			// Raised on every reset, even when the device had no state to clear, so children clear
			// theirs.
			if (OnVirtualReset != null)
				OnVirtualReset(this, new EventArgs());
		}

		protected override void onMessage(Msg message)
		{
			if (message.Action == "VIRTUAL_RESET")
			{
				doReset(true);
				return;
			}
			if (message.Action == "DO_LOOP_FAILURE")
			{
				DeviceConnector.DoLoopFailure();
				return;
			}
			if (message.Action == "DO_LOOP_RESTORE")
			{
				DeviceConnector.DoLoopRestore();
				return;
			}
			if (message.Action == "DO_ALARM")
			{
				DeviceConnector.DoAlarm();
				return;
			}
			if (message.Action == "DO_RESET")
			{
				DeviceConnector.DoReset();
				return;
			}
			if (message.Action == "DO_FAILURE")
			{
				DeviceConnector.DoFailure();
				return;
			}
			if (message.Action == "DO_RESTORE")
			{
				DeviceConnector.DoRestore();
				return;
			}

		}

		private void onInitsReceived(object sender, EventArgs e)
		{
			// The uid parameter is base64 text; its ASCII decoding is the prefix Connector puts
			// before every command.
			string uid = StringEncoder.DecodeBase64(_params.GetParam("uid"), System.Text.Encoding.ASCII);
			DeviceConnector.Start(_params.GetParam("ip"), _params.GetParamAsInt32("port"), uid);
		}

		protected override void onSetParams(Msg message)
		{
			string uid = StringEncoder.DecodeBase64(message.GetParam("uid"), System.Text.Encoding.ASCII);
			DeviceConnector.Start(message.GetParam("ip"), message.GetParamAsInt32("port"), uid);
		}

		/// <summary>
		/// Detectors are given a zone parent type because they hang under zones; the other types
		/// name themselves.
		/// </summary>
		protected override bool isMyChildType(string type, out string parentType)
		{
			parentType = string.Empty;
			switch (type)
			{
				case "DETECTOMAT_DEVICE":
					parentType = "DETECTOMAT_DEVICE";
					break;
				case "DETECTOMAT_INPUT":
					parentType = "DETECTOMAT_INPUT";
					break;
				case "DETECTOMAT_OUTPUT":
					parentType = "DETECTOMAT_OUTPUT";
					break;
				case "DETECTOMAT_LOOP":
					parentType = "DETECTOMAT_LOOP";
					break;
				case "DETECTOMAT_ZONE":
					parentType = "DETECTOMAT_ZONE";
					break;
				case "DETECTOMAT_DETECTOR":
					parentType = "DETECTOMAT_ZONE";
					break;
				default:
					return false;
			}
			return true;
		}

		protected override void onInit(Msg message)
		{
            // Handlers are attached here and detached in onDelete, which also stops the connector
            // thread.
            DeviceConnector.OnCommandOk += onCommandOk;
            DeviceConnector.OnConnected += onConnected;
			DeviceConnector.OnDisconnected += onDisconnected;
            DeviceConnector.OnEvent += onEvent;
			DeviceConnector.OnStatus += onStatus;
        }

        protected override void onDelete()
        {
            DeviceConnector.OnCommandOk -= onCommandOk;
            DeviceConnector.OnConnected -= onConnected;
            DeviceConnector.OnDisconnected -= onDisconnected;
            DeviceConnector.OnEvent -= onEvent;
            DeviceConnector.OnStatus -= onStatus;
            DeviceConnector.Stop();
        }

		private void onStatus(object sender, DeviceEventArgs e)
		{
			// POWER_EX marks missing main power; messages go out only when the power flag in the
			// status packet disagrees with that state.
			if (e.Packet.IsMainPower && _currentStates.Contains("POWER_EX"))
			{
				_currentStates.Remove("POWER_EX");
				sendMessage("POWER_PRESENT", "");
				sendStates();
				return;
			}

			if (!e.Packet.IsMainPower && !_currentStates.Contains("POWER_EX"))
			{
				_currentStates.Add("POWER_EX");
				sendMessage("POWER_MISSING", "");
				sendStates();
				return;
			}
		}

		private void onEvent(object sender, DeviceEventArgs e)
		{
			// Status 0x02 is handled as failure and 0x04 as restore; Param1 0xA4 selects POWER and
			// 0xA5 selects BATTERY, and other Param1 values are left to child nodes.
			switch (e.Packet.Status)
			{
				case 0x02:
				case 0x04:
					if (e.Packet.Param1 == 0xA4)
					{
						processState("POWER", e.Packet.Status == 0x02, e.Packet.Status == 0x02 ? "POWER_FAILURE" : "POWER_RESTORE");
						return;
					}
					if (e.Packet.Param1 == 0xA5)
					{
						processState("BATTERY", e.Packet.Status == 0x02, e.Packet.Status == 0x02 ? "BATTERY_FAILURE" : "BATTERY_RESTORE");
						return;
					}
					return;
				case 0x90:
					// RESET is sent first, then doReset(false) clears states without the
					// virtual-reset system message.
					sendMessage("RESET", "");
					doReset(false);
					return;
			}
			return;
		}

		private void onDisconnected(object sender, EventArgs e)
		{
			doLinkRoutine(false);
			sendMessage("LINK_LOST", "");
		}

		private void onConnected(object sender, EventArgs e)
		{
			sendMessage("LINK_OK", "");
			doLinkRoutine(true);
		}

		private void onCommandOk(object sender, EventArgs e)
		{
			SendSysMessage(ResSingleton.GetString(() => detectomat_run.Properties.Resources.CommandSuccess));
		}

		protected override int getAddressStage()
		{
			return 2;
		}
	}

    /// <summary>
    /// Base for nodes under a device; the private handlers filter connector events by IsNumberValid
    /// and forward packets to the virtual hooks that subclasses override.
    /// </summary>
    internal abstract class DeviceChild : TreeBase
    {
        private void onStatusBase(object sender, DeviceEventArgs e)
        {
            if (IsNumberValid)
                onStatus(e.Packet);
        }

        private void onEventBase(object sender, DeviceEventArgs e)
        {
            if (IsNumberValid)
                onEvent(e.Packet);
        }

        private void onConnectedBase(object sender, EventArgs e)
        {
            if (IsNumberValid)
                doLinkRoutine(true);
        }

        private void onDisconnectedBase(object sender, EventArgs e)
        {
            if (IsNumberValid)
                doLinkRoutine(false);
        }

        private void onCommandOkBase(object sender, EventArgs e)
        {
            if (IsNumberValid)
                onCommandOk();
        }

        protected virtual void onStatus(DTMPacket packet) { }
        protected virtual void onEvent(DTMPacket packet) { }
        protected virtual void onCommandOk() { }

        internal DeviceChild(Msg prms, TreeBase parent)
            : base(prms, parent)
        {
            // A detector's parent is a zone, so its device is the zone's parent; other children
            // sit directly under the device.
            DTMDevice device = (this is DTMDetector ? (parent as DTMZone).GetDevice() : parent) as DTMDevice;
			device.OnVirtualReset += onVirtualReset;
            Connector conn = device.DeviceConnector;
            conn.OnCommandOk += onCommandOkBase;
            conn.OnConnected += onConnectedBase;
            conn.OnDisconnected += onDisconnectedBase;
            conn.OnEvent += onEventBase;
            conn.OnStatus += onStatusBase;
        }

		private void onVirtualReset(object sender, EventArgs e)
		{
			// The | operator again runs both removals, so a node in failure and alarm drops both
			// states.
			if (checkRemoveState("FAILURE") | checkRemoveState("ALARM"))
			{
				SendSysMessage(ResSingleton.GetString(() => detectomat_run.Properties.Resources.VirtualReset));
				sendStates();
			}
		}

		protected override void onInit(Msg message)
		{
			_currentStates = new List<string>();
			// initial_state lists states joined by '+', e.g. FAILURE+ALARM gives two entries;
			// empty parts are dropped.
			if (message.ContainsParam("initial_state"))
				_currentStates.AddRange(message.GetParam("initial_state").Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries));
		}

		protected override int getAddressStage()
		{
			// Children are one stage below the device's 2; detectors override this with 4.
			return 3;
		}
	}

    internal class DTMDetector : DeviceChild
    {
        internal DTMDetector(Msg prms, TreeBase parent)
            : base(prms, parent) { }

		protected override int getAddressStage()
		{
			return 4;
		}

		protected override void onEvent(DTMPacket packet)
		{
			// Matches only when the parent zone's number equals Param1 and this detector's number
			// equals Param2.
			bool iam = (_parent.IsNumberValid && _parent.Number == packet.Param1 && Number == packet.Param2);
			switch (packet.Status)
			{
				case 0x01:
					if (iam)
					{
						processState("ALARM", true, "ALARM");
						return;
					}
					return;
				case 0x02:
				case 0x04:
					if (iam)
					{
						processState("FAILURE", packet.Status == 0x02, packet.Status == 0x02 ? "FAILURE" : "RESTORE");
						return;
					}
					return;
				case 0x90:
					// A reset with status 0x90 clears ALARM on every detector with no number
					// check; status 0x03 is ignored.
					processState("ALARM", false, "RESET");
					return;
                case 0x03:
					return;
			}
			return;
        }
    }

    internal class DTMLoop : DeviceChild
    {
		internal DTMLoop(Msg msg, TreeBase parent)
			: base(msg, parent)
		{
			_params = msg;
		}

        protected override void onEvent(DTMPacket packet)
        {
			switch (packet.Status)
			{
				case 0x02:
				case 0x04:
					// Loop packets carry 0xAA in Param1 and the loop number in Param2; e.g. Param1
					// 0xAA with Param2 0x02 fails or restores loop 2.
					if (packet.Param1 == 0xAA && Number == packet.Param2)
					{
						processState("FAILURE", packet.Status == 0x02, packet.Status == 0x02 ? "FAILURE" : "RESTORE");
						return;
					}
					return;
			}

		}
    }

	internal class DTMZone : DeviceChild
	{
		internal DTMZone(Msg msg, TreeBase parent)
			: base(msg, parent)
		{
			_params = msg;
		}

		internal TreeBase GetDevice()
		{
			return _parent;
		}

		protected override bool isMyChildType(string type, out string parentType)
		{
			parentType = (type == "DETECTOMAT_DETECTOR") ? "DETECTOMAT_DETECTOR" : null;
			return type == "DETECTOMAT_DETECTOR";
		}

		protected override void onEvent(DTMPacket packet)
		{
			switch (packet.Status)
			{
				case 0x01:
					// Alarm packets carry the zone number in Param1.
					if (Number == packet.Param1)
					{
						processState("ALARM", true, "ALARM");
						return;
					}
					return;
				case 0x02:
				case 0x04:
                    // The 0xA3 bound keeps the device codes 0xA4 and 0xA5 and the loop code 0xAA
                    // from being read as zone numbers.
                    if (packet.Param1 <= 0xA3 && Number == packet.Param1)
					{
						processState("FAILURE", packet.Status == 0x02, packet.Status == 0x02 ? "FAILURE" : "RESTORE");
						return;
					}
					return;
				case 0x90:
					processState("ALARM", false, "RESET");
					return;
                case 0x03:
					return;
			}
			return;
		}
	}

	internal class DTMInput : DeviceChild
	{
		internal DTMInput(Msg msg, TreeBase parent)
			: base(msg, parent)
		{
			_params = msg;
		}

        protected override void onStatus(DTMPacket packet)
        {
            // Input N reads bit N-1 of InputsStates, e.g. input 3 tests mask 0x04, which comes
            // from the third character of the inputs field.
            bool on = ((packet.InputsStates & (byte)(1 << (Number - 1))) != 0);
            // After the first status the state list holds exactly ON or OFF; messages and
            // sendStates fire only on a change.
            if (on && !_currentStates.Contains("ON"))
            {
                _currentStates.Clear();
                _currentStates.Add("ON");
                sendMessage("ON", "");
            }
            else if (!on && !_currentStates.Contains("OFF"))
            {
                _currentStates.Clear();
                _currentStates.Add("OFF");
                sendMessage("OFF", "");
            }
            else
                return;

            sendStates();
        }
	}

	internal class DTMOutput : DeviceChild
	{
		internal DTMOutput(Msg msg, TreeBase parent)
			: base(msg, parent)
		{
			_params = msg;
		}

		protected override void onMessage(Msg message)
		{
			// Only outputs 1 to 4 are handled, matching the four output bits parsed from the
			// packet.
			if (Number <= 0 || Number >= 5)
				return;

			switch (message.Action)
			{
				// Queues HS plus the number, e.g. HS2-- for output 2; Connector sends it with the
				// id prefix on its next round.
				case "SWITCH_ON":
					(_parent as DTMDevice).DeviceConnector.AddCommand(string.Format("HS{0}--", Number));
					return;
				case "SWITCH_OFF":
					(_parent as DTMDevice).DeviceConnector.AddCommand(string.Format("HD{0}--", Number));
					return;
			}
		}

		protected override void onStatus(DTMPacket packet)
		{
			// Same bit rule as inputs: output N reads bit N-1 of OutputsStates.
			bool on = ((packet.OutputsStates & (byte)(1 << (Number - 1))) != 0);
			if (on && !_currentStates.Contains("ON"))
			{
				_currentStates.Clear();
				_currentStates.Add("ON");
				sendMessage("ON", "");
			}
			else if (!on && !_currentStates.Contains("OFF"))
			{
				_currentStates.Clear();
				_currentStates.Add("OFF");
				sendMessage("OFF", "");
			}
			else
				return;

			sendStates();
		}
	}
	
}
