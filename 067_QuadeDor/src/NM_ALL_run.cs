/*
 * Defines the tree nodes below the server. BellarelTreeBase gives each node a DeviceState and
 * turns every state change into a set-state message. BellarelCnt tracks link and side faults for a
 * controller and names its diagnostic alarms through an IDiagnosticAlarms chosen from the device
 * type the server reports. BellarelInput turns sensor flags into Alarm, Supervision, Tamper or
 * Secure. Until the device type arrives, a controller drops diagnostic alarms and asks the server
 * again.
 */
using System;
using System.Collections.Generic;
using DRAREREX.Misc;
using SharpHandlers;
using JaldeRen;
using System.Linq.Expressions;
using System.Resources;
using AddModuleDelegate = System.Windows.Forms.MethodInvoker;

namespace QuadeDor
{
	class BellarelInput : BellarelTreeBase
	{
		public BellarelInput(Msg prms, string status = "") : base(prms, status)
		{
		}

		/// <summary>
		/// Alarm outranks tamper, which outranks secure. The event message is sent on every call,
		/// though DeviceState reports only real changes.
		/// </summary>
		internal void SetAlarm(bool alarm, bool tamper, bool isSupervision)
		{
			if (alarm)
			{
				DeviceState.SetMainState("Alarm");
				SendMessage("ALARM", "");
			}
			else if (tamper)
			{
				// With isSupervision set, the tamper flag is reported as Supervision instead.
				if (isSupervision)
				{
					DeviceState.SetMainState("Supervision");
					SendMessage("SUPERVISION", "");
				}
				else
				{
					DeviceState.SetMainState("Tamper");
					SendMessage("TAMPER", "");
				}
			}
			else
			{
				DeviceState.SetMainState("Secure");
				SendMessage("SECURE", "");
			}
		}
	}

	class BellarelCnt : BellarelTreeBase
	{
		/// <summary>
		/// Null until SetDeviceType runs for a listed type; while it is null, diagnostic alarms are
		/// dropped and the type is requested again.
		/// </summary>
		internal IDiagnosticAlarms diagnosticAlarms;
		private bool _isSupervision;
		private bool _connect;
		private bool _sideAFault;
		private bool _sideBFault;

		public BellarelCnt(Msg prms, string status = "") : base(prms, status)
		{
			// Starts as connected, so the first status that reports no link sends DISCONNECT; the
			// fault flags start clear.
			_connect = true;
		}

		protected override void onInit(Msg message)
		{
			base.onInit(message);
			// Asks the server for this controller's type right away so the alarm mapping gets set;
			// the reply arrives through parseResponse.
			GetParent<BellarelServer>().GetTypeNode(Address);
		}

		internal void SetCommStat(bool connect, bool sideAFault, bool sideBFault)
		{
			// Each flag sends a message only when it changes.
			if (_connect != connect)
			{
				_connect = connect;
				SendMessage(_connect ? "CONNECT" : "DISCONNECT", "");
			}

			if (_sideAFault != sideAFault)
			{
				_sideAFault = sideAFault;
				SendMessage(_sideAFault ? "SIDEAFAULT" : "SIDEAFAULTINACTIV", "");
			}

			if (_sideBFault != sideBFault)
			{
				_sideBFault = sideBFault;
				SendMessage(_sideBFault ? "SIDEBFAULT" : "SIDEBFAULTINACTIV", "");
			}
		}

		internal void SetAlarm(int point, bool active)
		{
			if (diagnosticAlarms == null)
			{
				GetParent<BellarelServer>().GetTypeNode(Address);
				return;
			}

			// A null name means the point is not in the mapping, and nothing is sent.
			var alarm = diagnosticAlarms.GetAlarm(point);
			if (alarm == null) return;

			// Example: FlexPSAlarms with point 1 inactive sends enclosuretamperinactive.
			if (!active) alarm += "inactive";
			SendMessage(alarm, "");
		}

		internal void SetAlarmOutput(int point, bool active)
		{
			if (diagnosticAlarms == null)
			{
				GetParent<BellarelServer>().GetTypeNode(Address);
				return;
			}

			var alarm = diagnosticAlarms.GetAlarm(point);
			if (alarm == null) return;

			if (!active) alarm += "inactive";
			SendMessage(alarm, "");
		}

