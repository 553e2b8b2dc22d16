/*
 * Drives one controller over two links: a MySQL connection used to read configuration rows, and a
 * TCP channel that carries request/answer packets. StartCommunication opens the database first and
 * TCP second, and marks the link set only when both succeed. Each polling pass in
 * ReadEventsAndUpdateStates reads a status byte. Its bits choose which groups are refreshed:
 * events, readers, inputs, outputs, zones and KONE groups. The pass then acknowledges the byte
 * with the sequence bytes from the same answer. Queued and delayed reacts are dispatched by source
 * type to handler methods. Controller-wide flags live in a MelsaNiaState value and are pushed to
 * StatesManager only when they change.
 */
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Version34.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;

namespace MelsaNia.MelsaNiaRun.Objects.Version34
{
	public partial class MelsaNiaController : IVersionSpecific
	{
		private const int READ_EVENT_COUNT = 50;
		private const int NEVER_NUMBER = 0xFFFF;
		private const int ADDRESS = 1;
		private const int TCP_DEFAULT_TIMEOUT = 2000;
		private const int MAX_NUMBER_OF_ATTEMTS = 3;
		private const int RESTART_CONTROLLER_TIMEOUT = 60;
		private const int MAX_READER_ADDR = 12;
		/// <summary>
		/// Virtual reader numbers index the reader-states answer after subtracting
		/// MIN_VIRTUAL_READER_NUMBER; for example, number 1000 reads byte 40 and number 1005 reads
		/// byte 45.
		/// </summary>
		private const int MIN_VIRTUAL_READER_NUMBER = 1000;
		private const int MAX_VIRTUAL_READER_NUMBER = 1063;
		private const int TIME_UPDATE_INTERVAL_IN_HOURS = 4;
		private const int BUSY_LIMIT = 4;

		private readonly BaseChildFactory _childFactory = new BaseChildFactory();
		private readonly Dictionary<string, int> READER_REACT_TO_CODE = new Dictionary<string, int>
		{
			{"OPEN_FOR_TIME", 0xA0},
			{"OPEN", 0xB0},
			{"CLOSE", 0xC0},
			{"LOCK", 0xD0},
			{"UNLOCK", 0xD2}
		};
		private readonly Dictionary<int, string> _accessInEventCodeToDescr = new Dictionary<int, string>
		{
			{1, Resources.AccessInEventCode1},
			{2, Resources.AccessInEventCode2},
			{5, Resources.AccessInEventCode5},
			{6, Resources.AccessInEventCode6},
			{11, Resources.AccessInEventCode11},
			{12, Resources.AccessInEventCode12},
			{9, Resources.AccessInEventCode9},
			{10, Resources.AccessInEventCode10},
			{254, Resources.AccessInEventCode254}
		};
		private const int READ_EVENTS_TIMEOUT_SEC = 2;
		private const int ALWAYS_NUMBER = 65534;
		private readonly List<AccessRequestStruct> _pinWaitingList = new List<AccessRequestStruct>();
		private readonly List<AccessRequestStruct> _accessRequestList = new List<AccessRequestStruct>();

		private Channel.BaseChannel _comChannel;
		private MySqlConnection _dbConnection;
		/// <summary>
		/// Compared with == in updateMelsaNiaState. Callers copy it, change one field and pass the
		/// copy back, so the comparison sees the old and new values side by side.
		/// </summary>
		private MelsaNiaState _state;

		private readonly MelsaNiaControllerDataHolder _dataHolder;
		private readonly MessageSenderWrapper _eventSender;
		private List<BaseChild> _children = new List<BaseChild>();
		/// <summary>
		/// Set when an INIT or SET_PARAMS react is dequeued. It makes the next polling pass refresh
		/// every group whatever the status bits say. It is reset only when that pass reaches its
		/// end without an early return.
		/// </summary>
		private bool _forceUpdateState;
		private DateTime _lastUpdateTime = DateTime.Now;
		/// <summary>
		/// When more than 10 minutes old, this timestamp forces an event read even if status bit 0
		/// is clear and nothing is pending.
		/// </summary>
		private DateTime _lastForcedEventUpdateTimeToKeepDbConnection = DateTime.Now;
		/// <summary>
		/// Starts true, so the first polling pass reads events even when status bit 0 is clear.
		/// </summary>
		private bool _hasEventsToRead = true;

