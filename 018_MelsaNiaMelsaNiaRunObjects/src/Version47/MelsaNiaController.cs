/*
 * Drives one controller link: it opens an optional SSH tunnel, then a MySQL connection, then a TCP
 * command channel, and records the link state in the shared data holder. Later calls poll a status
 * byte whose bits decide which groups of events and states to re-read, then run queued commands
 * and keep the clock and debug-log tables in order. The connect steps must run in that order,
 * because the database and TCP endpoints are taken from the tunnel's forwarded ports when SSH is
 * enabled. Any poll step that fails closes all connections and reports the link as lost.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Threading;
using Crypt;
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using MelsaNia.MelsaNiaRun.Channel;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Objects.IAS;
using MelsaNia.MelsaNiaRun.Objects.Misc;
using MelsaNia.MelsaNiaRun.Objects.Projection;
using MelsaNia.MelsaNiaRun.Objects.Version47.Child;
using MelsaNia.MelsaNiaRun.Objects.Version47.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.SnmpConnection;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version47 {
	public partial class MelsaNiaController : IVersionSpecific {
		/// <summary>
		/// Holds one pending access request: the card, the reader's unique id, the event code and
		/// type, and when the first key factor was sent.
		/// </summary>
		public class AccessRequestStruct {
			public string cardId;
			public int readerUniqueId;
			public int eventCode;
			public int eventType;
			public bool isFirstKeyFactorSent;
			public DateTime firstKeySendTime;
			public string nativeTime;
		}

		private readonly BaseChildFactory _childFactory = new BaseChildFactory();
		private const int DEACTIVATE_DEBUG_MODE_AFTER = 30;
		private const int READ_EVENT_COUNT = 50;
		private const int ADDRESS = 1;
		private const int TCP_DEFAULT_TIMEOUT = 2000;
		private const int MAX_NUMBER_OF_ATTEMTS = 3;
		private const int RESTART_CONTROLLER_TIMEOUT = 60;
		/// <summary>
		/// Upper bound for reader addresses used by this controller.
		/// </summary>
		private const int MAX_READER_ADDR = 12;
		/// <summary>
		/// Virtual reader numbers span 1000 to 1063 inclusive, which is 64 numbers.
		/// </summary>
		private const int MIN_VIRTUAL_READER_NUMBER = 1000;
		private const int MAX_VIRTUAL_READER_NUMBER = 1063;
		private const int TIME_UPDATE_INTERVAL_IN_HOURS = 4;
		private const int BUSY_LIMIT = 4;
		private const int APPLY_TIMEOUT = 3000;
		private SshTunnel _sshTunnel;
		private BaseChannel _comChannel;
		private MySqlConnection _dbConnection;
		private MelsaNiaState _state;
		private readonly MelsaNiaControllerDataHolder _dataHolder;
		private readonly MessageSenderWrapper _eventSender;
		/// <summary>
		/// Set by INIT or SET_PARAMS commands and by link-state changes; the next poll then
		/// refreshes every state group whatever the status byte says, and clears the flag.
		/// </summary>
		private bool _forceUpdateState = false;
		private IControllersDataQuery _controllersDataQuery;
		/// <summary>
		/// Null until the first expired-data cleanup in which both cleanup passes return true;
		/// cleanup then repeats only after 24 hours.
		/// </summary>
		private DateTime? _checkOldDebugLogsLastTime = null;
		private bool _fake_hw_reset = false;
		/// <summary>
		/// Row limit per query for both the debug read and the expired-row cleanup, so one call
		/// handles at most 50 rows per script.
		/// </summary>
		private const uint LIMIT_FOR_EXPIRED_DEBUG_RAWS = 50;
		private const int READ_EVENTS_TIMEOUT_SEC = 2;
		private const int DEFAULT_DELAY_DISCONNECTION_TIME = 5;
		private const int ALWAYS_NUMBER = 65534;
		private const int NEVER_NUMBER = 65535;
		private Dictionary<int, int> _userIdsAndHashesFromController = null;

		/// <summary>
		/// Maps reader action names to the command codes sent for them.
		/// </summary>
		private readonly Dictionary<string, int> READER_REACT_TO_CODE = new Dictionary<string, int>{
			{"OPEN_FOR_TIME", 160},
			{"OPEN", 0xB0},
			{"CLOSE", 0xC0},
			{"LOCK", 0xD0},
			{"UNLOCK", 0xD2}
		};

		private readonly Dictionary<int, string> _accessInEventCodeToDescr = new Dictionary<int, string>{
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

		private readonly List<AccessRequestStruct> _secondFactorWaitingList = new List<AccessRequestStruct>();
		private readonly List<AccessRequestStruct> _accessRequestList = new List<AccessRequestStruct>();
		private List<BaseChild> _children = new List<BaseChild>();
		private DateTime _lastUpdateTime = System.DateTime.Now;
		private DateTime _lastForcedEventUpdateTimeToKeepDbConnection = System.DateTime.Now;
		/// <summary>
		/// Starts true so the first poll reads events even when status bit 0 is clear.
		/// </summary>
		private bool _hasEventsToRead = true;
		private bool _autoReaderFwVersionUpdate = true;
		private List<string> _debugScriptIds = new List<string>();

		private ConcurrentDictionary<string, string> _readerAndUserActionToParam2 =
			new ConcurrentDictionary<string, string>();

		private readonly Dictionary<int, string> _specialInputNumber2Name = new Dictionary<int, string> {
			{1, "BAT"},
			{2, "AC"},
			{3, "TMP"},
			{4, "DR"},
		};

		private List<OnlineModeZoneRequest> _onlineModeRequests = new List<OnlineModeZoneRequest>();
		private List<OnlineModeZoneRequestToOperator> _onlineModeZoneRequestsToOperator = new List<OnlineModeZoneRequestToOperator>();
		private Dictionary<string, DateTime> _readerToLastDisarm = new Dictionary<string, DateTime>();
		/// <summary>
		/// Last value passed to delay disconnection; the default is 5.
		/// </summary>
		private int _lastDelayDisconnectionValue = DEFAULT_DELAY_DISCONNECTION_TIME;
		private Random _random = new Random();

		internal MelsaNiaController(
			MelsaNiaControllerDataHolder dataHolder, MessageSenderWrapper eventSender,
			IControllersDataQuery controllersDataQuery) {
			_dataHolder = dataHolder;
			_eventSender = eventSender;
			_controllersDataQuery = controllersDataQuery;
			DoorWasCracked = false;
		}

		/// <summary>
		/// Reads the TCP channel directly, so it reflects the socket and not the link state in the
		/// data holder.
		/// </summary>
		public bool Connected {
			get { return _comChannel.Connected; }
		}

		public bool? ChangeOnlineMode { get; set; }

		internal bool DoorWasCracked { get; private set; }

		/// <summary>
		/// Returns at once when the link is already set; a false from any step leaves the link
		/// state as that step reported it.
		/// </summary>
		public void StartCommunication() {
			if (_dataHolder.State == LinkState.LINK_SET) {
				return;
			}
			Program.Log.Info("Starting communication...");

			// Null means SSH is off, true means the tunnel is up, and false means it failed; only
			// false stops the sequence here.
			bool? secured = connectSshIfNeeded();

			if (secured.HasValue && secured.Value == false) {
				return;
			}

			if (!connectDb()) {
				return;
			}
			if (!connectTcp()) {
				return;
			}
			Program.Log.Info("Connection established successfully.");
			// Reports the link as secured only when a tunnel was actually started in this call.
			_dataHolder.UpdateState(LinkState.LINK_SET, _dataHolder.Updating,
									secured.HasValue && secured.Value == true ? Resources.ConnectionSecured : null);
		}


		/// <summary>
		/// Always stops any earlier tunnel first, so a reconnect never leaves two tunnels running;
		/// the private key may be stored in Base64 and is decoded before use.
		/// </summary>
		public bool?  connectSshIfNeeded() {
			safeCloseSSHTunnel();
			bool  use_ssh  = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");
			string private_key = _dataHolder.Params.Value.GetParam("_ssh_private_key");
			if (Base64.IsBase64(private_key)) {
				private_key = Base64.DecodeFrom64(private_key);
			}
			if (use_ssh) {
				Program.Log.Debug("Creating SSH tunnel...");
				_sshTunnel = new SshTunnel(
					_dataHolder.Params.Value.GetParam("_ip"),
					"NDRintll",_dataHolder.Params.Value.GetParamAsInt32("_ip_port"),
					_dataHolder.Params.Value.GetParamAsInt32("_db_port"), 80,
					private_key);

				string sshException;
				if (!_sshTunnel.Start(out sshException)) {
					// Cuts the exception text at "More information" so the state message holds
					// only the main reason; an index of 0 or 1 leaves the text unchanged.
					int moreInfo = sshException.IndexOf("More information");
					if (moreInfo > 1) {
						sshException = sshException.Substring(0, moreInfo).Trim();
					}
					Program.Log.FatalFormat("Failed to create SSH channel: {0}", sshException);
					_sshTunnel = null;
					_dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating,
						String.Format(Resources.FaildSSHConnection, sshException));
					Thread.Sleep(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", 2));
					return false;
				} else {
					Program.Log.Debug("SSH tunnel established successfully.");
					return true;
				}
			} else {
				Program.Log.Debug("SSH tunnel not required.");
				return null;
			}
		}

		/// <summary>
		/// Tries twice; success leaves the loop through the break, and a failure on the last
		/// attempt also drops the tunnel and reports LINK_LOST.
		/// </summary>
		public bool connectDb() {
			const int CONNECT_ATTEMPTS = 2;
			for (int ix = 1; ix <= CONNECT_ATTEMPTS; ++ix) {
				try {
					Program.Log.InfoFormat("DbChannel Connecting (attempt {0}/{1})...", ix, CONNECT_ATTEMPTS);
					_dbConnection = new MySqlConnection(buildConnectionString());
					_dbConnection.Open();
					Program.Log.Debug("DbChannel Connected.");
				} catch (Exception ex) {
					Program.Log.FatalFormat("Failed to connect to database. Exception: {0}", ex.Message);
					var sqlEx = ex as MySqlException;
					if (sqlEx != null) {
						// Numbers 0, 1045 and 1129 get a readable log line; any other server error
						// logs only its number.
						switch (sqlEx.Number) {
							case 0:
								Program.Log.Fatal("Cannot connect to server");
								break;
							case 1045:
								Program.Log.Fatal("Invalid username/password");
								break;
							case 1129:
								Program.Log.Fatal("Host is blocked because of many connection errors");
								break;
							default:
								Program.Log.FatalFormat("MySqlException.Number: {0}", sqlEx.Number);
								break;
						}
					}
					if (ix == CONNECT_ATTEMPTS) {
						safeCloseSSHTunnel();
						_dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating,
							String.Format("{0}. {1}: {2}",
								Resources.FailToConnectToDatabase,
								Resources.Reason,
								ex.Message));
						Thread.Sleep(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", 2));
						return false;
					}
					// Waits between attempts so the second try does not hit the server at once.
					Thread.Sleep(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", 2));
					continue;
				}
				break;
			}
			return true;
		}

		/// <summary>
		/// Only ChannelException is caught and cleaned up here; other exceptions from this block
		/// pass to the caller.
		/// </summary>
		public bool connectTcp() {
			bool use_ssh  = _dataHolder.Params.Value.GetParamAsBool("_use_ssh");
			try {
				_comChannel = new TcpChannel();
				var forCheck = _dataHolder.Params;
				if (forCheck == null) {
					return false;
				}
				if (forCheck.Value == null) {
					return false;
				}
				string host;
				int port;
				// With SSH the channel goes to the local end of the tunnel's TCP forward instead
				// of the configured address.
				if (use_ssh) {
					host = "127.0.0.1";
					port = _sshTunnel.SshPorts.TcpPort;
				} else {
					host = forCheck.Value.GetParam("_ip");
					port = forCheck.Value.GetParamAsInt32("_ip_port");
				}
				_comChannel.Settings = new TcpChannel.TcpSettings {
					Ip = host, 
					Port = port
				};
				_comChannel.Open(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", 5));
			} catch (ChannelException ex) {
				// Closes the database connection and tunnel opened by the earlier steps, so a
				// failed connect leaves nothing open.
				if (_dbConnection != null) {
					_dbConnection.Close();
				}
				safeCloseSSHTunnel();
				Program.Log.FatalFormat("Failed to open TCP communication port. Exception was thrown. {0}", ex);
				_dataHolder.UpdateState(LinkState.LINK_LOST, _dataHolder.Updating,
					String.Format("{0}. {1}: {2}", Resources.FailToConnectTcp, Resources.Reason, ex.Message));
				Thread.Sleep(_dataHolder.TryGetPositiveIntegerParam("_tcp_timeout", 2));
				return false;
			}
			return true;
		}

		private void safeCloseSSHTunnel() {
			if (_sshTunnel != null) {
				_sshTunnel.Stop();
				_sshTunnel = null;
			}
		}

		/// <summary>
		/// Does nothing unless the link is set or updating, so stopping twice does not raise a
		/// second link-lost.
		/// </summary>
		public void StopCommunication() {
			if (_dataHolder.State == LinkState.LINK_SET || _dataHolder.State == LinkState.UPDATING) {
				safeCloseAllConnectionsAndGenerateLinkLost(true);
			}
		}

		/// <summary>
		/// Each bit of the status byte asks for one refresh: bit 0 events, bits 1 and 4 readers, 2
		/// inputs, 3 outputs, 5 zones, 6 door groups and 7 fatal errors.
		/// </summary>
		public void ReadEventsAndUpdateStates() {
			byte readStatusByteResult;
			byte[] seqBytesToClearStatusByte;
			if (!readStatusByte(out readStatusByteResult, out seqBytesToClearStatusByte)) {
				Program.Log.Error("Failed to read status byte");
				safeCloseAllConnectionsAndGenerateLinkLost(true);
				return;
			}
			// Events are read when bit 0 is set, when an earlier read left more events, or when
			// more than 10 minutes have passed since the last forced read. For example, with
			// status 0x00 and 11 minutes since the last forced read, events are still read.
			if (BitUtils.GetBit(readStatusByteResult, 0) || _hasEventsToRead
				|| (DateTime.Now - _lastForcedEventUpdateTimeToKeepDbConnection).TotalMinutes > 10) {
				if (!readEvents()) {
					Program.Log.Error("Failed to read events or update states.");
					safeCloseAllConnectionsAndGenerateLinkLost(true);
					return;
				}
			}

			// Children get the parent state on every poll, even when nothing changed.
			_children.ForEach( ch => ch.ParentStateUpdated(_dataHolder.State));

			if (_forceUpdateState || BitUtils.GetBit(readStatusByteResult, 1) || BitUtils.GetBit(readStatusByteResult,
					4)) {
				if (!updateReadersStates()) {
					Program.Log.Error("Failed to update readers states");
					safeCloseAllConnectionsAndGenerateLinkLost(true);
					return;
				}
			}

			if (_forceUpdateState || BitUtils.GetBit(readStatusByteResult, 2)) {
				if (!updateInputsStates()) {
					Program.Log.Error("Failed to update inputs states");
					safeCloseAllConnectionsAndGenerateLinkLost(true);
					return;
				}
			}

			if (_forceUpdateState || BitUtils.GetBit(readStatusByteResult, 3)) {
				if (!updateOutputsStates()) {
					Program.Log.Error("Failed to update outputs states");
					safeCloseAllConnectionsAndGenerateLinkLost(true);
					return;
				}
			}

			// A failure from here on closes the link but does not return, so the later steps still
			// run.
			if (_forceUpdateState || BitUtils.GetBit(readStatusByteResult, 5)) {
				if (!updateZonesStates()) {
					Program.Log.Error("Failed to update zones states");
					safeCloseAllConnectionsAndGenerateLinkLost(true);
				}
			}

			if (_forceUpdateState || BitUtils.GetBit(readStatusByteResult, 6)) {
				if (!updateEvriDorsStates()) {
					Program.Log.Error("Failed to update KONE states");
					safeCloseAllConnectionsAndGenerateLinkLost(true);
				}
			}

			if (_forceUpdateState || BitUtils.GetBit(readStatusByteResult, 7)) {
				readFatalErrors(Scripts.Inst.GetScriptIds());
			}

			// Cleared only after all groups ran, so a forced refresh covers every group once.
			_forceUpdateState = false;

			// A zero status is not cleared, which saves a round trip; otherwise the sequence bytes
			// from the read are sent back to clear it.
			if (readStatusByteResult != 0 && !clearStatusByte(seqBytesToClearStatusByte)) {
				Program.Log.Error("Failed to clear status byte");
				safeCloseAllConnectionsAndGenerateLinkLost(true);
			}
		}

		/// <summary>
		/// With SSH on, the host is loopback and the port is the tunnel's database forward; a
		/// missing tunnel throws, and connectDb counts that as a failed attempt.
		/// </summary>
		private string buildConnectionString() {
			const string database = "dbNAS";
			const string user = "dbUser";
			const string password = "<db-password>";
			DRAREREX.Misc.Msg param = _dataHolder.Params.Value;
			string host, port;
			if (param.GetParamAsBool("_use_ssh")) {
				host = "127.0.0.1";
				if (_sshTunnel == null) {
					throw new Exception("Initialization error! Reconnect...");
				}
				port = _sshTunnel.SshPorts.DbPort.ToString();
			} else {
				host = param.GetParam("_ip");
				port = param.GetParam("_db_port");
			}
			// Falls back to 15 seconds for connecting and 30 for commands when the parameters are
			// missing or not positive.
			int conn_timeout = _dataHolder.TryGetPositiveIntegerParam("_db_conn_timeout", 15);
			int command_timeout = _dataHolder.TryGetPositiveIntegerParam("_db_command_timeout", DEACTIVATE_DEBUG_MODE_AFTER);
			return string.Format(
				"SERVER={0};PORT={1};DATABASE={2};UID={3};PASSWORD={4};" +
				"Connection Timeout={5};default command timeout={6};SslMode=None;",
				host, port, database, user, password, conn_timeout, command_timeout);
		}

		private bool clearStatusByte(Byte[] SEQ) {
			ClearStatusBytePacket clearStatusByte = new ClearStatusBytePacket(ADDRESS, SEQ);
			return executeCommand(clearStatusByte, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel) != null;
		}

		/// <summary>
		/// A response needs at least three bytes: byte 0 is the status, and bytes 1 and 2 form the
		/// sequence that clearStatusByte must echo.
		/// </summary>
		private bool readStatusByte(out Byte statusByte, out Byte[] SEQ) {
			ReadStatusBytePacket readStatusBytePacket = new ReadStatusBytePacket(ADDRESS);
			var packet = executeCommand(readStatusBytePacket, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel);
			if (packet == null || packet.Command.Length  < 3) {
				statusByte = 0;
				SEQ = null;
				return false;
			}

			statusByte = packet.Command[0];
			SEQ = new Byte[]{packet.Command[1], packet.Command[2]};
			return true;
		}

		/// <summary>
		/// Drains the whole react queue in one call; each react is sent to its handler by source
		/// type.
		/// </summary>
		public void ExecuteCommands() {
			Queue<DRAREREX.Misc.Msg> reactsToSaveForLater = new Queue<DRAREREX.Misc.Msg>();
			DRAREREX.Misc.Msg react;
			while (_dataHolder.Reacts.TryDequeue(out react)) {
				// These actions change configuration, so the next poll refreshes every state
				// group.
				if (react.Action == "INIT" || react.Action == "SET_PARAMS") {
					_forceUpdateState = true;
				}
				try {
					switch (react.SourceType) {
						case "MELSANIA":
							// A controller react that cannot run now is set aside and not
							// re-queued at once, which would make this loop dequeue it again
							// forever.
							if (handleControllerReact(react)) {
								break;
							}
							Program.Log.InfoFormat("Saving react to execute after connection restored: {0}", react.ToString());
							reactsToSaveForLater.Enqueue(react);
							break;
						case "MELSANIA_READER":
							handleReaderReact(react);
							break;
						case "MELSANIA_INPUT":
							handleInputReact(react);
							break;
						case "MELSANIA_OUTPUT":
							handleOutputReact(react);
							break;
						case "MELSANIA_IO16":
							handleIoxWindaReact(react);
							break;
						case "MELSANIA_VIRTUAL_READER":
							handleVirtualReaderReact(react);
							break;
						case "MELSANIA_IO16_INPUT":
							handleIO16InputReact(react);
							break;
						case "MELSANIA_ZONE":
							handleZoneReact(react);
							break;
						case "MELSANIA_KONE_GROUP":
							handleKoneGroupReact(react);
							break;
						case "CYROVEX_SCRIPT":
							handleScriptReact(react);
							break;
					}
				} catch (Exception ex) {
					Program.Log.ErrorFormat("Failed to execute command. Msg: {0} Exception: {1}",  react, ex);
					_dataHolder.SendCommandResult(react, false, null, ex.Message);
				}
			}
			// Put back in their original order, so they run first in the next call.
			while (reactsToSaveForLater.Count > 0) {
				_dataHolder.Reacts.Enqueue(reactsToSaveForLater.Dequeue());
			}

			// After a batch on a live link, the disconnection delay goes back to its default.
			if (_dataHolder.State == LinkState.LINK_SET) {
				restoreDelayDisconnectionToDefault();
			}
		}

		/// <summary>
		/// Runs at most one delayed react per call; its failure is reported like a queued react's.
		/// </summary>
		public void ExecuteDelayedReacts() {
			DelayedReact delayedReact;
			if (_dataHolder.TryGetDelayedReact(out delayedReact)) {
				try {
					handleControllerReact(delayedReact.Command);
				} catch (Exception ex) {
					Program.Log.ErrorFormat("Failed to execute delayed react. Msg: {0} Exception: {1}",  delayedReact.Command,
						ex);
					_dataHolder.SendCommandResult(delayedReact.Command, false, null, ex.Message);
				}
			}
		}

		/// <summary>
		/// Builds the state list from the last read controller flags, the updating flag and the
		/// link state.
		/// </summary>
		public void SendStateToIntellect() {
			List<string> states = new List<string>();
			if (_state.Ac) {
				states.Add("AC");
			}
			if (_state.Bat) {
				states.Add("BAT");
			}
			if (_state.Dr) {
				states.Add("DR");
			}
			if (_state.Tmp) {
				states.Add("TMP");
			}
			if (_state.Dec) {
				states.Add("DEC_OFF");
			}
			if (_dataHolder.Updating) {
				states.Add("UPDATING");
			}
			states.Add(_dataHolder.State.ToString());
			List<string> statesToSend;
			// When only the link state is present it is sent alone; otherwise LINK_SET is dropped.
			// For example, AC plus LINK_SET sends just "AC", while AC plus LINK_LOST sends both.
			if (states.Count == 1) {
				statesToSend = states;
			} else {
				statesToSend = new List<string>();
				statesToSend = states.FindAll(v => v != LinkState.LINK_SET.ToString());
			}

			// Turns LINK_SET into LINK_SET_SECURED only while a tunnel object exists.
			if (_dataHolder.Params.Value.GetParamAsBool("_use_ssh") && _sshTunnel !=null ) {
				statesToSend = statesToSend.Select(s =>
											s.Replace(LinkState.LINK_SET.ToString(),
													LinkState.LINK_SET_SECURED.ToString())).ToList();
			}
			StatesManager.Inst.UpdateState(_dataHolder.Params.Value.SourceType,
				_dataHolder.Params.Value.SourceId, statesToSend.ToArray());
		}

		/// <summary>
		/// Extends the disconnection delay first so the time write and the description read both
		/// fit; a failure in either is sent as an error message and does not stop the other.
		/// </summary>
		private void sendTimeAndReadDescription() {
			Thread.Sleep(250);
			delayDissconnection(DEACTIVATE_DEBUG_MODE_AFTER, false);
			if(sendTime()) {
				Program.Log.InfoFormat("sendTime success");
			} else {
				_dataHolder.SendErrorMessage(Resources.FailUpdateTime);
			}
			Thread.Sleep(250);
			if (readDescriptionFromController()) {
				Program.Log.InfoFormat("readDescriptionFromController success");
			} else {
				_dataHolder.SendErrorMessage(Resources.FailReadDescription);
			}
		}

		/// <summary>
		/// A new LINK_SET pushes the time and reads the description before children, the site
		/// manager and zone storage learn of the change.
		/// </summary>
		public void OnLinkStateChanged() {
			if (_dataHolder.State == LinkState.LINK_SET) {
				sendTimeAndReadDescription();
			}

			foreach (BaseChild ch in _children) {
				ch.ParentStateUpdated( _dataHolder.State);
			}

			SiteManager sm = ListOfSiteManagers.Instance.FindByControllerId(_dataHolder.Params.Value);
			if (sm != null) {
				if (_dataHolder.State == LinkState.LINK_SET) {
					sm.OnControllerConnected();
				} else {
					sm.OnControllerDisconnected();
				}
			}

			ZoneStorage.Instance
				.OnNewEvent(new ControllerLinkStateChangedEvent(_dataHolder.Params.Value.SourceId, _dataHolder.State));

			// Forces a full state refresh on the next poll after any link change.
			_forceUpdateState = true;
		}

		public List<string> GetConnectionRelatedParameters() {
			return new List<string> {"_ip", "_ip_port", "_db_port", "_disable_connection"};
		}

		/// <summary>
		/// With the fake reset flag set, every call goes the reset path. Otherwise the time is sent
		/// once more than 4 hours have passed; for example, last update at 08:00 and now 12:01
		/// sends it.
		/// </summary>
		public void UpdateDateTimeIfNeeded() {
			if (_fake_hw_reset) {
				UpdateDateTimeWithFakeHwReset();
				return;
			}

			if ((DateTime.Now - _lastUpdateTime).TotalHours > TIME_UPDATE_INTERVAL_IN_HOURS) {
				if(sendTime()) {
					Program.Log.Info("Time updated in silent mode");
				}
				else {
					Program.Log.Warn("Failed to update time in silent mode.");
				}
				// Reset even after a failure, so the next try waits another full interval.
				_lastUpdateTime = DateTime.Now;
			}
		}

		/// <summary>
		/// Sends the time, then writes 101 into one row of the script settings table and waits for
		/// another field to change, and reports the outcome as SEND_TIME.
		/// </summary>
		public void UpdateDateTimeWithFakeHwReset() {
			if(!_fake_hw_reset) {
				return;
			}
			delayDissconnection(DEACTIVATE_DEBUG_MODE_AFTER, true);
			if(sendTime()) {
				Program.Log.Info("Time updated after receiving event with time from the future");
				Thread.Sleep(1000);
				UpdateAndWaitResult result = updateFieldAndWaitUntilChanged("gc_scripts", "paramValue3",
					     101, "paramValue1", "nas_mode", 30000, 0);
				// Starts as CMD_FAIL; only the Success result turns it into CMD_DONE, so timeout
				// and failure both send CMD_FAIL.
				var resultMsg = new Msg(_dataHolder.Params.Value.SourceType,_dataHolder.Params.Value.SourceId,"CMD_FAIL");

				switch (result) {
					case UpdateAndWaitResult.Timeout:
					case UpdateAndWaitResult.Failure:
						Program.Log.WarnFormat("Failed FAKE_HW_RESET. Result: {0}", result.ToString());
						break;
					case UpdateAndWaitResult.Success:
						Program.Log.Debug("FAKE_HW_RESET was done successfully");
						resultMsg.Action = "CMD_DONE";
						break;
				}
				resultMsg.SetParam("param0", "SEND_TIME");
				_eventSender.SendEvent(resultMsg);
			}
			else {
				Program.Log.Warn("Failed to update time in UpdateDateTimeWithFakeHwReset");
			}
			_lastUpdateTime = DateTime.Now;
			// The long disconnection delay from the start is set back to the default whether the
			// time send worked or not.
			delayDissconnection(DEFAULT_DELAY_DISCONNECTION_TIME, true);
		}

		/// <summary>
		/// Each call forwards up to 50 debug rows for scripts in debug mode, oldest id first, then
		/// deletes those ids, so the next call gets the next batch.
		/// </summary>
		public void ReadDebugInfo() {
			checkIfItsTimeToDisableDebugMode();
			checkExpiredDebugData();
			if(_debugScriptIds.Count == 0) {
				return;
			}
			readFatalErrors(_debugScriptIds);
			string filterForDebugSelect = buildWhereClause("fileName", _debugScriptIds);
			MySqlCommand commandSelect = _dbConnection.CreateCommand();
			commandSelect.CommandText = string.Format("SELECT {0},{1},{2},{3},{4} FROM {5} {6} ORDER BY {7} LIMIT {8}",
				"id","time","fileName","line","message",
				"jsDebug", filterForDebugSelect,
				"id",LIMIT_FOR_EXPIRED_DEBUG_RAWS);
			try {
				List<string> idsToDelete = new List<string>();
				using(var debugDataReader = commandSelect.ExecuteReader()) {
					while (debugDataReader.Read()) {
						idsToDelete.Add(debugDataReader["id"].ToString());
						Msg debugMessage = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId,
							"JS_DEBUG_ROW");
						// Angle brackets in the text become curly braces before it is sent.
						debugMessage.SetParam("message", debugDataReader["message"].ToString().Replace('<', '{').Replace('>', '}'));
						debugMessage.SetParam("filename_script_id", debugDataReader["fileName"].ToString());
						debugMessage.SetParam("line", debugDataReader["line"].ToString());
						debugMessage.SetParam("datetime", debugDataReader.GetDateTime("time").ToString("yyyy-MM-dd HH:mm:ss.fff"));
						_eventSender.SendEvent(debugMessage);
					}
				}

				// Now delete the rows
				if(idsToDelete.Count > 0) {
					commandSelect = _dbConnection.CreateCommand();
					commandSelect.CommandText = string.Format("DELETE FROM {0} {1}","jsDebug", buildWhereClause("id", idsToDelete));
					commandSelect.ExecuteNonQuery();
				}
			}
			catch (Exception nextEx) {
				Program.Log.InfoFormat("Failed to read Active state from the controller. Query: {0} Exception: {1}",
					commandSelect.CommandText, nextEx.Message);
			}
		}

		/// <summary>
		/// Math.Abs makes activation times in the future count too; any script active for more than
		/// 30 days gets an update that sets _debug_mode to 0.
		/// </summary>
		private void checkIfItsTimeToDisableDebugMode() {
			Scripts.Inst.GetScriptIds().ForEach(scriptId => {
				Script param = Scripts.Inst.GetParams(scriptId);
				if (param == null) {
					return;
				}
				var whenStarted = param.GetWhenDebugModeWasActivated();
				if (!whenStarted .HasValue) {
					return;
				}
				if(Math.Abs((DateTime.Now - whenStarted.Value).TotalDays) > 30) {
					Msg setDebugModeOffMessage = CoreMessageHelper.GetUpdateObjectMessage("CYROVEX_SCRIPT", scriptId,
					                                                   new Dictionary<string, object> {
						                                                   {"_debug_mode", 0}
					                                                   });
					Program.Log.InfoFormat("Debug mode activated longer than {0} days. ScriptId: {1}", DEACTIVATE_DEBUG_MODE_AFTER, scriptId);
					_eventSender.SendEvent(setDebugModeOffMessage);
				}
			});
		}

		/// <summary>
		/// Runs at most once per 24 hours, after a pass in which both cleanups return true; the
		/// single &amp; runs both even when the first fails.
		/// </summary>
		private void checkExpiredDebugData() {
			if(_checkOldDebugLogsLastTime.HasValue && (DateTime.Now - _checkOldDebugLogsLastTime.Value).TotalHours < 24) {
				return;
			}
			if(checkExpiredDebugLogs() & checkExpiredFatalErrors()) {
				_checkOldDebugLogsLastTime = DateTime.Now;
			}
		}

		/// <summary>
		/// For each script, removes up to 50 rows older than its _remove_older_than days, logs each
		/// removed row and tells the operator how many went.
		/// </summary>
		private bool checkExpiredDebugLogs() {
			bool result = true;
			foreach (string scriptId in Scripts.Inst.GetScriptIds()) {
				Script scriptParams = Scripts.Inst.GetParams(scriptId);
				if (scriptParams == null) {
					continue;
				}
				int removeOlder = scriptParams.GetParamInt("_remove_older_than");
				MySqlCommand commandSelect = _dbConnection.CreateCommand();
				// The script id goes in as a parameter, while table, column and day count are
				// formatted into the text.
				commandSelect.CommandText = string.Format("SELECT * FROM {0} WHERE {4} = @scriptId AND TIMESTAMPDIFF(DAY, {1}, NOW()) > {2} ORDER BY {1} LIMIT {3}",
					"jsDebug", "time", removeOlder, LIMIT_FOR_EXPIRED_DEBUG_RAWS, "fileName");
				commandSelect.Parameters.AddWithValue("@scriptId", scriptId);
				List<Tuple<string, string, string, string, string>> deletedRows = new List<Tuple<string, string, string, string, string>>();
				try {
					List<string> deletedIds = new List<string>();
					using(var debugDataReader = commandSelect.ExecuteReader()) {
						while(debugDataReader.Read()) {
							deletedRows.Add(new Tuple<string, string, string, string, string>(
								                  debugDataReader["id"].ToString(), debugDataReader["time"].ToString(),
								                  debugDataReader["fileName"].ToString(), debugDataReader["line"].ToString(),
								                  debugDataReader["message"].ToString()
							                  )
							);
							deletedIds.Add(debugDataReader["id"].ToString());
						}
					}
					if(deletedIds.Count > 0) {
						string filter = buildWhereClause("id",deletedIds);
						commandSelect.CommandText = string.Format("DELETE FROM {0} {1}","jsDebug", filter);
						commandSelect.ExecuteNonQuery();
					}
				}
				catch (Exception nextEx) {
					Program.Log.InfoFormat("Failed to check expired debug data. Ex: {0}", nextEx.ToString());
					// A database error stops the whole pass, so scripts after this one wait for
					// the next call.
					return false;
				}

				deletedRows.ForEach(item => {
					Program.Log.InfoFormat("Expired raw from {0} was removed. Data: {1}|{2}|{3}|{4}|{5}",
						"jsDebug", item.Item1, item.Item2, item.Item3, item.Item4, item.Item5);
				});

				// Оповестим оператора о том, что удалены старые отладчники и их кол-во.
				if(deletedRows.Count > 0) {
					string operatorMessage = string.Format("{0} raws from {1} related to script {2} were removed", deletedRows.Count, "jsDebug", scriptId);
					Msg msgForOperator = new Msg(_dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, "INFO");
					msgForOperator.SetParam("param0", operatorMessage);
					_eventSender.SendEvent(msgForOperator);
				}
				// No rows or exactly 50 keeps the result true; any other count, for example 12,
				// makes it false, so the 24-hour mark is not set and the check runs again on the
				// next call.
				if(deletedRows.Count != 0 && deletedRows.Count != LIMIT_FOR_EXPIRED_DEBUG_RAWS) {
					result = false;
				}
			}
			return result;
		}
	}
}