		internal void SetAlarmInput(int id, int numbet, int point)
		{
			// Bit 0 of point is passed on as the alarm flag and bit 1 as the tamper flag.
			var tamperAlarm = Convert.ToBoolean(point & 1);
			var supervision = Convert.ToBoolean(point & 2);

			// The range is inclusive: id 3 with numbet 2 updates inputs 3, 4 and 5. Addresses
			// without a matching input are skipped.
			for (int i = id; i <= numbet + id; i++)
			{
				var bellarelInput = FindFirstChild<BellarelInput>(x => x.Address == i);
				bellarelInput?.SetAlarm(tamperAlarm, supervision, _isSupervision);
			}
		}
		internal void SetDeviceType(DeviceType deviceType)
		{
			// Only OTRX and XFLD set _isSupervision; other types leave it as it was. Types not
			// listed leave diagnosticAlarms unchanged.
			switch (deviceType)
			{
				case DeviceType.NM_AG_OTRX:
					diagnosticAlarms = new OmniTraxAlarms();
					_isSupervision = true;
					return;

				case DeviceType.NM_AG_XFLD:
					diagnosticAlarms = new XFieldAlarms();
					_isSupervision = true;
					return;

				case DeviceType.NM_AG_IO16:
					diagnosticAlarms = new Silver16i16oAlarms();
					return;

				case DeviceType.NM_AG_4100:
					diagnosticAlarms = new MPS4100Alarms();
					break;

				case DeviceType.NM_AG_FLXPS:
					diagnosticAlarms = new FlexPSAlarms();
					return;

				case DeviceType.NM_AG_UWAVE:
					diagnosticAlarms = new ultraWaveAlarms();
					return;

				case DeviceType.NM_AG_ULIO:
					diagnosticAlarms = new UltraLinkAlarms();
					return;

				case DeviceType.NM_C3_FOST:
					diagnosticAlarms = new FOSTAlarms();
					return;

				case DeviceType.NM_C3_GPRU:
					diagnosticAlarms = new GPRUAlarms();
					return;

				case DeviceType.NM_C3_SPRU:
					diagnosticAlarms = new SPRUAlarms();
					return;

				case DeviceType.NM_C3_VPRU:
					diagnosticAlarms = new VPRUAlarms();
					return;

				case DeviceType.NM_C3_YAEL:
					diagnosticAlarms = new YAELAlarms();
					return;

				case DeviceType.NM_XF_410:
					diagnosticAlarms = new PLC410Alarms();
					return;

				case DeviceType.NM_XF_420:
					diagnosticAlarms = new PCL420Alarms();
					return;

				case DeviceType.NM_XF_430:
					diagnosticAlarms = new PCL430Alarms();
					return;

				case DeviceType.NM_XF_4100:
					diagnosticAlarms = new MPS4100Alarms();
					return;

				case DeviceType.NM_XF_IFLX:
					diagnosticAlarms = new IntelliFLEXAlarms();
					return;

				case DeviceType.NM_XF_IFLD:
					diagnosticAlarms = new IntelliFIELDAlarms();
					return;

				case DeviceType.NM_SN_TU:
					diagnosticAlarms = new TransponderUnitAlarms();
					return;

				case DeviceType.NM_SN_LTU:
					diagnosticAlarms = new LargeTransponderUnitAlarms();
					return;

				case DeviceType.NM_SN_SM:
					diagnosticAlarms = new PerimitraxSensorModuleAlarms();
					return;

				case DeviceType.NM_SN_IF:
					diagnosticAlarms = new IntelliFLEXSennetAlarms();
					return;

				case DeviceType.NM_SN_NC:
					diagnosticAlarms = new NetworkControllerAlarms();
					return;

				case DeviceType.NM_SX_CM:
					diagnosticAlarms = new ControlModuleAlarms();
					return;

				case DeviceType.NM_SX_LTM:
					diagnosticAlarms = new TransceiverModuleAlarms();
					return;

				case DeviceType.NM_VO_IPCC:
					diagnosticAlarms = new VOEAlarms();
					return;

				case DeviceType.NM_MX_5000:
					diagnosticAlarms = new MX5000Alarms();
					return;

				case DeviceType.NM_MX_ZN:
					diagnosticAlarms = new ZoneAlarms();
					break;
			}
		}
	}

	abstract class BellarelTreeBase : TreeBase
	{
		internal int Address
		{
			// Read from the address parameter on each access.
			get { return DrarerexParams.GetParamAsInt32("address"); }
		}

		protected internal DeviceState DeviceState { get; protected set; }

		internal BellarelTreeBase(Msg prms, string status = "") : base(prms)
		{
			DeviceState = new DeviceState();
			// Subscribed before the initial status is set, so a non-empty status already sends a
			// set-state message while the node is being constructed.
			DeviceState.OnChangeStates += OnSetState;
			// An empty status leaves the primary state null, so GetStates lists only secondary
			// states.
			if (status != string.Empty) DeviceState.SetMainState(status);
		}

		internal BellarelTreeBase(string id, CreateChildDelegate creator) : base(id, creator)
		{
			DeviceState = new DeviceState();
			DeviceState.OnChangeStates += OnSetState;
		}

		internal void SetState(string state)
		{
			// Replaces all secondary states with this single one; the primary state is untouched.
			var s = new HashSet<string>();
			s.Add(state);
			DeviceState.ChangeStates(s);
		}

		protected override void onInit(Msg message)
		{
			base.onInit(message);
		}

		protected virtual void OnSetState(object sender, StateArgs e)
		{
			// Sends the full list from GetStates, primary state first, not just the change.
			SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, DeviceState.GetStates()));
		}
	}

	class BellarelOutput : BellarelTreeBase
	{
		public BellarelOutput(Msg prms, string status = "") : base(prms, status)
		{
		}
	}

	class LoopBackMsg
	{
		public LoopBackMsg()
		{
		}
	}
}