		private readonly Dictionary<int, string> _specialInputNumber2Name = new Dictionary<int, string>
		{
			{1, "BAT"},
			{2, "AC"},
			{3, "TMP"},
			{4, "DR"}
		};
		private System.Random _random = new Random();
		private IControllersDataQuery _controllersDataQuery;

		internal MelsaNiaController(MelsaNiaControllerDataHolder dataHolder, MessageSenderWrapper eventSender, IControllersDataQuery controllersDataQuery)
		{
			_dataHolder = dataHolder;
			_eventSender = eventSender;
			_controllersDataQuery = controllersDataQuery;
		}

        public bool Connected => _comChannel.Connected;

		public bool? ChangeOnlineMode { get; set; }

		public void StartCommunication()
		{
			// Already linked, so a repeated call does not reopen either connection.
			if (_dataHolder.State == LinkState.LINK_SET)
			{
				return;
			}
			Program.Log.Info("Starting communication...");
			// The database must open before TCP, because a ChannelException in connectTcp closes
			// _dbConnection. Without this order, a failed TCP attempt could leave a database
			// connection open.
			if (!connectDb())
			{
				return;
			}
			if (!connectTcp())
			{
				return;
			}
			Program.Log.Info("Connection established successfully.");
			// Keeps the current Updating flag and changes only the link state.
			_dataHolder.UpdateState(LinkState.LINK_SET, _dataHolder.Updating);
		}

		public bool connectDb()
		{
			try
			{
				// A new connection object is built on every attempt from the holder's current
				// connection string.
				_dbConnection = new MySqlConnection(_dataHolder.BuildConnectionString());
				Program.Log.Debug("DbChannel Connecting...");
				_dbConnection.Open();
				Program.Log.Debug("DbChannel Connected");
			}
			catch (Exception ex)
			{
				Program.Log.FatalFormat("Failed to connect to database. Exception: {0}", ex);
				var mysqlException = ex as MySqlException;
				if (mysqlException != null)
				{
					// MySQL error numbers 0 and 1045 get an extra explanatory log line. Every
					// other failure gets only the generic fatal message.
					switch (mysqlException.Number)
					{
						case 0:
							Program.Log.Fatal("Cannot connect to server");
							break;
						case 1045:
							Program.Log.Fatal("Invalid username/password, please try again");
							break;
					}
				}

				// Reports the link as lost with the exception text before returning false, so
				// callers need not set the state themselves.
				_dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating, ex.Message);
				return false;
			}

			return true;
		}

		public bool connectTcp()
		{
			try
			{
				_comChannel = new TcpChannel();
				var msg = _dataHolder.Params;

				// Missing parameters return false without changing the link state and without
				// closing the already open database connection.
				if (msg == null || msg.Value == null)
				{
					return false;
				}

				_comChannel.Settings = new TcpChannel.TcpSettings
				{
					Ip = msg.Value.GetParam("_ip"),
					Port = msg.Value.GetParamAsInt32("_ip_port"),
				};

				// The timeout comes from the "_tcp_timeout" parameter, with 5 passed as the
				// default.
				_comChannel.Open(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", 5));
				Program.Log.Debug("TCP connected");
			}
			catch (ChannelException ex)
			{
				// Only ChannelException is handled here. The database opened just before is
				// closed, so a failed TCP attempt leaves neither link open.
				if (_dbConnection != null)
				{
					_dbConnection.Close();
				}
				Program.Log.FatalFormat("Failed to open communication port. Exception was thrown. {0}", ex);
				_dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating, ex.Message);
				return false;
			}
			return true;
		}

