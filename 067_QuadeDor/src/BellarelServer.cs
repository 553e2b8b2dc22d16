/*
 * Runs the root node of the device tree: it connects a Transport to the ip and port parameters,
 * decodes each response by message type into calls on the BellarelCnt child with the same address,
 * and probes the link from a background keep-alive thread. Probe results set the main state, and
 * each CONNECTED transition asks every known controller for its device type. A READ_CFG message
 * starts an address scan during which device-type replies for unknown addresses create controller,
 * input and output nodes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DRAREREX.Misc;
using System.Diagnostics;
using SharpHandlers;
using JaldeRen;
using System;

namespace QuadeDor
{
	class BellarelServer : BellarelTreeBase
	{
		private Transport _transport;
		private Thread _keepAlive;
		private bool _isEnabled;
		/// <summary>
		/// True only while a READ_CFG scan runs; it lets parseResponse create new nodes.
		/// </summary>
		private bool _isNewDevice;

		private int _ping
		{
			get
			{
				return DrarerexParams.GetParamAsInt32("ping");
			}
		}

		private string _ip
		{
			get
			{
				return DrarerexParams.GetParam("ip");
			}
		}

		private int _port
		{
			get
			{
				return DrarerexParams.GetParamAsInt32("port");
			}
		}

		internal BellarelServer(string id, CreateChildDelegate creator) : base(id, creator)
		{
		}

		protected override void onInit(Msg message)
		{
			base.onInit(message);
			_transport = new Transport();
			_transport.OnResponse += parseResponse;
			_transport.Connect(DrarerexParams.GetParam("ip"), DrarerexParams.GetParamAsInt32("port"));

			_isEnabled = true;
			_keepAlive = new Thread(keepAlive) { IsBackground = true };
			_keepAlive.Start();
		}

		protected override void onSetParams(Msg oldParams)
		{
			// Reconnects only when ip or port differ from the previous parameters.
			if (_port != oldParams.GetParamAsInt32("port") || _ip != oldParams.GetParam("ip"))
			{
				_transport.Connect(_ip, _port);
			}
		}

		private void parseResponse(object sender, ResponseArgs e)
		{
			try
			{
				switch (e.Command.TypeMessage)
				{
					case MessageType.NM_MT_DEVC_TYPE:

						// Payload layout: bytes 0-1 hold the address, 2-3 the device type, 6-7 the
						// input count and 8-9 the output count; bytes 4-5 are skipped. A payload
						// under 10 bytes makes BitConverter throw, and the catch below logs it.
						var deviceAddress = BitConverter.ToUInt16(e.Command.Data.Take(2).ToArray(), 0);
						var deviceType = (DeviceType)BitConverter.ToUInt16(e.Command.Data.Skip(2).Take(2).ToArray(), 0);
						var inputQuantity = BitConverter.ToUInt16(e.Command.Data.Skip(6).Take(2).ToArray(), 0);
						var outputQuantity = BitConverter.ToUInt16(e.Command.Data.Skip(8).Take(2).ToArray(), 0);
						// A known address only updates the alarm mapping; nodes are created only
						// during a scan and never for NM_MT_UNDEF.
						var cnt = FindFirstChild<BellarelCnt>(x => x.Address == deviceAddress);
						if (cnt != null)
						{
							cnt.SetDeviceType(deviceType);
						}
						else if (_isNewDevice && deviceType != DeviceType.NM_MT_UNDEF)
						{
							var msgs = new List<Msg>();

							// The controller's create message goes first, and its id is the parent
							// of the inputs and outputs. Example: server S, address 5 and two
							// inputs give S.5, then S.5.0 and S.5.1.
							msgs.Add(CoreMessageHelper.GetCreateObjectMessage(
									"BELLAREL_CNT",
									string.Concat(SourceId, ".", deviceAddress),
									SourceId,
									new Dictionary<string, object>
									{
										{"address", deviceAddress}
									})
								);

							// A count of 4 creates inputs 0 to 3.
							for (var i = 0; i < inputQuantity; i++)
							{
								msgs.Add(CoreMessageHelper.GetCreateObjectMessage(
									"BELLAREL_INPUT",
									string.Concat(SourceId, ".", deviceAddress, ".", i),
									string.Concat(SourceId, ".", deviceAddress),
									new Dictionary<string, object>
									{
										{"address", i}
									})
								);
							}

							for (var i = 0; i < outputQuantity; i++)
							{
								msgs.Add(CoreMessageHelper.GetCreateObjectMessage(
									"BELLAREL_OUTPUT",
									string.Concat(SourceId, ".", deviceAddress, ".", i),
									string.Concat(SourceId, ".", deviceAddress),
									new Dictionary<string, object>
									{
										{"address", i}
									})
								);
							}

							foreach (var m in msgs)
							{
								SendMessage(m);
							}
						}
						break;

					case MessageType.NM_MT_COMM_STAT:
						// Byte 2 nonzero means connected; in byte 3, bit 0 is the side A fault and
						// bit 1 the side B fault.
						deviceAddress = BitConverter.ToUInt16(e.Command.Data.Take(2).ToArray(), 0);
						cnt = FindFirstChild<BellarelCnt>(x => x.Address == deviceAddress);
						cnt?.SetCommStat(Convert.ToBoolean(e.Command.Data[2]), Convert.ToBoolean(e.Command.Data[3] & 1), Convert.ToBoolean(e.Command.Data[3] & 2));
						break;
					case MessageType.NM_MT_DIAG_ALARM:
						deviceAddress = BitConverter.ToUInt16(e.Command.Data.Take(2).ToArray(), 0);
						var alarmPoint = BitConverter.ToUInt16(e.Command.Data.Skip(2).Take(2).ToArray(), 0);
						cnt = FindFirstChild<BellarelCnt>(x => x.Address == deviceAddress);
						cnt?.SetAlarm(alarmPoint, Convert.ToBoolean(e.Command.Data[4]));
						break;
					case MessageType.NM_MT_SENSOR_ALARM:
						// Bytes 2-3 give the first input, byte 4 the flag bits, and bytes 5-6 the
						// count added to the first input to reach the last.
						deviceAddress = BitConverter.ToUInt16(e.Command.Data.Take(2).ToArray(), 0);
						var inputId = BitConverter.ToUInt16(e.Command.Data.Skip(2).Take(2).ToArray(), 0);
						var numberOfInput = BitConverter.ToUInt16(e.Command.Data.Skip(5).Take(2).ToArray(), 0);
						var point = e.Command.Data.Skip(4).Take(1).First();
						cnt = FindFirstChild<BellarelCnt>(x => x.Address == deviceAddress);
						cnt?.SetAlarmInput(inputId, numberOfInput, point);
						break;
					case MessageType.NM_MT_LOOPBACK:
					case MessageType.NM_MT_SENSOR_ALARMS:
					case MessageType.NM_MT_OUTPUTDIAG:
					case MessageType.NM_MT_SENS_ACTIVATE:
					case MessageType.NM_MT_SENS_DEACTIVATE:
					case MessageType.NM_MT_SENS_TESTACT:
					case MessageType.NM_MT_SENS_TESTDEACT:
					case MessageType.NM_MT_SENS_RESET:
					case MessageType.NM_MT_SENS_ENABLE:
					case MessageType.NM_MT_SENS_ENABLE_DSP:
					case MessageType.NM_MT_SHUNT:
					case MessageType.NM_MT_SENS_ACTIVATE_ALARMDSP:
					case MessageType.NM_MT_FILTER_ALARM:
					case MessageType.NM_MT_FILTER_ALARMS:
						break;
				}

			}
			catch (Exception ex)
			{
				Trace.WriteLine($"parseResponse: {ex.Message}");
			}
		}

		protected override void OnSetState(object sender, StateArgs e)
		{
			// Cleared on every state change, including keep-alive link flips, so a running scan
			// stops creating nodes from then on.
			_isNewDevice = false;
			base.OnSetState(sender, e);
			switch (DeviceState.PrimaryState)
			{
				case "DISCONNECTED":
					SendMessage("DISCONNECT", "");
					break;
				case "CONNECTED":
					SendMessage("CONNECT", "");

					// Runs on the thread that changed the state while DeviceState's lock is held,
					// blocking it 500 ms per controller.
					getTypeNodes();

					break;
				default:
					break;
			}
		}

		private void getTypeNodes()
		{
			foreach (var cnt in FindAllChildren<BellarelCnt>())
			{
				// Stops at the first failed send; the remaining controllers wait for the next
				// CONNECTED transition.
				if (!GetTypeNode(cnt.Address)) break;
				Thread.Sleep(500);
			}
		}

		internal bool GetTypeNode(int address)
		{
			var deviceAddress = BitConverter.GetBytes((short)address).ToArray();
			var data = new Message(MessageType.NM_MT_DEVC_TYPE, deviceAddress);

			return _transport.TrySend(data);
		}

		private void keepAlive()
		{
			var dataId = new byte[2];
			var data = new Message(MessageType.NM_MT_LOOPBACK, dataId);
			while (_isEnabled)
			{
				try
				{
					// The state changes only when the result differs, so OnSetState runs on
					// transitions, not on every probe.
					DeviceState.SetMainState(_transport.TrySend(data) ? "CONNECTED" : "DISCONNECTED");
					Thread.Sleep(_ping * 1000);
				}
				catch (Exception)
				{
					// ignored
				}
			}
		}

		protected override void onMessage(Msg message)
		{
			if (message.Action == "READ_CFG")
			{
				if (DeviceState.PrimaryState == "DISCONNECTED")
				{
					SendMessage("SYSTEM_MESSAGE", Bellarel_run.Properties.Resources.ErrorTree);
					return;
				}
				Task.Factory.StartNew(() =>
				{
					_isNewDevice = true;
					SendMessage("SYSTEM_MESSAGE", Bellarel_run.Properties.Resources.StartTree);
					// Probes addresses 0 to 256 inclusive: 257 requests 300 ms apart, about 77
					// seconds in all. A failed send ends the scan early.
					for (int i = 0; i <= 256; i++)
					{
						var deviceAddress = BitConverter.GetBytes((short)i).ToArray();
						var data = new Message(MessageType.NM_MT_DEVC_TYPE, deviceAddress);
						if (!_transport.TrySend(data))
						{
							SendMessage("SYSTEM_MESSAGE", Bellarel_run.Properties.Resources.ErrorTree);
							break;
						}
						Thread.Sleep(300);
					}
					_isNewDevice = false;
					SendMessage("SYSTEM_MESSAGE", Bellarel_run.Properties.Resources.EndTree);
					// Forcing DISCONNECTED means the next successful probe sets CONNECTED again,
					// which queries the types of the newly created controllers.
					DeviceState.SetMainState("DISCONNECTED");
				});
			}
		}

	}
}
