/*
 * Gives bus device objects and their sub-objects a shared way to track link and alarm state. The
 * base class reads the address and poll command from its creation message and owns a MultiState
 * that reports changes to the core. Device objects build the next poll packet, fall back to a
 * node-information query with a skip counter while offline, and handle replies. They also queue
 * request packets from core messages for TryGetReact to drain. Sub-objects use their parent's
 * address and clear their states whenever the parent raises DevAddrChanged. SegmentData holds one
 * cable segment's bounds.
 */
using JaldeRen;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace QuadeDor
{
	internal abstract class IntrepidBaseObj : IntrepidTreeBase
	{
		protected readonly ushort PollCommand;
		protected readonly IntrepidStates.MultiState MultiState;
		public abstract void ProcessPacket(IntrepidPacket packet);

		protected internal virtual byte DeviceAddress
		{
			get;
			protected set;
		}

		internal bool IsOnline
		{
			get
			{
				return this.MultiState.IsOnline;
			}
		}

		internal event EventHandler DevAddrChanged;
		protected void onDevAddrChanged()
		{
			if (DevAddrChanged != null)
				DevAddrChanged(this, EventArgs.Empty);
		}

		internal IntrepidBaseObj(DRAREREX.Misc.Msg message) : base(message)
		{
			// The poll command comes from the message's source type, and replies are matched
			// against it later.
			PollCommand = IntrepidObjects.GetPollCmdByType(message.SourceType);
			MultiState = new IntrepidStates.MultiState(this);
			byte address;
			// An unreadable address makes the object report the problem, delete itself and skip
			// initial_state.
			if (byte.TryParse(message.GetParam("_address"), out address))
				DeviceAddress = address;
			else
			{
				SendSysMessage(intrepid3_run.Properties.Resources.IncorrectAddress);
				DeleteObject();
				return;
			}
			// Splits initial_state on '+', so a value such as "UNARMED+X" starts the object with
			// the Unarmed substate set.
			if (message.ContainsParam("initial_state") && message.GetParam("initial_state").Split
				(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries).ToList().Contains("UNARMED"))
				this.MultiState.ChangeSubState(SubStateMasks.Unarmed, true);
		}
	}

	///Signal classes
	internal abstract class IntrepidDeviceObj : IntrepidBaseObj
	{
		protected List<byte> ExtPollData;
		protected int PollFailTimes { get; set; }
		private ConcurrentQueue<IntrepidPacket> _reacts;
		protected abstract void processPoolEvent(IntrepidPacket pollAnswer);

		/// <summary>
		/// While offline, each query is followed by five skipped calls: a counter of 0 sends the
		/// query and sets it to 5, the next five calls return null, and the sixth queries again.
		/// Online objects send the normal poll command instead.
		/// </summary>
		public virtual IntrepidPacket Poll()
		{
			if (!this.MultiState.IsOnline)
			{
				if (PollFailTimes > 0)
				{
					--PollFailTimes;
					return null;
				}
				PollFailTimes = 5;
				return IntrepidPacket.CreateOutPacket(ProtocolConsts.GetSlaveNodeInfCmd, this.DeviceAddress);
			}
			return IntrepidPacket.CreateOutPacket(this.PollCommand, this.DeviceAddress, ref this.ExtPollData);
		}

		protected IntrepidDeviceObj(DRAREREX.Misc.Msg message) : base(message)
		{
			this.ExtPollData = new List<byte>();
			this._reacts = new ConcurrentQueue<IntrepidPacket>();
		}

		protected override void onInit(DRAREREX.Misc.Msg message)
		{
			this.GetParent<Intrepid3>().PollDevicesListChanged();
		}

		internal bool TryGetReact(out IntrepidPacket react)
		{
			return this._reacts.TryDequeue(out react);
		}

		public override void ProcessPacket(IntrepidPacket packet)
		{
			// A null packet means no reply. The link is marked Lost, queued requests are dropped,
			// and DevAddrChanged makes subscribed sub-objects clear their states.
			if (packet == null)
			{
				this.MultiState.ChangeCommState(CommState.Lost);
				this.MultiState.ComparePrevAndProcessToCore(string.Empty);
				this._reacts = new ConcurrentQueue<IntrepidPacket>();
				this.onDevAddrChanged();
			}
			else
			{
				if (packet.PacketCommand == ProtocolConsts.GetSlaveNodeInfCmd)
				{
					///инициализировались
					if (IntrepidUtils.BytePairToShort(packet.PacketUserData[0], packet.PacketUserData[1]) != this.PollCommand)
					{
						this.MultiState.ChangeCommState(CommState.Invalid);
						this.MultiState.ComparePrevAndProcessToCore(string.Empty);
						this.PollFailTimes = 50;
					}
					else
					{
						// Clearing the counter lets Poll send a query at once the next time the
						// object is offline.
						this.PollFailTimes = 0;
						this.MultiState.ChangeCommState(CommState.Norm);
						var msg = new DRAREREX.Misc.Msg(this.CoreType, this.CoreId, "SYSTEM_MESSAGE",
									string.Format("param0<{0}>", intrepid3_run.Properties.Resources.Initialized));
						IntrepidObjects.InjectDeviceInfo(packet, msg);
						TreeBase.SendMessage(msg);
					}
				}
				else if (packet.PacketCommand == this.PollCommand)
				{
					this.processPoolEvent(packet);
					if (this is IntrepidDeviceMTP)
					{
						// Builds the MTP performance buffer as bytes 0..17, nine zeros, bytes
						// 18..35 and nine more zeros, which gives 54 bytes, the same length the PM
						// branch sends.
						var performanceMessage = new List<byte>();
						performanceMessage.AddRange(packet.PacketUserData.GetRange(0, 18));
						performanceMessage.AddRange(Enumerable.Repeat((byte)0, 9)); //вторая нуль байтная команда
						performanceMessage.AddRange(packet.PacketUserData.GetRange(18, 18));
						performanceMessage.AddRange(Enumerable.Repeat((byte)0, 9)); //и еще раз нуль байтная
						Program.PerformanceFormInst.PushCableData(this.CoreId, performanceMessage.ToArray());
					}
					else if (this is IntrepidDevicePM)
						Program.PerformanceFormInst.PushCableData(this.CoreId, packet.PacketUserData.GetRange(0, 54).ToArray());
				}
				else if (packet.PacketCommand == ProtocolConsts.GetRTCCmd || packet.PacketCommand == ProtocolConsts.SetRTCCmd)
				{
					string info = intrepid3_run.Properties.Resources.RtcNotSupported;
					// An empty reply is reported as RtcNotSupported. Otherwise bytes 0, 1 and 2
					// are month, day and year minus 2000, and bytes 4 to 6 are hour, minute and
					// second, matching the layout SET_DT writes.
					if (packet.PacketUserData.Count > 0)
					{
						var time = new DateTime(packet.PacketUserData[2] + 2000, packet.PacketUserData[0], packet.PacketUserData[1],
							packet.PacketUserData[4], packet.PacketUserData[5], packet.PacketUserData[6]);
						info = string.Format("{0} {1}", packet.PacketCommand == ProtocolConsts.GetRTCCmd ?
							intrepid3_run.Properties.Resources.DeviceTime : intrepid3_run.Properties.Resources.TimeApplied, time.ToString());
					}
					this.SendSysMessage(info);
				}
				else if (packet.PacketCommand == ProtocolConsts.RebootSlaveCmd)
					this.SendSysMessage(intrepid3_run.Properties.Resources.DeviceRebooting);
				else if (packet.PacketCommand == ProtocolConsts.FlushSlaveCommsCmd)
					this.SendSysMessage(intrepid3_run.Properties.Resources.CommBufferCleaning);
				else
					this.SendSysMessage(string.Format(intrepid3_run.Properties.Resources.UnknownCode, packet.PacketCommand));
			}
		}

		protected override void onSetParams(DRAREREX.Misc.Msg oldParams)
		{
			// Values outside 0..255 or unreadable values are reported and the object deletes itself.
			byte nowAddress;
			if (!byte.TryParse(this.DrarerexParams.GetParam("_address"), out nowAddress))
			{
				this.SendSysMessage(intrepid3_run.Properties.Resources.IncorrectAddress);
				this.DeleteObject();
				return;
			}
			// An address change clears the skip counter and the states, then notifies sub-objects,
			// so the next offline Poll queries the new address at once.
			if(this.DeviceAddress != nowAddress)
			{
				this.PollFailTimes = 0;
				this.DeviceAddress = nowAddress;
				this.MultiState.CleanStates();
				this.onDevAddrChanged();
			}
		}

		protected override void onMessage(DRAREREX.Misc.Msg message)
		{
			// Messages arriving while the device is offline are dropped, so no request packet is
			// queued.
			if (!this.MultiState.IsOnline)
				return;
			switch(message.Action)
			{
			case "GET_DT":
				this._reacts.Enqueue(IntrepidPacket.CreateOutPacket(ProtocolConsts.GetRTCCmd, this.DeviceAddress));
				break;
			case "SET_DT":
				var packet = IntrepidPacket.CreateOutPacket(ProtocolConsts.SetRTCCmd, this.DeviceAddress);
				var now = DateTime.Now;
				packet.PacketUserData.Add(Convert.ToByte(now.Month));
				packet.PacketUserData.Add(Convert.ToByte(now.Day));
				packet.PacketUserData.Add(Convert.ToByte(now.Year - 2000));
				packet.PacketUserData.Add(Convert.ToByte(now.DayOfWeek + 1));
				packet.PacketUserData.Add(Convert.ToByte(now.Hour));
				packet.PacketUserData.Add(Convert.ToByte(now.Minute));
				packet.PacketUserData.Add(Convert.ToByte(now.Second));
				this._reacts.Enqueue(packet);
				break;
			case "REBOOT":
				this._reacts.Enqueue(IntrepidPacket.CreateOutPacket(ProtocolConsts.RebootSlaveCmd, this.DeviceAddress));
				break;
			case "FLUSH":
				this._reacts.Enqueue(IntrepidPacket.CreateOutPacket(ProtocolConsts.FlushSlaveCommsCmd, this.DeviceAddress));
				break;
			case "ARMED":
			case "UNARMED":
				// ARMED clears and UNARMED sets the Unarmed substate, and the change is reported
				// with the message's param0 text.
				this.MultiState.ChangeSubState(SubStateMasks.Unarmed, message.Action == "UNARMED");
				this.MultiState.ComparePrevAndProcessToCore(message.GetParam("param0"));
				break;
			default:
				break;
			}
		}
	}

	///IU classes
	internal abstract class IntrepidSubObj : IntrepidBaseObj
	{
		internal byte Number { get; private set; }
		/// <summary>
		/// The getter always returns the parent's address, and the setter discards values,
		/// including the one the base constructor assigns. That constructor still deletes the
		/// object when _address is unreadable.
		/// </summary>
		protected internal override byte DeviceAddress
		{
			get
			{
				return this.GetParent<IntrepidBaseObj>().DeviceAddress;
			}
			protected set
			{}
		}

		protected override void onInit(DRAREREX.Misc.Msg message)
		{
            // The parent raises this event when its address changes or a reply is lost.
            GetParent<IntrepidBaseObj>().DevAddrChanged += new EventHandler(this.onDevAddrChanged);
		}

		protected IntrepidSubObj(DRAREREX.Misc.Msg message) : base(message)
		{
			// A result of -1 makes the object report the problem and delete itself, with Number
			// left at 0.
			var number = message.GetParamAsInt32("_number");
			if (number == -1)
			{
				SendSysMessage(intrepid3_run.Properties.Resources.IncorrectDeviceAddress);
				DeleteObject();
				this.Number = 0x00;
			}
			else
				Number = (byte)number;
		}

		private void onDevAddrChanged(object sender, EventArgs e)
		{
            this.MultiState.CleanStates();
		}

		protected override void onSetParams(DRAREREX.Misc.Msg oldParams)
		{
			// The two listed core types keep their construction-time number, while all others
			// re-read _number. States are cleared in every case.
			if (CoreType != "INTREPID3_PM_CS" && CoreType != "INTREPID3_MTP_CS")
			{
				byte number;
				if (!byte.TryParse(this.DrarerexParams.GetParam("_number"), out number))
				{
					this.SendSysMessage(intrepid3_run.Properties.Resources.IncorrectDeviceAddress);
					this.DeleteObject();
				}
				this.Number = number;
			}
            this.MultiState.CleanStates();
		}

		protected override void onMessage(DRAREREX.Misc.Msg message)
		{
			if (!this.MultiState.IsOnline)
				return;
			switch(message.Action)
			{
			case "PROCESS_ALARM":
				// Sets the comm state to Norm without calling ComparePrevAndProcessToCore, so the
				// change is reported only by the next call that does.
				this.MultiState.ChangeCommState(CommState.Norm);
				break;
			default:
				break;
			}
		}

		protected abstract void processPoolEvent(IntrepidPacket pollAnswer);
		protected virtual void onLinkOk()
		{ }

		/// <summary>
		/// Unlike device objects, this has no skip counter or request queue: a matching node-info
		/// reply calls the onLinkOk hook, and commands other than the poll command are ignored.
		/// </summary>
		public override void ProcessPacket(IntrepidPacket packet)
		{
			if (packet == null)
			{
				this.MultiState.ChangeCommState(CommState.Lost);
				this.MultiState.ComparePrevAndProcessToCore(string.Empty);
			}
			else
			{
				if (packet.PacketCommand == ProtocolConsts.GetSlaveNodeInfCmd)
				{
					if (IntrepidUtils.BytePairToShort(packet.PacketUserData[0], packet.PacketUserData[1]) != this.PollCommand)
					{
						this.MultiState.ChangeCommState(CommState.Invalid);
						this.MultiState.ComparePrevAndProcessToCore(string.Empty);
					}
					else
					{
						this.MultiState.ChangeCommState(CommState.Norm);
						this.onLinkOk();
					}
				}
				else if (packet.PacketCommand == this.PollCommand)
					this.processPoolEvent(packet);
			}
		}
	}

	/// <summary>
	/// Values are fixed at construction, and Begin and End are single bytes.
	/// </summary>
	public class SegmentData
	{
		internal string Id { get; private set; }
		internal bool IsCableA { get; private set; }
		internal string Name { get; private set; }
		internal byte Begin { get; private set; }
		internal byte End { get; private set; }

		internal SegmentData(string id, string name, bool isCableA, byte begin, byte end)
		{
			this.Id = id;
			this.Name = name;
			this.IsCableA = isCableA;
			this.Begin = begin;
			this.End = end;
		}
	}
}
