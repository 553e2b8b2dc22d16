/*
 * Drives one access-control controller over UDP for a tree object. It reads its settings, opens
 * the connection, turns incoming messages into queued controller tasks and reports each outcome as
 * event messages. Two SQL CE stores created on first init hold the same association tables: the
 * intellect store is read when command lists are built, and the device store is updated after the
 * controller accepts commands and is read when controller events are converted. Access data
 * reaches the controller through writeData, which reads the controller status for its RAM map,
 * asks the AcsManager for a command list, then runs the whole list in one queued task. A
 * CommandManager key is added before each long write and removed when its task ends; when Add
 * returns false the request is dropped.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DRAREREX.Misc;
using abc_2_run.Communication;
using abc_2_run.Intellect.Utils;
using abc_2_run.abc_2_run.Properties;
using JaldeRen;
using JaldeRen.Storage;
using JaldeRen.Storage.Database;
using JaldeRen.Storage.Database.Silent;
using JaldeRen.Storage.Database.Cashed;
using JaldeRen.Storage.Database.SqlCe;

namespace abc_2_run.Intellect.Objects
{
	/// <summary>
	/// The code relies on a call order: the constructor subscribes to SprParser, onFirstInit
	/// creates both stores, and onParamsChanged builds and starts the connection. Message handlers,
	/// dynamic callbacks and onDisableDeleteOrRelease use _abcAsynchConnection and the stores
	/// without null checks, so they depend on those steps having run.
	/// </summary>
	class Abc2IntellectObject : CommonTreeBase
	{
		/// <summary>
		/// Last state sent with sendSetState. abcAsynchConnectionStatus compares each new status
		/// against it, so a repeated status is not sent again.
		/// </summary>
		ObjectState _state = new ObjectState();
		/// <summary>
		/// Mirror of what the controller was actually given. It is written only after a controller
		/// call succeeds and is read when controller events are turned into messages.
		/// </summary>
		SilentDatabase _deviceAssociationStorage;
		#region common
		/// <summary>
		/// Exposes the device store through the IDatabase interface for code outside the class.
		/// </summary>
		internal IDatabase DeviceAssociationStorage { get { return _deviceAssociationStorage; } }

		/// <summary>
		/// Recreated on every onParamsChanged. All controller work except SET_IP goes through its
		/// AddCommandTask queue.
		/// </summary>
		IAbcAsynchConnection _abcAsynchConnection;
		/// <summary>
		/// Provides the IDataProvider that AcsManager reads when building command lists. Its card
		/// table is emptied as soon as a RAM map write is accepted for processing.
		/// </summary>
		SilentDatabase _intellectAssociationStorage;
		

		/// <summary>
		/// Holds IPAddress.Any until onParamsChanged reads the parameter, and falls back to it when
		/// that read yields null.
		/// </summary>
		IPAddress _commandIPAddress;
		ushort _commandPort;
		/// <summary>
		/// RAM map taken from parameters and used only by WRITE_RAM_MAP. writeData uses the map
		/// reported in the controller status instead.
		/// </summary>
		byte _ramMap;
		/// <summary>
		/// When false, all three SprParser dynamic callbacks return at once.
		/// </summary>
		bool _dynamic;
		/// <summary>
		/// When false, events that the connection reports as unhandled are dropped.
		/// </summary>
		bool _unhandledEvents;
		/// <summary>
		/// Both the id and the timeout are used only by setIp.
		/// </summary>
		ushort _abcId;
		int _setIpTimeout;

		/// <summary>
		/// These flags are set only in onParamsChanged and can be read outside the class. This
		/// object is passed to ConfigBuilder.Build when WRITE_CONFIG runs.
		/// </summary>
		internal bool UsartLine0 { get; private set; }
		internal bool UsartLine1 { get; private set; }
		internal bool FireSensorControl { get; private set; }
		internal bool FireSensorZoneType { get; private set; }
		internal bool FireSensorAlarmDeactivateSource { get; private set; }
		internal bool FireSensorAlarmReactionType { get; private set; }
		internal bool AutoCorrectSeasonTime { get; private set; }
		/// <summary>
		/// Raised from abcAsynchConnectionReseiveEvents. onFirstInit attaches receiveEvent, which
		/// sets IsHandled on the event args when it converts an event.
		/// </summary>
		internal event EventHandler<AbcReceiveEventEventArgs> ReceiveEvent;
		/// <summary>
		/// Forwards reader status from the current connection to subscribers.
		/// </summary>
		internal event EventHandler<AbcReaderStatusEventArgs> ReaderSatus;

		/// <summary>
		/// The AcsManager and CommandManager are created once here. They keep their state when
		/// onParamsChanged replaces the connection.
		/// </summary>
		internal Abc2IntellectObject(string id, CreateChildDelegate createChild)
			: base(id, createChild, true)
		{
			_commandIPAddress = IPAddress.Any;
			_acsManager = new AcsManager();
			_commandManager = new CommandManager();

			// SPR события
			SprParser.Get().OnTimeZoneDynamic += abc2IntellectObjectOnTimeZoneDynamic;
			// The same SprParser.Get() instance is used here, in onInit and in onMessage. Each
			// handler registered here does nothing unless _dynamic is set.
			SprParser.Get().OnLevelDynamic += abc2IntellectObjectOnLevelDynamic;
			SprParser.Get().OnUserDynamic += abc2IntellectObjectOnUserDynamic;
			
		}

		/// <summary>
		/// Loads the time zone, access level, account, department and holiday sections of the init
		/// message into SprParser, then runs the base handling.
		/// </summary>
		protected override void onInit(Msg message)
		{
			SprParser.Get().ParseSPRConfig(
							message,
							"time_zones",
							"access_levels",
							"accounts",
							"departments",
							"holidays");
			base.onInit(message);
		}

		/// <summary>
		/// Creates the folder abc_2 under the startup path and places both stores in it. File names
		/// use CoreType and CoreId in lower case, so objects with different ids get separate files.
		/// For example, CoreType "ABC2" and CoreId "7" give abc2_7_intellect.sdf and
		/// abc2_7_device.sdf.
		/// </summary>
		protected override void onFirstInit(Msg msg)
		{
			// Attached here rather than in onParamsChanged because ReceiveEvent belongs to this
			// object and outlives each connection.
			ReceiveEvent += receiveEvent;

			const string DATABASE_DIRECTORY = "abc_2";

			var appPath = String.Format("{0}\\{1}", Application.StartupPath, DATABASE_DIRECTORY);

			// If the folder cannot be created, INTERNAL_MODULE_ERROR is sent and execution still
			// continues to the store setup below.
			try {
				Directory.CreateDirectory(appPath);
			}
			catch ( Exception ex ) {
				sendEventMessage("INTERNAL_MODULE_ERROR", ex.Message);
			}

			var dbIntellect = String.Format(
								"Data Source = {0}\\{1}_{2}_intellect.sdf",
							appPath,
								CoreType.ToLower(),
								CoreId.ToLower());

			// A SqlCeDatabase is wrapped in a CachedDatabase and then in a SilentDatabase. Errors
			// raised through the Exception event wired next are forwarded as
			// INTERNAL_MODULE_ERROR.
			_intellectAssociationStorage = new SilentDatabase(new CachedDatabase(new SqlCeDatabase(dbIntellect), true), true);
			_intellectAssociationStorage.Exception += associationStorageException;

			_intellectAssociationStorage.Create();
			// Each association table gets an intellect-side index and a device-side index, and the
			// card table also gets a position index. The device store below is built with the
			// identical layout.
			using ( var connection = _intellectAssociationStorage.CreateConnection() ) {
				
				connection.Open();

				connection.CreateTable<TimeZoneAssociation>();
				connection.GetTable<TimeZoneAssociation>().CreateIndex<TimeZoneIntellectIndex>();
				connection.GetTable<TimeZoneAssociation>().CreateIndex<TimeZoneDeviceIndex>();

				connection.CreateTable<AccessLevelAssociation>();
				connection.GetTable<AccessLevelAssociation>().CreateIndex<AccessLevelIntellectIndex>();
				connection.GetTable<AccessLevelAssociation>().CreateIndex<AccessLevelDeviceIndex>();

				connection.CreateTable<CardAssociation>();
				connection.GetTable<CardAssociation>().CreateIndex<CardIntellectIndex>();
				connection.GetTable<CardAssociation>().CreateIndex<CardDeviceIndex>();
				connection.GetTable<CardAssociation>().CreateIndex<CardPositionDeviceIndex>();
			}

			var dbDevice = String.Format(
								"Data Source = {0}\\{1}_{2}_device.sdf",
							appPath,
								CoreType.ToLower(),
								CoreId.ToLower());

			// Same layout as the intellect store, so the same association records can be added to
			// either store.
			_deviceAssociationStorage = new SilentDatabase(new CachedDatabase(new SqlCeDatabase(dbDevice), true), true);
			_deviceAssociationStorage.Exception += associationStorageException;

			_deviceAssociationStorage.Create();
			using (var connection = _deviceAssociationStorage.CreateConnection() ) {
				connection.Open();

				connection.CreateTable<TimeZoneAssociation>();
				connection.GetTable<TimeZoneAssociation>().CreateIndex<TimeZoneIntellectIndex>();
				connection.GetTable<TimeZoneAssociation>().CreateIndex<TimeZoneDeviceIndex>();

				connection.CreateTable<AccessLevelAssociation>();
				connection.GetTable<AccessLevelAssociation>().CreateIndex<AccessLevelIntellectIndex>();
				connection.GetTable<AccessLevelAssociation>().CreateIndex<AccessLevelDeviceIndex>();

				connection.CreateTable<CardAssociation>();
				connection.GetTable<CardAssociation>().CreateIndex<CardIntellectIndex>();
				connection.GetTable<CardAssociation>().CreateIndex<CardDeviceIndex>();
				connection.GetTable<CardAssociation>().CreateIndex<CardPositionDeviceIndex>();
			}
		}

		/// <summary>
		/// Replaces the connection whenever parameters change. Handlers are detached from the
		/// stopped connection so that it no longer calls into this object, and a new connection is
		/// built from the current parameters.
		/// </summary>
		protected override void onParamsChanged()
		{
			if ( _abcAsynchConnection != null ) {
				_abcAsynchConnection.Stop();
				_abcAsynchConnection.Connected -= abcAsynchConnectionConnected;
				_abcAsynchConnection.Disconnected -= abcAsynchConnectionDisconnected;
				_abcAsynchConnection.ReseiveEvents -= abcAsynchConnectionReseiveEvents;
				_abcAsynchConnection.UnhandledReseiveEvents -= abcAsynchConnectionUnhandledReseiveEvents;
				_abcAsynchConnection.Status -= abcAsynchConnectionStatus;
				_abcAsynchConnection.ReaderStatus -= abcAsynchConnectionReaderStatus;

			}

			// Command and event traffic use separate UDP ports. The controller version is passed
			// only into connection creation.
			_commandIPAddress = DrarerexParams.GetParamAs<IPAddress>("_udp_address", IPAddress.Parse) ?? IPAddress.Any;
			_commandPort = DrarerexParams.GetParamAs<ushort>("_udp_command_port", Convert.ToUInt16);
			var eventPort = DrarerexParams.GetParamAs<ushort>("_udp_event_port", Convert.ToUInt16);
			var controllerVersion = DrarerexParams.GetParamAsByte("_controller_version");
			_ramMap = DrarerexParams.GetParamAsByte("_ram_map");
			// Stored on the AcsManager, which WriteAll and the dynamic updates use when building
			// commands.
			_acsManager.WriteExpiredCard = DrarerexParams.GetParamAsBool("_write_expired_card");
			_dynamic = DrarerexParams.GetParamAsBool("_dynamic");
			_unhandledEvents = DrarerexParams.GetParamAsBool("_unhandled_events");

			// The id is parsed with ushort.Parse, while the other numeric parameters use their own
			// converters.
			_abcId = DrarerexParams.GetParamAs<ushort>("_abc_id", ushort.Parse);
			_setIpTimeout = DrarerexParams.GetParamAsInt32("_set_ip_timeout");

			UsartLine0 = DrarerexParams.GetParamAsBool("_usart_use_line0");
			UsartLine1 = DrarerexParams.GetParamAsBool("_usart_use_line1");
			FireSensorControl = DrarerexParams.GetParamAsBool("_fire_sensor_use");
			FireSensorZoneType = DrarerexParams.GetParamAsBool("_fire_sensor_normaly_open");
			FireSensorAlarmDeactivateSource = DrarerexParams.GetParamAsBool("_fire_sensor_deactivate_by_operator");
			FireSensorAlarmReactionType = DrarerexParams.GetParamAsBool("_fire_sensor_unlock_individually");
			AutoCorrectSeasonTime = DrarerexParams.GetParamAsBool("_auto_correct_season_time");
			
			// Command and event traffic each get their own loggers. Events come back through the
			// handlers attached below.
			_abcAsynchConnection = AbcAsynchConnection.CreateUdpAsynchConnection(
													_commandIPAddress,
													_commandPort,
													eventPort,
													controllerVersion,
													new Logger("COMMAND"),
													new Logger("EVENT"),
													new Logger("COMMAND"),
													new Logger("EVENT"));

			_abcAsynchConnection.Connected += abcAsynchConnectionConnected;
			_abcAsynchConnection.Disconnected += abcAsynchConnectionDisconnected;
			_abcAsynchConnection.ReseiveEvents += abcAsynchConnectionReseiveEvents;
			_abcAsynchConnection.UnhandledReseiveEvents += abcAsynchConnectionUnhandledReseiveEvents;
			_abcAsynchConnection.Status += abcAsynchConnectionStatus;
			_abcAsynchConnection.ReaderStatus += abcAsynchConnectionReaderStatus;

			// Start is called only after every handler is attached, so events raised as soon as
			// the connection starts still reach this object.
			_abcAsynchConnection.Start();
		}

		/// <summary>
		/// Known actions start controller operations. Any other action goes to SprParser.OnDynamic
		/// together with this object's MessageSender.
		/// </summary>
		protected override void onMessage(Msg msg)
		{
			switch ( msg.Action ) {
				case "SET_IP":
					setIp(msg);
					break;
				case "WRITE_DATE_TIME":
					writeDateTime(msg);
					break;
				case "WRITE_RAM_MAP":
					writeRamMap(msg);
					break;
				case "WRITE_CONFIG":
					writeConfig(msg);
					break;
				case "WRITE_ACS":
					writeAcs(msg);
					break;
				case "FIRE_ALARM_DEACTIVATE":
					fireAlarmDeactivate(msg);
					break;
				default:
					SprParser.Get().OnDynamic(msg, this.MessageSender);
					break;
			}
		}

		/// <summary>
		/// The settings are copied into locals before the task starts, so a later onParamsChanged
		/// cannot change the values this call uses. The call runs on its own task through
		/// AbcUdpConnection.SetIp, outside the connection's command queue. A true result sends
		/// SET_IP_SUCCESS, a false result sends SET_IP_FAIL with no text, and an exception sends
		/// SET_IP_FAIL with its message.
		/// </summary>
		void setIp(Msg msg)
		{
			var abcId = _abcId;
			var remotePort = _commandPort;
			var setIpTimeout = _setIpTimeout;
			var remoteIPAddress = _commandIPAddress;
			Task.Factory.StartNew(() => {
				try {
					if ( AbcUdpConnection.SetIp(
						abcId,
						remoteIPAddress,
						remotePort,
						setIpTimeout,
						new Logger("SET_IP"))
					   ) {
						sendEventMessage("SET_IP_SUCCESS", null);
					}
					else {
						sendEventMessage("SET_IP_FAIL", null);
					}
				}
				catch ( Exception ex ) {
					sendEventMessage("SET_IP_FAIL", ex.Message);
				}
			});
		}

		/// <summary>
		/// Unlike the other guarded writes, a repeated request is dropped without an _IN_PROCESS
		/// event.
		/// </summary>
		void writeDateTime(Msg msg)
		{
			if ( !_commandManager.Add("WRITE_DATE_TIME") ) {
				return;
			}

			_abcAsynchConnection.AddCommandTask(abcConnection => {
				try {
					// DateTime.Now is read when the queued task runs, not when the message
					// arrived.
					abcConnection.SetTime(DateTime.Now);
					sendEventMessage("WRITE_DATE_TIME_SUCCESS", null);
				}
				catch ( Exception ex ) {
					sendEventMessage("WRITE_DATE_TIME_FAIL", ex.Message);
				}
				// Placed after the try/catch so the key is released on both success and failure.
				_commandManager.Remove("WRITE_DATE_TIME");
				});
		}

		void writeRamMap(Msg msg)
		{
			if ( !_commandManager.Add("WRITE_RAM_MAP") ) {
				sendEventMessage("WRITE_RAM_MAP_IN_PROCESS", null);
				return;
			}

			sendEventMessage("WRITE_RAM_MAP", null);
			// Copied before queuing so the task writes the map that was current at request time.
			var map = _ramMap;

			// The intellect card table is emptied before the controller is touched, so it is
			// emptied even if the write then fails.
			using ( var connection = _intellectAssociationStorage.CreateConnection() ) {
				connection.Open();
				connection.GetTable<CardAssociation>().RemoveAll();
			}

			_abcAsynchConnection.AddCommandTask((AbcConnectionExt abcConnection) => {
				var ok = false;
				try {
					// Reader statuses are saved before programming mode and restored after work
					// mode is set again, so the readers return to their earlier states.
					var readerStatusList = abcConnection.GetReaderStatusList();
					abcConnection.SetProgrammMode();
					ok = abcConnection.SetRamMap(map);
					abcConnection.SetWorkMode();
					abcConnection.SetReaderStatusList(readerStatusList);
				}
				catch ( Exception ex ) {
					sendEventMessage("WRITE_RAM_MAP_FAIL", ex.Message);
					_commandManager.Remove("WRITE_RAM_MAP");
					return;
				}

				if ( !ok ) {
					sendEventMessage("WRITE_RAM_MAP_FAIL", null);
				}
				else {
					// The device card table is emptied only after the controller has reported that
					// it accepted the new map.
					using ( var connection = _deviceAssociationStorage.CreateConnection() ) {
						connection.Open();
						connection.GetTable<CardAssociation>().RemoveAll();
					}

					sendEventMessage("WRITE_RAM_MAP_SUCCESS", null);
				}

				_commandManager.Remove("WRITE_RAM_MAP");
			});
		}

		/// <summary>
		/// The config is built on the calling thread from the current connection Options and this
		/// object. It is then written with the same save-status, programming-mode and restore
		/// sequence as writeRamMap.
		/// </summary>
		void writeConfig(Msg msg)
		{
			if ( !_commandManager.Add("WRITE_CONFIG") ) {
				sendEventMessage("WRITE_CONFIG_IN_PROCESS", null);
				return;
			}

			sendEventMessage("WRITE_CONFIG", null);

			var config = ConfigBuilder.Build(_abcAsynchConnection.Options, this);

			_abcAsynchConnection.AddCommandTask((AbcConnectionExt abcConnection) => {
				var ok = false;
				try {
					var readerStatusList = abcConnection.GetReaderStatusList();
					abcConnection.SetProgrammMode();
					ok = abcConnection.SetConfig(config);
					abcConnection.SetWorkMode();
					abcConnection.SetReaderStatusList(readerStatusList);
				}
				catch ( Exception ex ) {
					sendEventMessage("WRITE_CONFIG_FAIL", ex.Message);
					_commandManager.Remove("WRITE_CONFIG");
					return;
				}

				if ( !ok ) {
					sendEventMessage("WRITE_CONFIG_FAIL", null);
				}
				else {
					sendEventMessage("WRITE_CONFIG_SUCCESS", null);
				}

				_commandManager.Remove("WRITE_CONFIG");
			});
		}
		#endregion

		#region acs
		AcsManager _acsManager;
		CommandManager _commandManager;

		/// <summary>
		/// Full rewrite: AcsManager.WriteAll produces the command list and writeData executes it.
		/// ContinueWith runs however writeData ends, whether it completes, returns early or faults,
		/// so the key is always released.
		/// </summary>
		void writeAcs(Msg msg)
		{
			if ( !_commandManager.Add("WRITE_ACS") ) {
				sendEventMessage("WRITE_ACS_IN_PROCESS", null);
				return;
			}

			writeData((arcReaderIntelelctObjectList, ramMap, options, dataProvider) => {
				return _acsManager.WriteAll(arcReaderIntelelctObjectList, ramMap, options, dataProvider);
			})
			.ContinueWith(T => _commandManager.Remove("WRITE_ACS"));

		}
		#endregion

		#region FireAlarm
		/// <summary>
		/// There is no in-progress guard, so every request is queued. Each one reports SUCCESS or
		/// FAIL on its own.
		/// </summary>
		void fireAlarmDeactivate(Msg msg)
		{
			_abcAsynchConnection.AddCommandTask((AbcConnectionExt abcConnection) => {
				try {
					abcConnection.FireAlarmDeactivate();
					sendEventMessage("FIRE_ALARM_DEACTIVATE_SUCCESS", null);
				}
				catch ( Exception ex ) {
					sendEventMessage("FIRE_ALARM_DEACTIVATE_FAIL", ex.Message);
				}
			});
		}
		#endregion

		/// <summary>
		/// Stops the connection and detaches every handler from it and from both stores. The fields
		/// themselves are not cleared.
		/// </summary>
		protected override void onDisableDeleteOrRelease()
		{
			_abcAsynchConnection.Stop();
			_abcAsynchConnection.Connected -= abcAsynchConnectionConnected;
			_abcAsynchConnection.Disconnected -= abcAsynchConnectionDisconnected;
			_abcAsynchConnection.ReseiveEvents -= abcAsynchConnectionReseiveEvents;
			_abcAsynchConnection.UnhandledReseiveEvents -= abcAsynchConnectionUnhandledReseiveEvents;
			_abcAsynchConnection.Status -= abcAsynchConnectionStatus;
			_abcAsynchConnection.ReaderStatus -= abcAsynchConnectionReaderStatus;
			_intellectAssociationStorage.Exception -= associationStorageException;
			_deviceAssociationStorage.Exception -= associationStorageException;
		}

		/// <summary>
		/// Lets other objects queue actions on this object's current connection through the same
		/// AddCommandTask used internally.
		/// </summary>
		public void AddTaskAbcConnection(Action<AbcConnectionExt> action)
		{
			_abcAsynchConnection.AddCommandTask(action);
		}

		/// <summary>
		/// Only events of type Event whose source is a reader are converted, using the device
		/// store. IsHandled is set whenever the converter returns a list, even an empty one. A null
		/// result leaves IsHandled unchanged and sends nothing.
		/// </summary>
		void receiveEvent(object sender, AbcReceiveEventEventArgs e)
		{
			if ( e.Event.EventType != AbcEventType.Event || e.Event.EventData.SourceType != AbcSourceType.Reader ) {
				return;
			}

			using ( var connextion = _deviceAssociationStorage.CreateConnection() ) {
				connextion.Open();

				var msgList = IntellectEventConverter.GetMsgEvent(this, e.Event.EventData, connextion);

				if ( msgList != null ) {
					e.IsHandled = true;
					msgList.ForEach(SendMessage);
				}
			}
		}

		void abcAsynchConnectionConnected(object sender, AbcConnectedEventArgs e)
		{
			sendEventMessage("CONNECTED", null);
		}

		void abcAsynchConnectionDisconnected(object sender, AbcDisconnectedEventArgs e)
		{
			sendEventMessage("DISCONNECTED", e.Message);
		}

		/// <summary>
		/// The delegate is copied to a local before the null check, so a subscriber that detaches
		/// between the check and the call cannot cause a null invocation.
		/// </summary>
		void abcAsynchConnectionReseiveEvents(object sender, AbcReceiveEventEventArgs e)
		{
			 var receiveEventHandler = ReceiveEvent;
			if ( receiveEventHandler != null ) {
				receiveEventHandler(this, e);
			}
		}

		/// <summary>
		/// Only Event and ReaderAccessRequestEvent types are converted, each from its own data
		/// member and with the device store. All other event types are ignored.
		/// </summary>
		void abcAsynchConnectionUnhandledReseiveEvents(object sender, AbcReceiveEventEventArgs e)
		{
			if ( !_unhandledEvents ) {
				return;
			}

			switch ( e.Event.EventType ) {
				case AbcEventType.Event:
					using ( var connection = _deviceAssociationStorage.CreateConnection() ) {
						connection.Open();
						SendMessage(IntellectEventConverter.GetUnhandledMsgEvent(this, e.Event.EventData, connection));
					}
					break;
				case AbcEventType.ReaderAccessRequestEvent:
					using ( var connection = _deviceAssociationStorage.CreateConnection() ) {
						connection.Open();
						SendMessage(IntellectEventConverter.GetUnhandledMsgEvent(this, e.Event.ReaderAccessRequestEventData, connection));
					}
					break;
			}
		}

		/// <summary>
		/// Builds a fresh flag set from the status. A null status gives UNKNOWN alone. Otherwise
		/// the set holds exactly one of PROGRAMM_MODE or WORK_MODE plus any alarm flags, and AC and
		/// DC trouble share one flag. For example, Mode false, FireAlarm true and DcTrouble true
		/// give WORK_MODE, FIRE_ALARM and AC_DC_TROUBLE.
		/// </summary>
		void abcAsynchConnectionStatus(object sender, AbcStatusEventArgs e)
		{
			var state = new ObjectState();
			if ( e.Status == null ) {
				state.Add("UNKNOWN");
			}
			else {
				if ( e.Status.Mode ) {
					state.Add("PROGRAMM_MODE");
				}
				else {
					state.Add("WORK_MODE");
				}

				if ( e.Status.FireAlarm ) {
					state.Add("FIRE_ALARM");
				}

				if ( e.Status.FireSensorZone ) {
					state.Add("FIRE_SENSOR_ZONE");
				}

				if ( e.Status.AcTrouble || e.Status.DcTrouble ) {
					state.Add("AC_DC_TROUBLE");
				}

				if ( e.Status.TamperZone ) {
					state.Add("TAMPER_ZONE");
				}
			}

			// ObjectState.Equals decides whether anything changed. Only a different set replaces
			// _state and is sent.
			if ( _state.Equals(state) ) {
				return;
			}

			_state = state;
			sendSetState(_state);
		}

		void abcAsynchConnectionReaderStatus(object sender, AbcReaderStatusEventArgs e)
		{
			var readerSatus = ReaderSatus;
			if ( readerSatus != null ) {
				readerSatus(this, e);
			}
		}
		#region Intellect
		/// <summary>
		/// Both stores share this handler, so errors from either one produce the same
		/// INTERNAL_MODULE_ERROR event.
		/// </summary>
		void associationStorageException(object sender, ExceptionEventArgs e)
		{
			sendEventMessage("INTERNAL_MODULE_ERROR", e.Exception.Message);
		}


		/// <summary>
		/// Also returns when the connection Options report no time zone support. A new object
		/// without an old one is added, an old one without a new one is removed, and both present
		/// with equal Number is an update. Both present with different Numbers does nothing.
		/// </summary>
		async void abc2IntellectObjectOnTimeZoneDynamic(object sender, DynamicArgs<Timezone> e)
		{
			if ( !_dynamic || !_abcAsynchConnection.Options.SupportTimeZones ) {
				return;
			}

			if ( e.ObjOld == null && e.ObjNew != null ) {
				await writeData((arcReaderIntellectObjectList, ramMap, abcOptions, dataProvider) => {
					return _acsManager.AddTimeZone(e.ObjNew, abcOptions, dataProvider);
				});
			}
			else if ( e.ObjOld != null && e.ObjNew == null ) {
				await writeData((arcReaderIntellectObjectList, ramMap, abcOptions, dataProvider) => {
					return _acsManager.RemoveTimeZone(e.ObjOld, abcOptions, dataProvider);
				});
			}
			else if ( e.ObjOld.Number == e.ObjNew.Number ) {
				await writeData((arcReaderIntellectObjectList, ramMap, abcOptions, dataProvider) => {
					return _acsManager.UpdateTimeZone(
							e.ObjOld,
							e.ObjNew,
							arcReaderIntellectObjectList,
							ramMap,
							abcOptions,
							dataProvider);
				});
			}
		}

		/// <summary>
		/// Uses the same add, remove and update choice keyed on Number as time zones, but without
		/// the time zone support check. Removal needs only the data provider.
		/// </summary>
		async void abc2IntellectObjectOnLevelDynamic(object sender, DynamicArgs<Level> e)
		{
			if ( !_dynamic ) {
				return;
			}

			if ( e.ObjOld == null && e.ObjNew != null ) {
				await writeData((arcReaderIntellectObjectList, ramMap, abcOptions, dataProvider) => {
					return _acsManager.AddAccessLevel(e.ObjNew, arcReaderIntellectObjectList, abcOptions, dataProvider);
				});
			}
			else if ( e.ObjOld != null && e.ObjNew == null ) {
				await writeData((arcReaderIntellectObjectList, ramMap, abcOptions, dataProvider) => {
					return _acsManager.RemoveAccessLevel(e.ObjOld, dataProvider);
				});
			}
			else if ( e.ObjOld.Number == e.ObjNew.Number ) {
				await writeData((arcReaderIntellectObjectList, ramMap, abcOptions, dataProvider) => {
					return _acsManager.UpdateAccessLevel(
							e.ObjOld,
							e.ObjNew,
							arcReaderIntellectObjectList,
							ramMap,
							abcOptions,
							dataProvider);
				});
			}
		}

		/// <summary>
		/// Users are matched by Id rather than Number. Adding and updating need the controller's
		/// RAM map, which writeData takes from the live status.
		/// </summary>
		async void abc2IntellectObjectOnUserDynamic(object sender, DynamicArgs<User> e)
		{
			if ( !_dynamic ) {
				return;
			}

			if ( e.ObjOld == null && e.ObjNew != null ) {
				await writeData((arcReaderIntellectObjectList, ramMap, abcOptions, dataProvider) => {
					return _acsManager.AddPerson(e.ObjNew, ramMap, abcOptions, dataProvider);
				});
			}
			else if ( e.ObjOld != null && e.ObjNew == null ) {
				await writeData((arcReaderIntellectObjectList, ramMap, options, dataProvider) => {
					return _acsManager.RemovePerson(e.ObjOld, dataProvider);
				});
			}
			else if ( e.ObjOld.Id == e.ObjNew.Id ) {
				await writeData((arcReaderIntellectObjectList, ramMap, abcOptions, dataProvider) => {
					return _acsManager.UpdatePerson(e.ObjOld, e.ObjNew, ramMap, abcOptions, dataProvider);
				});
			}
		}

		/// <summary>
		/// Uses two queued tasks. The first reads the controller status to learn its RAM map. The
		/// command list is then built on this thread from the intellect store, and the second task
		/// executes it. If the status read fails, SYNCRONIZATION_ACS_FAIL is sent and the method
		/// ends; if the list is empty, success is reported and the second task is never queued.
		/// </summary>
		async Task writeData(Func<List<ArcReaderIntellectObject>, byte, IAbcOptions, IDataProvider, List<AcsCommand>> func)
		{
			sendEventMessage("SYNCRONIZATION_ACS", null);

			AbcStatus abcStatus = null;

			// Reader objects are collected recursively from this object's subtree before anything
			// is queued.
			var readers = FindAllChildren<ArcReaderIntellectObject>(true);

			await _abcAsynchConnection.AddCommandTask((AbcConnectionExt abcConnection) => {
				try {
					abcStatus = abcConnection.GetAbcStatus();
				}
				catch ( Exception ex ) {
					sendEventMessage("SYNCRONIZATION_ACS_FAIL", ex.Message);
				}
			});

			// abcStatus is assigned inside the queued task, so it can only be read after the
			// await. It stays null when GetAbcStatus threw.
			if ( abcStatus == null ) {
				return;
			}

			List<AcsCommand> acsCommandList;
			
			// The connection is disposed as soon as func returns, so the commands it builds must
			// not rely on it later.
			using ( var connection = _intellectAssociationStorage.CreateConnection() ) {
				connection.Open();
				acsCommandList = func(readers, abcStatus.RamMap, _abcAsynchConnection.Options, connection);
			}

			if ( acsCommandList.Count <= 0 ) {
				sendEventMessage("SYNCRONIZATION_ACS_SUCCESS", null);
				return;
			}

			// Programming mode is entered once for the whole list if any command type is in
			// _needProgrammMode. A list holding only card adds and removals runs in work mode.
			var needProgrammMode = acsCommandList.Any(x => _needProgrammMode.Contains(x.CommandType));

			await _abcAsynchConnection.AddCommandTask((AbcConnectionExt abcConnection) => {
				// ok starts true and any failed command sets it false, but the loop goes on with
				// the next command. Only an exception outside the per-command try blocks stops the
				// rest of the list.
				var ok = true;

				try {
					// Stays empty when programming mode is not entered, and the restore below is
					// then skipped.
					var readerStatusList = new List<AbcReaderStatus>();
					if ( needProgrammMode ) {
						readerStatusList = abcConnection.GetReaderStatusList();
						abcConnection.SetProgrammMode();
					}

					using ( var connection = _deviceAssociationStorage.CreateConnection() ) {
						connection.Open();
						foreach ( var acsCommand in acsCommandList ) {
							switch ( acsCommand.CommandType ) {
								// After the controller accepts the full ACS, each device table is
								// emptied and refilled from the command's lists. A failed Add ends
								// only that table's loop, and WRITE_ACS_SUCCESS is still sent with
								// the command name afterwards.
								case AcsCommandType.WriteAll:
									var acsWriteAll = acsCommand as AcsWriteAllCommand;
									try {
										if ( !abcConnection.SetAcs(acsWriteAll.Acs) ) {
											ok = false;
											sendEventMessage("WRITE_ACS_FAIL", null);
											// This break leaves the switch, not the foreach, so
											// the next command in the list is still processed.
											break;
										}
									}
									catch ( Exception ex ) {
										ok = false;
										sendEventMessage("WRITE_ACS_FAIL", ex.Message);
										break;
									}

									connection.GetTable<TimeZoneAssociation>().RemoveAll();
									foreach ( var association in acsWriteAll.TimeZoneAssociationList ) {
										if ( !connection.GetTable<TimeZoneAssociation>().Add(association) ) {
											ok = false;
											sendEventMessage("WRITE_ACS_FAIL", Resources.DeviceUnsynchronizationData);
											break;
										}
									}

									connection.GetTable<AccessLevelAssociation>().RemoveAll();
									foreach ( var association in acsWriteAll.AccessLevelAssociationList ) {
										if ( !connection.GetTable<AccessLevelAssociation>().Add(association) ) {
											ok = false;
											sendEventMessage("WRITE_ACS_FAIL", Resources.DeviceUnsynchronizationData);
											break;
										}
									}

									connection.GetTable<CardAssociation>().RemoveAll();
									foreach ( var association in acsWriteAll.CardAssociationList ) {
										if ( !connection.GetTable<CardAssociation>().Add(association) ) {
											ok = false;
											sendEventMessage("WRITE_ACS_FAIL", Resources.DeviceUnsynchronizationData);
											break;
										}
									}

									sendEventMessage("WRITE_ACS_SUCCESS", acsWriteAll.Name);
									break;
								// The controller is written first. The association is added to the
								// device store only when SetTimeZone returned true.
								case AcsCommandType.AddTimeZone:
									var acsAddTimeZone = acsCommand as AcsAddTimeZoneCommand;
									try {
										if ( !abcConnection.SetTimeZone(
															acsAddTimeZone.DayScheduleList,
															acsAddTimeZone.DayScheduleArray,
															acsAddTimeZone.TimeZone)
										   ) {
											ok = false;
											sendEventMessage("ADD_TIME_ZONE_FAIL", acsAddTimeZone.Name);
											break;
										}
									}
									catch ( Exception ex ) {
										ok = false;
										sendEventMessage(
											"ADD_TIME_ZONE_FAIL",
											String.Format("{0}. {1}", acsAddTimeZone.Name, ex.Message));
										break;
									}

									if ( !connection.GetTable<TimeZoneAssociation>().Add(acsAddTimeZone.Association) ) {
										ok = false;
										sendEventMessage(
											"ADD_TIME_ZONE_FAIL",
											String.Format(
													"{0}. {1}",
													acsAddTimeZone.Name,
													Resources.DeviceUnsynchronizationData));
									}
									else {
										sendEventMessage("ADD_TIME_ZONE_SUCCESS", acsAddTimeZone.Name);
									}
									break;
								// Removal is also sent through SetTimeZone using the command's
								// data. The device association is then removed by its intellect
								// index, and a null result counts as unsynchronized data.
								case AcsCommandType.RemoveTimeZone:
									var removeTimeZone = acsCommand as AcsRemoveTimeZoneCommand;
									try {
										if ( !abcConnection.SetTimeZone(
															removeTimeZone.DayScheduleList,
															removeTimeZone.DayScheduleArray,
															removeTimeZone.TimeZone)
										   ) {
											ok = false;
											sendEventMessage("REMOVE_TIME_ZONE_FAIL", removeTimeZone.Name);
											break;
										}
									}
									catch ( Exception ex ) {
										ok = false;
										sendEventMessage(
											"REMOVE_TIME_ZONE_FAIL",
											String.Format("{0}. {1}", removeTimeZone.Name, ex.Message));
										break;
									}

									if ( connection.GetTable<TimeZoneAssociation>()
								.RemoveByIndex<TimeZoneIntellectIndex>(removeTimeZone.IntellectIndex) == null ) {
										ok = false;
										sendEventMessage(
											"REMOVE_TIME_ZONE_FAIL",
											String.Format(
													"{0}. {1}",
													removeTimeZone.Name,
													Resources.DeviceUnsynchronizationData));
									}
									else {
										sendEventMessage("REMOVE_TIME_ZONE_SUCCESS", removeTimeZone.Name);
									}
									break;
								// Only the controller is written here; the device store
								// association is left unchanged.
								case AcsCommandType.UpdateTimeZone:
									var updateTimeZone = acsCommand as AcsUpdateTimeZoneCommand;
									try {
										if ( !abcConnection.SetTimeZone(
															updateTimeZone.DayScheduleList,
															updateTimeZone.DayScheduleArray,
															updateTimeZone.TimeZone)
										   ) {
											ok = false;
											sendEventMessage("UPDATE_TIME_ZONE_FAIL", updateTimeZone.Name);
											break;
										}
									}
									catch ( Exception ex ) {
										ok = false;
										sendEventMessage(
											"UPDATE_TIME_ZONE_FAIL",
											String.Format("{0}. {1}", updateTimeZone.Name, ex.Message));
										break;
									}

									sendEventMessage("UPDATE_TIME_ZONE_SUCCESS", updateTimeZone.Name);

									break;
								// Same order as AddTimeZone: SetAccessLevel first, then the device
								// association added only if the controller accepted it.
								case AcsCommandType.AddAcceessLevel:
									var acsAddAccessLevel = acsCommand as AcsAddAccessLevelCommand;
									try {
										if ( !abcConnection.SetAccessLevel(acsAddAccessLevel.AccessLevel) ) {
											ok = false;
											sendEventMessage("ADD_ACCESS_LEVEL_FAIL", acsAddAccessLevel.Name);
											break;
										}
									}
									catch ( Exception ex ) {
										ok = false;
										sendEventMessage(
											"ADD_ACCESS_LEVEL_FAIL",
											String.Format("{0}, {1}", acsAddAccessLevel.Name, ex.Message));
										break;
									}

									if ( !connection.GetTable<AccessLevelAssociation>()
												  .Add(acsAddAccessLevel.Association) ) {
										ok = false;
										sendEventMessage(
											"ADD_ACCESS_LEVEL_FAIL",
											String.Format(
													"{0}, {1}",
													acsAddAccessLevel.Name,
													Resources.DeviceUnsynchronizationData));
									}
									else {
										sendEventMessage("ADD_ACCESS_LEVEL_SUCCESS", acsAddAccessLevel.Name);
									}

									break;
								// Removal goes through SetAccessLevel with the command's
								// AccessLevel. The association is then dropped by intellect index,
								// and a null result means unsynchronized data.
								case AcsCommandType.RemoveAcceessLevel:
									var removeAccessLevel = acsCommand as AcsRemoveAccessLevelCommand;
									try {
										if ( !abcConnection.SetAccessLevel(removeAccessLevel.AccessLevel) ) {
											ok = false;
											sendEventMessage("REMOVE_ACCESS_LEVEL_FAIL", removeAccessLevel.Name);
											break;
										}
									}
									catch ( Exception ex ) {
										ok = false;
										sendEventMessage(
											"REMOVE_ACCESS_LEVEL_FAIL",
											String.Format("{0}. {1}", removeAccessLevel.Name, ex.Message));
										break;
									}

									if ( connection.GetTable<AccessLevelAssociation>()
								.RemoveByIndex<AccessLevelIntellectIndex>(removeAccessLevel.IntellectIndex) == null ) {
										ok = false;
										sendEventMessage(
											"REMOVE_ACCESS_LEVEL_FAIL",
											String.Format(
													"{0}. {1}",
													removeAccessLevel.Name,
													Resources.DeviceUnsynchronizationData));
									}
									else {
										sendEventMessage("REMOVE_ACCESS_LEVEL_SUCCESS", removeAccessLevel.Name);
									}

									break;
								// As with time zone updates, only the controller is written and
								// the stored association stays as it is.
								case AcsCommandType.UpdateAcceessLevel:
									var updateAccessLevel = acsCommand as AcsUpdateAccessLevelCommand;
									try {
										if ( !abcConnection.SetAccessLevel(updateAccessLevel.AccessLevel) ) {
											ok = false;
											sendEventMessage("UPDATE_ACCESS_LEVEL_FAIL", updateAccessLevel.Name);
											break;
										}
									}
									catch ( Exception ex ) {
										ok = false;
										sendEventMessage(
											"UPDATE_ACCESS_LEVEL_FAIL",
											String.Format("{0}. {1}", updateAccessLevel.Name, ex.Message));
										break;
									}

									sendEventMessage("UPDATE_ACCESS_LEVEL_SUCCESS", updateAccessLevel.Name);

									break;
								// RegisterCard places the card in the command's Bank and Record
								// before the device association is stored.
								case AcsCommandType.AddCard:
									var acsAddCard = acsCommand as AcsAddCardCommand;
									try {
										if ( !abcConnection.RegisterCard(acsAddCard.Bank, acsAddCard.Record, acsAddCard.Card) ) {
											ok = false;
											sendEventMessage("ADD_CARD_FAIL", acsAddCard.Name);
											break;
										}
									}
									catch ( Exception ex ) {
										ok = false;
										sendEventMessage("ADD_CARD_FAIL", String.Format("{0}. {1}", acsAddCard.Name, ex.Message));
										break;
									}

									if ( !connection.GetTable<CardAssociation>().Add(acsAddCard.Association) ) {
										ok = false;
										sendEventMessage(
											"ADD_CARD_FAIL",
											String.Format(
													"{0}. {1}",
													acsAddCard.Name,
													Resources.DeviceUnsynchronizationData));
									}
									else {
										sendEventMessage("ADD_CARD_SUCCESS", acsAddCard.Name);
									}
									break;
								// The card is deleted on the controller by Facility and Code, then
								// removed from the device store by its intellect index.
								case AcsCommandType.RemoveCard:
									var removeCard = acsCommand as AcsRemoveCardComamnd;
									try {
										if ( !abcConnection.CardDelete(removeCard.Facility, removeCard.Code) ) {
											ok = false;
											sendEventMessage("REMOVE_CARD_FAIL", removeCard.Name);
											break;
										}
									}
									catch ( Exception ex ) {
										ok = false;
										sendEventMessage("REMOVE_CARD_FAIL", String.Format("{0}. {1}", removeCard.Name, ex.Message));
										break;
									}

									if ( connection.GetTable<CardAssociation>()
								.RemoveByIndex<CardIntellectIndex>(removeCard.IntellectIndex) == null ) {
										ok = false;
										sendEventMessage(
											"REMOVE_CARD_FAIL",
											String.Format(
													"{0}. {1}",
													removeCard.Name,
													Resources.DeviceUnsynchronizationData));
									}
									else {
										sendEventMessage("REMOVE_CARD_SUCCESS", removeCard.Name);
									}

									break;
							} //switch
						}
						// Work mode and the saved reader statuses are restored only when the loop
						// finishes without an exception. On an exception the catch below returns
						// first.
						if ( needProgrammMode ) {
							abcConnection.SetWorkMode();
							abcConnection.SetReaderStatusList(readerStatusList);
						}
					} //using
				}
				catch ( Exception ex ) {
					sendEventMessage("SYNCRONIZATION_ACS_FAIL", ex.Message);
					return;
				}

				// The final event summarizes the whole list: success only when no command set ok
				// to false.
				if ( ok ) {
					sendEventMessage("SYNCRONIZATION_ACS_SUCCESS", null);
				}
				else {
					sendEventMessage("SYNCRONIZATION_ACS_FAIL", null);
				}
			});
		}

		#endregion Intellect

		/// <summary>
		/// Command types that need programming mode. Card add and remove are not listed, so
		/// card-only lists skip the mode switch and the reader status restore.
		/// </summary>
		static HashSet<AcsCommandType> _needProgrammMode = new HashSet<AcsCommandType> {
		AcsCommandType.WriteAll,
		AcsCommandType.AddTimeZone,
		AcsCommandType.RemoveTimeZone,
		AcsCommandType.UpdateTimeZone,
		AcsCommandType.AddAcceessLevel,
		AcsCommandType.RemoveAcceessLevel,
		AcsCommandType.UpdateAcceessLevel
	};
	}
}