		public void StopCommunication()
		{
			// Closing and raising link lost happens only from LINK_SET or UPDATING. Other states
			// are left as they are.
			if (_dataHolder.State == LinkState.LINK_SET || _dataHolder.State == LinkState.UPDATING)
			{
				safeCloseAllConnectionsAndGenerateLinkLost();
			}
		}
		public void ReadEventsAndUpdateStates()
		{
			byte statusByte;
			// Holds two sequence bytes taken from the status answer; clearStatusByte sends them
			// back to acknowledge exactly that status read.
			byte[] SEQ;
			if (!readStatusByte(out statusByte, out SEQ))
			{
				Program.Log.Error("Failed to read status byte");
				safeCloseAllConnectionsAndGenerateLinkLost();
				return;
			}

			// Events are read when bit 0 is set, when events are still pending, or when more than
			// 10 minutes have passed since the last forced read.
			if (statusByte.GetBit(0) || _hasEventsToRead || (DateTime.Now - _lastForcedEventUpdateTimeToKeepDbConnection).TotalMinutes > 10)
			{
				if (!readEvents())
				{
					Program.Log.Error("Failed to read events or update states.");
					// On an event-read failure the pass stops here. States are not refreshed, the
					// status byte is not cleared, and _forceUpdateState stays set for the next
					// pass.
					return;
				}
			}
			_children.ForEach(ch =>
			{
				ch.ParentStateUpdated(_dataHolder.State);
			});

			// Status bits 1 and 4 both trigger a reader refresh, which also updates IOX windas and
			// virtual readers from the same answer.
			if (_forceUpdateState || statusByte.GetBit(1) || statusByte.GetBit(4))
			{
				if (!updateReadersStates())
				{
					Program.Log.Error("Failed to update readers states");
					// Reader, input and output failures end the pass early, leaving the status
					// byte uncleared. Zone and KONE failures below are only logged, so later steps
					// still run.
					return;
				}
			}
			if (_forceUpdateState || statusByte.GetBit(2))
			{
				if (!updateInputsStates())
				{
					Program.Log.Error("Failed to update inputs states");
					return;
				}
			}
			if (_forceUpdateState || statusByte.GetBit(3))
			{
				if (!updateOutputsStates())
				{
					Program.Log.Error("Failed to update outputs states");
					return;
				}
			}
			if (_forceUpdateState || statusByte.GetBit(5))
			{
				if (!updateZonesStates())
				{
					Program.Log.Error("Failed to update zones states");
				}
			}

			if (_forceUpdateState || statusByte.GetBit(6))
			{
				if (!updateEvriDorsStates())
				{
					Program.Log.Error("Failed to update KONE states");
				}
			}

			// Reached only when no earlier step returned. A forced refresh that fails part way is
			// therefore repeated in full on the next pass.
			_forceUpdateState = false;
			// A zero status byte needs no acknowledgement. A failed clear is treated as a lost
			// link.
			if (statusByte != 0x00 && !clearStatusByte(SEQ))
			{
				Program.Log.Error("Failed to clear status byte");
				safeCloseAllConnectionsAndGenerateLinkLost();
			}
		}

		private bool clearStatusByte(byte[] SEQ)
		{
			var packet = new ClearStatusBytePacket(ADDRESS, SEQ);
			return executeCommand(packet, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel) != null;
		}

		private bool readStatusByte(out byte statusByte, out byte[] SEQ)
		{
			var cmd = new ReadStatusBytePacket(ADDRESS);
			var answer = executeCommand(cmd, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel);
			// The answer needs at least 3 bytes: byte 0 is the status, and bytes 1 and 2 form the
			// sequence echoed by clearStatusByte.
			if (answer == null || answer.Command.Length < 3)
			{
				statusByte = 0x00;
				SEQ = null;
				return false;
			}
			statusByte = answer.Command[0];
			SEQ = new byte[2] { answer.Command[1], answer.Command[2] };
			return true;
		}

		public void ExecuteCommands()
		{
			DRAREREX.Misc.Msg msg;
			// Drains the whole queue in one call, handling messages in arrival order.
			while (_dataHolder.Reacts.TryDequeue(out msg))
			{
				if (msg.Action == "INIT" || msg.Action == "SET_PARAMS")
				{
					// The force flag is set before the handler runs, so the next full refresh
					// happens even if handling throws.
					_forceUpdateState = true;
				}

				try
				{
					// Source types not listed here are dequeued and dropped without a result.
					switch (msg.SourceType)
					{
						case "MELSANIA":
							handleControllerReact(msg);
							break;
						case "MELSANIA_READER":
							handleReaderReact(msg);
							break;
						case "MELSANIA_INPUT":
							handleInputReact(msg);
							break;
						case "MELSANIA_IO16":
							handleIoxWindaReact(msg);
							break;
						case "MELSANIA_VIRTUAL_READER":
							handleVirtualReaderReact(msg);
							break;
						case "MELSANIA_OUTPUT":
							handleOutputReact(msg);
							break;
						case "MELSANIA_ZONE":
							handleZoneReact(msg);
							break;
						case "MELSANIA_KONE_GROUP":
							handleKoneGroupReact(msg);
							break;
					}
				}
				catch (Exception ex)
				{
					// A failing message is reported back as a failed command result, and the loop
					// continues with the next message.
					Program.Log.ErrorFormat("Failed to execute command. Msg: {0} Exception: {1}", msg, ex);
					_dataHolder.SendCommandResult(msg, false, null, ex.Message);
				}
			}
		}

		public void ExecuteDelayedReacts()
		{
			DelayedReact r;
			// At most one delayed react runs per call, and it always goes through the controller
			// handler.
			if (_dataHolder.TryGetDelayedReact(out r))
			{
				try
				{
					handleControllerReact(r.Command);
				}
				catch (Exception ex)
				{
					Program.Log.ErrorFormat("Failed to execute delayed react. Msg: {0} Exception: {1}", r.Command, ex);
					_dataHolder.SendCommandResult(r.Command, false, null, ex.Message);
				}
			}
		}

		public void SendStateToIntellect()
		{
			List<string> allStatesList = new List<string>();
			if (_state.Ac)
			{
				allStatesList.Add("AC");
			}
			if (_state.Bat)
			{
				allStatesList.Add("BAT");
			}
			if (_state.Dr)
			{
				allStatesList.Add("DR");
			}
			if (_state.Tmp)
			{
				allStatesList.Add("TMP");
			}
			if (_state.Dec)
			{
				allStatesList.Add("DEC_OFF");
			}
			if (_dataHolder.Updating)
			{
				allStatesList.Add("UPDATING");
			}
			// The link state name is always appended last.
			allStatesList.Add(_dataHolder.State.ToString());
			string[] newStates;
			// When the link state is the only entry, it is sent alone. Otherwise "LINK_SET" is
			// removed so the flags stand for the healthy link, while any other link state stays.
			// For example, AC with LINK_SET sends ["AC"], and AC with LINK_LOST sends ["AC",
			// "LINK_LOST"].
			if (allStatesList.Count == 1)
			{
				newStates = allStatesList.ToArray();
			}
			else
			{
				List<string> stateListWithoutLinkSet = new List<string>();
				stateListWithoutLinkSet = allStatesList.FindAll(v => v != ReaderState.LINK_SET.ToString());
				newStates = stateListWithoutLinkSet.ToArray();
			}

			StatesManager.Inst.UpdateState(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, newStates);
		}

		private void sendTimeAndReadDescription()
		{
			// The two steps are independent. A failed time update does not stop the description
			// read, and each failure sends its own error message.
			if (sendTime())
			{
				Program.Log.InfoFormat("sendTime success");
			}
			else
			{
                _dataHolder.SendErrorMessage(Resources.FailUpdateTime);
            }
			if (readDescriptionFromController())
			{
				Program.Log.InfoFormat("readDescriptionFromController success");
			}
			else
			{
                _dataHolder.SendErrorMessage(Resources.FailReadDescription);
            }
		}

		public void OnLinkStateChanged()
		{
			// Time and description are sent only on LINK_SET, before children and the site manager
			// learn of the new state.
			if (_dataHolder.State == LinkState.LINK_SET)
			{
				sendTimeAndReadDescription();
			}
			foreach (var child in _children)
			{
				child.ParentStateUpdated(_dataHolder.State);
			}
			var siteManager = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);
			// A controller with no site manager skips the connect/disconnect notification, but the
			// zone storage event below is still raised.
			if (siteManager != null)
			{
				if (_dataHolder.State == LinkState.LINK_SET)
				{
					siteManager.OnControllerConnected();
				}
				else
				{
					siteManager.OnControllerDisconnected();
				}
			}
			ZoneStorage.Instance.OnNewEvent(new ControllerLinkStateChangedEvent(_dataHolder.Params.Value.SourceId, _dataHolder.State));
		}

		public List<string> GetConnectionRelatedParameters()
		{
			return new List<string> { "_ip", "_ip_port", "_db_port", "_disable_connection" };
		}

		public void UpdateDateTimeIfNeeded()
		{
			// Triggers only after more than TIME_UPDATE_INTERVAL_IN_HOURS. The timestamp is reset
			// even when sendTime fails, so a failed attempt waits another full interval.
			if ((DateTime.Now - _lastUpdateTime).TotalHours > TIME_UPDATE_INTERVAL_IN_HOURS)
			{
				if (sendTime())
				{
					Program.Log.Info("Time updated in silent mode");
				}
				else
				{
					Program.Log.Warn("Failed to update time in silent mode.");
				}
				_lastUpdateTime = DateTime.Now;
			}
		}

		public void ReadDebugInfo()
		{
		}

		private void safeCloseComChannel()
		{
			try
			{
				// Only ChannelException is caught, and it is logged. Any other exception from
				// Close reaches the caller.
				_comChannel.Close();
				Program.Log.Info("Controller disconnected (TCP).");
			}
			catch (ChannelException ex)
			{
				Program.Log.ErrorFormat("Exception was thrown during safeCloseComChannel. Exception: {0}", ex.ToString());
			}
		}

		private void updateMelsaNiaState(MelsaNiaState newState)
		{
			// An equal state returns here, so StatesManager is updated only on a real change.
			if (_state == newState)
			{
				return;
			}
			_state = newState;
			SendStateToIntellect();
		}

		private bool readDescriptionFromController()
		{
			// Keys are row ids in devInfoConfig and values are the parameter names sent upward.
			// The query selects exactly these ids, so every row read maps to a key.
			var paramNameNumber = new Dictionary<int, string>
			{
				{1, "_devName"},
				{2, "_devSN"},
				{3, "_devFwVersion"},
				{4, "_devFwCompDate"},
				{5, "_devAppVersion"},
				{6, "_devAppComDate"},
				{37, "_ip_gate"},
				{38, "_ip_mask"},
				{68, "_devLastUpdateId"},
			};
			
			try
			{
				using (var dbCmd = _dbConnection.CreateCommand())
				{
					// The ids are joined into a quoted IN list, for example
					// ('1','2','3','4','5','6','37','38','68').
					dbCmd.CommandText = string.Format("select id, paramValue, lastUpdate from {0} where id IN ('{1}')",
					"devInfoConfig", string.Join("','", paramNameNumber.Select(k => k.Key).ToList()));
					using (var rdr = dbCmd.ExecuteReader())
					{
						Dictionary<string, object> results = new Dictionary<string, object>();
						while (rdr.Read())
						{
							int number = Convert.ToInt32(rdr["id"]);
							string value = rdr["paramValue"].ToString();
							// Ids 4 and 6 hold compilation dates, reformatted by
							// convertCompilationDate. All other ids are passed on as raw text.
							if (number == 4 || number == 6)
							{
								results.Add(paramNameNumber[number], convertCompilationDate(value));
							}
							else
							{
								results.Add(paramNameNumber[number], value);
								// Row 68 also adds its lastUpdate column, formatted as yyyy-MM-dd
								// HH:mm:ss, under "_devLastUpdateDate".
								if (number == 68)
								{
									var lastUpdate = (DateTime)rdr["lastUpdate"];
									results.Add("_devLastUpdateDate", lastUpdate.ToString("yyyy-MM-dd HH:mm:ss"));
								}
							}
						}

						object origVersion;
						if (results.TryGetValue("_devFwVersion", out origVersion))
                        {
                            // The device name is replaced according to the first character of the
                            // firmware version. An empty version string throws here, and the catch
                            // then returns false without sending anything.
                            char n = origVersion.ToString()[0];
                            if (n == '1')
                            {
                                results["_devName"] = "MelsaNia";
                            }
                            else if (n == '2')
                            {
                                results["_devName"] = "Cyrovex EWE4";
                            }
                            else 
                            {
                                results["_devName"] = "UNKNOWN";
                            }
                        }

                        // All collected values go out in one update message for this controller's
                        // source type and id.
                        _dataHolder.SendEvent(CoreMessageHelper.GetUpdateObjectMessage(
							_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId,
							results)
						);
						return true;
					}
				}
			}
			catch (Exception ex)
			{
				Program.Log.ErrorFormat("Failed to read description. Exception was thrown. {0}", ex);
			}
			return false;
		}

		private string convertCompilationDate(string val)
		{
			DateTime result;
				// Double spaces are collapsed first, so a day padded with an extra space before a
				// single digit still matches the single-space pattern. Parsing uses the en-US
				// culture for the month abbreviation.
				var pattern = "MMM d yyyy HH:mm:ss";
				if (DateTime.TryParseExact(val.Replace("  ", " "), pattern, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"),
					System.Globalization.DateTimeStyles.None, out result))
			{
				return result.ToString("yyyy-MM-dd HH:mm:ss");
			}
			Program.Log.WarnFormat("Failed to convert compilation date. Val: {0}", val);
			// An unparsable value is logged and passed through unchanged rather than dropped.
			return val;
		}

		private bool updateOutputsStates()
		{
			var cmd = new ReadOutputsStatus(ADDRESS);
			var ans = executeCommand(cmd, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel);
			// The answer must be exactly 4 bytes. Any other length, or no answer, is treated as a
			// lost link.
			if (ans == null || ans.Command.Length != 4)
			{
				Program.Log.Info("Failed to update state of outputs");
				safeCloseAllConnectionsAndGenerateLinkLost();
				return false;
			}
            // Byte 3 equal to 1 sets the Dec flag. This runs before the empty-output check, so the
            // flag is updated even with no outputs configured.
            updateDecState(ans.Command[3] == 1);
			var allOutputs = findAllOutputs();
			if (allOutputs.Count() == 0)
			{
				return true;
			}
			// Bytes 1 and 2 form a 16-bit mask, high byte first, and output N reads bit N-1. For
			// example, bytes 0x01 and 0x02 give 0x0102, so outputs 2 and 9 are on and the rest are
			// off.
			var outputStates = (ans.Command[1] << 8) + ans.Command[2];
			foreach (var output in allOutputs)
			{
				if (!output.Number.HasValue)
				{
					continue;
				}
				// Outputs without a number were skipped above, so Number.Value is present here.
				var state = ((outputStates >> (output.Number.Value - 1)) & 1) == 1;
                ((Output) output).UpdateState(state);
			}
			return true;
		}

		private bool updateInputsStates()
		{
			var cmdGetStatus = new GetInputStatesPacket(ADDRESS);
			var ans = executeCommand(cmdGetStatus, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel);
			if (ans == null)
			{
				Program.Log.Error("Failed to update states of inputs.");
				safeCloseAllConnectionsAndGenerateLinkLost();
				return false;
			}
			// Three answer bytes form a 24-bit map, with byte 0 the highest.
			var inputsStatesMap = ans.Command[2] + (ans.Command[1] << 8) + (ans.Command[0] << 16);
			foreach (BaseChild child in findAllInputs())
			{
				// Input N reads bit N-1, and a clear bit gives true. For example, with byte 2
				// equal to 0x01, input 1 is false and input 2 is true.
				bool newState = ((inputsStatesMap & (1 << (child.Number - 1))) == 0);
				((Input)child).UpdateState(newState);

                bool? oldBlocked = ((Input)child).Blocked;

				// Inputs 21 to 24 in modes 107 to 112 also drive the controller flags BAT, AC, TMP
				// and DR, but only while not known to be blocked.
				if (child.Number >= 21 && child.Number <= 24)
				{
					if (oldBlocked == null || !oldBlocked.Value)
					{
						int type = child.Parameters.GetParamAsInt32("_mode");
						if (type >= 107 && type <= 112)
						{
							// MelsaNiaState is copied and then passed on whole, so that
							// updateMelsaNiaState can compare it with the old value and send
							// states only when something changed.
							MelsaNiaState st = _state;
							switch (child.Number)
							{
								case 21:
									st.Bat = newState;
									break;
								case 22:
									st.Ac = newState;
									break;
								case 23:
									st.Tmp = newState;
									break;
								case 24:
									st.Dr = newState;
									break;
							}
							updateMelsaNiaState(st);
						}
					}
				}

				// When an input has _blocked set to 1 and needs a refresh, konfWej in sensorsNas
				// is read for the input's number. A value of 0 is passed as true to UpdateBlocked.
				// Database errors are only logged, and the loop goes on.
				if (child.Parameters.GetParamAsInt32("_blocked") == 1 && ((Input)child).NeedToUpdateBlocked)
				{
					//selecting state of input
					MySqlCommand dbCmd = _dbConnection.CreateCommand();
					dbCmd.CommandText = string.Format("SELECT {0} FROM {1} WHERE {2}={3}", "konfWej", "sensorsNas", "id", ((Input)child).Number);
					try
					{
						using (var rdr = dbCmd.ExecuteReader())
						{
							rdr.Read();
                            ((Input)child).UpdateBlocked(int.Parse(rdr[0].ToString()) == 0);
						}
					}
					catch (Exception ex)
					{
						Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}", dbCmd.CommandText, ex.ToString());
					}
				}
				_dataHolder.UpdateState(_dataHolder.State, _dataHolder.Updating);
			}
			// Inputs found by findInputsWithBadConfig are put into UNKNOWN after the map is
			// applied.
			foreach (var child in findInputsWithBadConfig())
			{
				child.UpdateState(LinkState.UNKNOWN);
			}
			return true;
		}

		private void updateDecState(bool newDecState)
		{
			var st = _state;
			st.Dec = newDecState;
			updateMelsaNiaState(st);
		}

		private bool updateReadersStates()
		{
			foreach (Reader rdr in findAllReaders())
			{
				//selecting state of readers
				if (rdr.Active == ActiveState.UNKNOWN)
				{
					MySqlCommand dbCmd = _dbConnection.CreateCommand();
					dbCmd.CommandText = string.Format("SELECT {0} FROM {1} WHERE {2}={3}", "aktywny", "kdReaders", "numRdr", rdr.Number);

					try
					{
						using (var rdrDb = dbCmd.ExecuteReader())
						{
							rdrDb.Read();
                            rdr.UpdateState((ActiveState) int.Parse(rdrDb[0].ToString()));
						}
					}
					catch (Exception ex)
					{
						Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}", dbCmd.CommandText, ex.ToString());
					}
				}
			}

			var cmdGetStatus = new GetReaderStatesPacket(ADDRESS);
			var ans = executeCommand(cmdGetStatus, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel);
			if (ans == null)
			{
				Program.Log.Error("Failed to update states of readers.");
				safeCloseAllConnectionsAndGenerateLinkLost();
				return false;
			}
			// An answer shorter than 92 bytes is logged but returns true. The link is kept, and no
			// reader, winda or virtual reader state changes.
			if (ans.Command.Length < 46 * 2)
			{
				Program.Log.Error("Failed to update readers state. Wrong answer length. Maybe problem with firmware version");
				return true;
			}

			foreach (var rdr in findAllReaders())
			{
				List<ReaderState> states = new List<ReaderState>();
				// Each reader owns two bytes, at (N-1)*2 and the one after it; for example, reader
				// 3 uses bytes 4 and 5.
				var st1 = ans.Command[(rdr.Number.Value - 1) * 2];
				var st2 = ans.Command[(rdr.Number.Value - 1) * 2 + 1];

				states.Add(st1.GetBit(7) ? ReaderState.ACTIVE : ReaderState.PASSIVE);
				if (st1.GetBit(6))
				{
					states.Add(ReaderState.SLUICE_LOCKED);
				}
				if (st1.GetBit(5))
				{
					states.Add(ReaderState.DOOR_LOCKED);
				}
				if (st1.GetBit(3))
				{
					states.Add(ReaderState.ALARM);
				}
				if (st1.GetBit(1))
				{
					states.Add(ReaderState.DOOR_OPEN);
				}
				if (st1.GetBit(0))
				{
					states.Add(ReaderState.EXIT_BUTTON);
				}
				// When the relay bit and the hold bit are both set, a single UNLOCKED_TO_LONG
				// state replaces RELAY_UNLOCK and DOOR_HOLD.
				if (st1.GetBit(2) && st2.GetBit(3))
				{
					states.Add(ReaderState.UNLOCKED_TO_LONG);
				}
				else
				{
					if (st1.GetBit(2))
					{
						states.Add(ReaderState.RELAY_UNLOCK);
					}
					if (st2.GetBit(3))
					{
						states.Add(ReaderState.DOOR_HOLD);
					}
				}
				if (st2.GetBit(5))
				{
					states.Add(ReaderState.EMERGENCY_BUTTON);
				}
				if (st2.GetBit(4))
				{
					states.Add(ReaderState.READER_TAMPER);
				}
				if (st2.GetBit(2))
				{
					states.Add(ReaderState.DOOR_CRACKED);
				}
				((Reader)rdr).UpdateReaderState(states);
			}
			foreach (var child in findReadersWithBadConfig())
			{
				child.UpdateState(LinkState.UNKNOWN);
			}

			foreach (var winda in findAllIoxWindas())
			{
				if (!winda.Number.HasValue)
				{
					continue;
				}
				// An IOX winda's byte sits at 35 plus its number, and only 0x80 counts as linked;
				// for example, winda 1 reads byte 36.
				bool state = ans.Command[31 + 4 + winda.Number.Value] == 0x80;
				winda.UpdateState(state ? LinkState.LINK_SET : LinkState.LINK_LOST);
			}

			foreach (var vRdr in findAllVirtualReaders())
			{
				var num = vRdr.Number;
				if (!num.HasValue)
				{
					((VirtualReader)vRdr).UpdateState(LinkState.UNKNOWN);
					continue;
				}
				((VirtualReader)vRdr).UpdateState(ans.Command[40 + num.Value - MIN_VIRTUAL_READER_NUMBER] == 1);
			}
			return true;
		}

		private bool updateZonesStates()
		{
			var cmdGetStatus = new GetIASStatusPacket(ADDRESS, 0);
			var ans = executeCommand(cmdGetStatus, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel);
			if (ans == null)
			{
				Program.Log.Error("Failed to update zones of inputs.");
				safeCloseAllConnectionsAndGenerateLinkLost();
				return false;
			}

			// Zone records start at byte 3 and byte 2 holds their count. Each record is a 4-byte
			// zone number, a flag byte, an extent count, then one entry per extent of a 4-byte
			// input number and a state byte. A zone with 2 extents therefore takes 4+1+1+2*5 = 16
			// bytes.
			int ZONE_COUNT = ans.Command[2];
			int OFFSET = 3;//offset of Zone Number
			var result = new Dictionary<uint, Tuple<byte, bool, bool>>();
			for (int i = 0; i < ZONE_COUNT; ++i)
			{
				uint Number = ByteUtils.ConvertArrayToUInt32LH(ans.Command, OFFSET, 4);
				OFFSET += 4;
				byte Flags = ans.Command[OFFSET];
				OFFSET += 1;
				int EXTENT_COUNT = ans.Command[OFFSET];
				OFFSET += 1;
				bool isArmed = false;
				bool alarmStateIsPresent = false;
				for (int j = 0; j < EXTENT_COUNT; ++j)
				{
					uint InNumber = ByteUtils.ConvertArrayToUInt32LH(ans.Command, OFFSET, 4);
					// Only the remainder modulo 10000 is used to find the input; for example,
					// 10023 looks up input 23.
					InNumber = InNumber % 10000;
					OFFSET += 4;
					byte InState = ans.Command[OFFSET];
					OFFSET += 1;
					// Bit 0 of the zone flags is passed to every input of that zone.
					bool saved24H = (Flags & 0x01) > 0;
					var input = findObjectByAddress<Input>((int)InNumber);
					if (input != null)
					{
						input.UpdateIASState(InState, saved24H);
					}
					// The zone counts as armed when any of its inputs has the high state bit set.
					if ((InState & 0x80) > 0)
					{
						isArmed = true;
					}
					// The alarm flag needs the low seven bits equal to 2 with the high bit clear.
					if ((InState & 0x7f) == 0x02 && (InState & 0x80) == 0)//alarm & not armed
					{
						alarmStateIsPresent = true;
					}
				}
				// A zone number that appears twice keeps only its last record.
				result[Number] = Tuple.Create(Flags, isArmed, alarmStateIsPresent);
			}
			// All zones from this answer are passed to zone storage in a single event.
			ZoneStorage.Instance.OnNewEvent(new NewZoneStateReceivedEvent(_dataHolder.Params.Value.SourceId, result));
			return true;
		}
	}
}
