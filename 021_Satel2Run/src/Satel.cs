/*
 * Drives one alarm panel gateway. OnMessage queues host messages, and the first gateway INIT
 * starts a communication thread that handles one queued message per loop. Once every expected
 * child has reported INIT, the thread builds a serial or TCP transport, reads the module version
 * and panel data, then polls the clock, events, child states, user expiry and user sync. Children
 * (zones, groups, outputs, doors, expanders, keypads, templates) live in _children and take their
 * state from per-command bitmaps. User accounts are matched against numbers and last-written data
 * kept in DatabaseStorage, and are created, updated or removed on the panel, with CMD_DONE or
 * CMD_FAIL sent back.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using DRAREREX.Misc;
using Satel2Run.Satel2Run;
using SharpHandlers;
using JaldeRen;
using Properties = Satel2Run.Satel2Run.Properties;

namespace Satel2Run
{
	partial class Satel
	{
		#region Fields

		/// <summary>
		/// _events and _state are rebuilt by every setMainParameters call, so polling must not
		/// start before settings arrive.
		/// </summary>
		private SatelEvents _events;
		/// <summary>
		/// Filled by OnMessage on the caller's thread and drained by handleOneCommand on the
		/// communication thread; this concurrent queue is how messages pass between them.
		/// </summary>
		private readonly ConcurrentQueue<Msg> _reacts = new ConcurrentQueue<Msg>();
		/// <summary>
		/// A plain List read and changed by the handlers that run from the communication loop.
		/// </summary>
		private readonly List<Child> _children = new List<Child>();

		private readonly DatabaseStorage _storage;

		private Thread _communicationThread;
		private volatile bool _stopCommunicationThread;
		/// <summary>
		/// The INIT or SET_PARAMS message last applied. Null means not configured, and the loop
		/// then never contacts the panel.
		/// </summary>
		private Msg _settings;
		/// <summary>
		/// Null until createTransport succeeds. stopTransport sets it back to null so the next loop
		/// iteration rebuilds it from the current settings.
		/// </summary>
		private Transport _transport;
		/// <summary>
		/// Set from _count_of_children by the gateway INIT and lowered by one for each child INIT.
		/// The panel is not contacted while it is above zero.
		/// </summary>
		private int _countUninitializedObjects;

		/// <summary>
		/// _lastUpdate is the time of the last fully successful expiry pass, loaded from and saved
		/// to storage. _lastTrial limits checkExpired to one attempt an hour.
		/// </summary>
		private DateTime _lastUpdate;
		private DateTime _lastTrial = DateTime.Now;

		private bool _logSuccessDynamic;
		private bool _logFailedDynamic;
		private readonly IntellectMessageHandler _imh;

		/// <summary>
		/// User changes queued from outside and handled one per loop iteration by
		/// handleUserDynamic.
		/// </summary>
		private ConcurrentQueue<DynamicArgs<User>> _userDynamicMsgs = new ConcurrentQueue<DynamicArgs<User>>();
		/// <summary>
		/// Null until a silent sweep has drained the queue, so the first eligible syncUsers call
		/// always starts a sweep.
		/// </summary>
		private DateTime? _lastusersSyncTime;
		/// <summary>
		/// Host user ids waiting to be synced. The temp-level handler can add from another thread,
		/// and an id can appear more than once.
		/// </summary>
		private ConcurrentQueue<string> _userIdsToSync = new ConcurrentQueue<string>();
		/// <summary>
		/// Backing field of Id_s; zero means no value has been drawn yet.
		/// </summary>
		private byte id_s;
		/// <summary>
		/// Cryptographic generator used by nextSecureInt for random PINs.
		/// </summary>
		private readonly RandomNumberGenerator rnd = RandomNumberGenerator.Create();

		private SatelState _state;

		/// <summary>
		/// User number sent in the read-user-list request.
		/// </summary>
		private const byte ADMIN_NUMBER = 241;
		/// <summary>
		/// Besides the 16-character name limit, this constant is used as a 16-byte slice length and
		/// as a start offset in several trouble parsers.
		/// </summary>
		private const int USER_NAME_LENGTH = 16;
		/// <summary>
		/// Cap, in days, on the expiry byte written to the panel; checkExpired also uses it as its
		/// interval length.
		/// </summary>
		private const int MAX_EXPIRED_DAYS = 254;
		private const int PIN_MAX_VALUE = 99999999;
		/// <summary>
		/// Together with PIN_MAX_VALUE this allows PINs of 4 to 8 digits (1000 to 99999999).
		/// </summary>
		private const int PIN_MIN_VALUE = 1000;

		#endregion Fields

		internal IntellectMessageHandler MessageSender
		{
			get { return _imh; }
		}

		internal ConcurrentQueue<DynamicArgs<User>> UserDynamicMsgs
		{
			get { return _userDynamicMsgs; }
		}

		/// <summary>
		/// _settings must be non-null here; OnUserTempLevelChanged instead reads the same flag
		/// through a null-checked copy.
		/// </summary>
		internal bool ManageUsers
		{
			get { return _settings.GetParamAsBool("_manage_users"); }
		}

		/// <summary>
		/// Sets only identity and defaults; nothing connects until a gateway INIT arrives.
		/// setMainParameters never overwrites TimeHysteresis (3 s) or MaxRepetition (3), so they
		/// keep these values.
		/// </summary>
		internal Satel(string intellectId, IntellectMessageHandler imh)
		{
			Id = intellectId;
			_imh = imh;

			TimeHysteresis = 3.0;
			MaxRepetition = 3;

			_storage = new DatabaseStorage(intellectId);

			// Subscribes to a shared singleton event for as long as that singleton holds the
			// handler.
			TempLevelsSupport.Inst.UserTempLevelChanged += OnUserTempLevelChanged;
		}

		private void OnUserTempLevelChanged(object sender, UserTempLevelChangedEventArgs e)
		{
			// Copied to a local because this handler can run on another thread while the loop
			// replaces or clears _settings.
			var settings = _settings;
			if (settings != null && settings.GetParamAsBool("_manage_users"))
			{
				_userIdsToSync.Enqueue(e.PersonId);
			}
		}

        #region Properties

		/// <summary>
		/// Identifier of the gateway object.
		/// </summary>
		internal string Id { get; set; }

		/// <summary>
		/// Name of the gateway object.
		/// </summary>
		private string Name { get; set; }

		/// <summary>
		/// Identifier of the parent object.
		/// </summary>
		private string ParentId { get; set; }

        /// <summary>
        /// Defines true if the controller is connected via RS; false if via TPC/IP.
        /// </summary>
        public bool IsRsConnection { get; private set; }

        /// <summary>
        /// Port number on the can be RS-232 or RS-485.
        /// </summary>
        public byte Port { get; private set; }

        /// <summary>
        /// IP address of the INTEGRA module.
        /// </summary>
        public IPAddress IP { get; private set; }

        /// <summary>
        /// TCP/IP port number
        /// </summary>
        public int PortTCP { get; private set; }

		/// <summary>
		/// Use encyption?
		/// </summary>
		public bool EnableEncryption { get; private set; }

		/// <summary>
		/// Encryption key.
		/// </summary>
		public byte[] EncryptionKey { get; private set; }

		/// <summary>
		/// Draws lazily with Random.Next(255), giving 0 to 254. A draw of 0 leaves the field at 0,
		/// so the next read draws again.
		/// </summary>
		public byte Id_s
		{
			get
			{
				if (id_s == 0)
				{
					var rand = new Random();
					id_s = (byte)rand.Next(byte.MaxValue);
				}
				return id_s;
			}
			private set { id_s = value; }
		}

	    public byte Id_r { get; set; }

		public UInt16 EncryptionCounter { get; set; }

		private string Prefix { get; set; }

		/// <summary>
		/// Password for connecting to the controller. If null or an empty, no authorization is required.
		/// </summary>
		private string Password { get; set; }

        /// <summary>
        /// Use user PIN in commands to controller? Otherwise the password is used.
        /// </summary>
        private bool UseUserPin { get; set; }

		/// <summary>
		/// Code entry period after the 1st code was entered in seconds. 
		/// Possible values: OFF, 0-254/255 seconds.
		/// </summary>
		private int FirstCodePeriod { get; set; }

        /// <summary>
        /// Read all states from the controller after connection.
        /// </summary>
        private bool ReadAllAfterConnection { get; set; }

        /// <summary>
        /// Should the state of connection of gateway transferred to the objects of this gateway?
        /// </summary>
        private bool InheritLost { get; set; }

		/// <summary>
		/// Derive the alarm state of the panel object from the summary states of the partitions.
		/// </summary>
		private bool InheritAlarm { get; set; }

		/// <summary>
		/// Set zones to the armed state when their partition is armed.
		/// </summary>
		private bool InheritArm { get; set; }

		/// <summary>
		/// Update zones and groups of the gateway without changing the names.
		/// </summary>
		private bool UpdateWithoutNames { get; set; }

		/// <summary>
		/// Delay between iterations of the communication loop in milliseconds.
		/// </summary>
		private int ProcessDelay { get; set; }

		/// <summary>
		/// Emulate zone and partition events on state changes.
		/// </summary>
		private bool EmulateZoneViolationEvent { get; set; }

		/// <summary>
		/// Emulate output events on state changes.
		/// </summary>
		private bool EmulateOutputEvent { get; set; }

		/// <summary>
		/// Hysteresis for time in seconds.
		/// </summary>
		private double TimeHysteresis { get; set; }

		/// <summary>
		/// Max count of trials to connect to a controller or to write a command to him.
		/// </summary>
		internal int MaxRepetition { get; set; }

		/// <summary>
		/// Interval for checking if users have changed in seconds.
		/// Compares changed at SPR with change the storage.
		/// </summary>
		private int CheckUsersChangedInterval { get; set; }

		/// <summary>
		/// Limit of records to look through in one iteration.
		/// </summary>
		private int CheckUsersChangedLimit { get; set; }

		/// <summary>
		/// Format for naming objects readed from configuration of the controller.
		/// Used when generating the INIT command.
		/// </summary>
		private string ElementNameFormat { get; set; }

		/// <summary>
		/// Communication module.
		/// </summary>
		private Module_INTRS_ETHM CommunicationModule { get; set; }

		/// <summary>
		/// Controller.
		/// </summary>
		private Panel PanelModule { get; set; }
        #endregion Properties

        #region Public

        /// <summary>
        /// New messages on the object (can be / SATEL2, / SATEL2_ZONE, / SATEL2_GROUP and so on).
        /// </summary>
        /// <param name="msg">New message.</param>
        public void OnMessage(Msg msg)
		{
			// Queued before the thread check, so the INIT that starts the thread is also the first
			// message it handles.
			_reacts.Enqueue(msg);

			// Only the first gateway INIT starts the thread; later ones are only queued.
			if (msg.SourceType == "SATEL2" && msg.Action == "INIT" && _communicationThread == null)
			{
				_communicationThread = new Thread(threadFunc);
				_communicationThread.Start();
                Program.Log.DebugFormat("communicationThread: {0}", _communicationThread.ThreadState);
			}
		}

		/// <summary>
		/// Send to stop a thread.
		/// </summary>
		public void Release()
		{
			// Only raises the flag; the loop sees it after the current iteration and then
			// disconnects the transport.
			_stopCommunicationThread = true;
		}
        
	    #endregion Public

        #region Personal
        /// <summary>
        /// Stream communication protocol.
        /// </summary>
        /// <param name="data">Data conmunication flow.</param>
        private void threadFunc(object data)
		{
			// syncTimeCounter is a byte, so it wraps to 0 after 256 connected iterations.
			Thread.CurrentThread.Name = "Satel2 " + Id;
			byte syncTimeCounter = 0;

			while (!_stopCommunicationThread)
			{
				// Before any settings arrive ProcessDelay is 0, and Sleep(0) only yields. After
				// setMainParameters it is at least 1 ms.
				Thread.Sleep(ProcessDelay);
				// Exactly one queued message is handled per iteration, even while the panel is
				// unreachable, so configuration messages still get through.
				handleOneCommand();
                
				//while there are children that have not been initialized, we do not contact the gateway.
				if (_countUninitializedObjects <= 0 && _settings != null)
				{
					if (_transport == null)
					{
						// createTransport refuses a serial port of 0 or the IP 0.0.0.0. Lost state
						// is reported and the loop retries every 2 s until the settings change.
						if (!createTransport())
						{
							updatePanelLostCommunicationState();
							Thread.Sleep(2000);
							continue;
						}
					}
					
					if (!_transport.Connected)
					{
                        _transport.Connect();
						if (_transport.Connected)
						{
							// A new module object is read on each reconnect, so
							// CommunicationModule and PanelModule always describe the current
							// session.
							CommunicationModule = new Module_INTRS_ETHM();
							if (CommunicationModule.ReadIntrsEthmModuleVersion(this, _transport))
							{
								Program.Log.Info("Connected to the panel.");
								Program.Log.InfoFormat(
                                    CommunicationModule.Serve32 ?
                                        "Communication interface v{0} module. The module is serving 32-bits data." :
                                        "Interface v{0} module. The module is not fully compatible " +
                                        "with new panels.",
                                        CommunicationModule.Version);
	                            Program.Log.InfoFormat("Communication module is serving Bit1: {0}",
		                            CommunicationModule.ServeBit1);
	                            Program.Log.InfoFormat("Communication module is serving Bit2: {0}",
		                            CommunicationModule.ServeBit2);
							}
							else
							{
								Program.Log.Debug("Connected, but failed to read the version of the communication interface!");
								updatePanelLostCommunicationState();
								Thread.Sleep(2000);
								continue;
							}

							// A new Panel is built on the open transport. Its DataOk decides
							// whether the connection counts as up; otherwise lost is reported and
							// the next iteration tries again.
							PanelModule = new Panel(this, _transport);
							if (PanelModule.DataOk)
							{
								// Reading the panel state with Link going true sends the NORMAL
								// event with the version text that SatelState builds.
								UpdatePanelState(true);
								Program.Log.Info(PanelModule.Type + " v" + PanelModule.Version);

								// A pending full account resend is announced to the operator.
								// syncUsers does nothing until SEND_ACCOUNTS clears that flag.
								if (_storage.FullSendAccountsNeeded && ((SatelRoot) _imh).ManageUsers)
									Functions.SendMsgToIntellect(_imh, "SATEL2", Id, "SYS_MSG", Properties.Resources.FullSendAccountsNeeded);
							}
							else
							{
								updatePanelLostCommunicationState();
								Thread.Sleep(2000);
								Program.Log.Debug(Properties.Resources.ReadingVersionErr);
								continue;
							}
						}
						else
						{
							updatePanelLostCommunicationState();
							Thread.Sleep(2000);
							continue;
						}
					}

					//time is synchronized once per 256 iterations
					int i = syncTimeCounter;
					syncTimeCounter++;
					if (i == 0)
						SynchroTimeInPanel();

					//check if new events
					CheckNewEvents();
					
					//check if new states
					CheckNewStates();
					//change expiration dates as needed
					checkExpired();

					//synchronize users
					syncUsers();

					// Runs last. The steps of each connected iteration (clock, events, states,
					// expiry, user sweep, one dynamic change) share the one transport and run
					// strictly one after another.
					handleUserDynamic();
				}
			}

			#region stopping thread

			// Reached only after Release; the transport is closed on this thread.
			stopTransport();

			#endregion stopping thread
		}

	    /// <summary>
	    /// Runs one batch of the silent user sync per loop iteration. A sweep queues every host
	    /// user id plus stored ids the host no longer has, then each call drains a limited number
	    /// of them.
	    /// </summary>
	    private void syncUsers()
	    {
		    // Nothing syncs while a full resend is pending, or when the root or this gateway does
		    // not manage users.
		    if (_storage.FullSendAccountsNeeded || !((SatelRoot) _imh).ManageUsers)
		    {
			    return;
		    }

			if (!ManageUsers)
			{
				return;
			}

		    string userId = null;
		    // A new sweep starts only when the queue is empty and either no sweep has finished yet
		    // or CheckUsersChangedInterval (at least 10 s) has passed.
		    if (_userIdsToSync.Count == 0)
		    {
			    if (!_lastusersSyncTime.HasValue ||
			        (DateTime.Now - _lastusersSyncTime.Value).TotalSeconds > CheckUsersChangedInterval)
			    {
					Program.Log.InfoFormat("Silent users synchronization started");
				    // Host users are queued first. Stored users missing from the host are added
				    // after them so they can be removed from the panel.
				    foreach (var userPair in SprParser.Get().IntellectUsers)
				    {
					    _userIdsToSync.Enqueue(userPair.Key);
				    }

				    foreach (var userPair in _storage.GetUsers())
				    {
						//We write down only absent, others are already syncronized
					    if (!_userIdsToSync.Contains(userPair.Key))
					    {
							_userIdsToSync.Enqueue(userPair.Key);
					    }
				    }
			    }
		    }

		    if (_userIdsToSync.Count == 0)
		    {
			    return;
		    }

			int count = 0;
			// The limit check runs after the increment, so one call handles CheckUsersChangedLimit
			// + 1 ids. Example: a limit of 5 handles 6 ids, and a limit of 0 or below handles 1.
			while (_userIdsToSync.Count != 0 && _userIdsToSync.TryDequeue(out userId) &&
				   userId != null)
		    {
				WhatChangedInUser changes = new WhatChangedInUser();
				User user;

				// An id the host no longer has but storage still numbers was deleted. It is
				// removed by its stored number and reported by id alone, because user is null
				// here.
				if (!SprParser.Get().IntellectUsers.TryGetValue(userId, out user))
				{
					byte int_num;
					if (_storage.TryGetNumber(userId, out int_num))
					{
						changes.Operation = WhatChangedInUser.OperationType.Remove;

						bool result = removeUserFromController(int_num);
						notifyUserChangeOperation(result, user, changes, userId);

					}
				}
				else
				{
					// Plain updates with no changes are not reported; creates and removes always
					// go to notifyUserChangeOperation, which applies the logging flags.
					bool res = writeUserWithCheckingChanges(user, ref changes);
					if(changes.IsAnyChanges() || changes.Operation != WhatChangedInUser.OperationType.Update)
						notifyUserChangeOperation(res, user, changes);
				}

			    ++count;
			    if (count > CheckUsersChangedLimit)
			    {
				    break;
			    }
		    }

		    // The sweep time is saved only when the queue is empty, so while batches remain the
		    // next call keeps draining instead of starting a new sweep.
		    if (_userIdsToSync.Count == 0)
		    {
				Program.Log.InfoFormat("Silent users synchronization done");
				_lastusersSyncTime = DateTime.Now;
		    }
	    }

	    /// <summary>
	    /// Chooses create, update or remove for one host user and records the choice in
	    /// changes.Operation. It returns false only when a comparison or a panel write fails. An
	    /// ineligible user who was never stored needs nothing: the result is true and Operation
	    /// stays Update.
	    /// </summary>
	    private bool writeUserWithCheckingChanges(User user, ref WhatChangedInUser changes)
	    {
		    bool result = true;
		    List<int> groups, doors;
		    long pin;

		    if (checkIfUserShouldBeWrittenToController(user, out groups, out doors, out pin))
		    {
				//User can be wrote (or written) in controller
			    byte int_num;
				// A stored number means the user was written before, so getChanges compares new
				// and stored data and updateUserInController rewrites only what differs.
				if (_storage.TryGetNumber(user.Id, out int_num))
			    {
					//User is written, we should check changes
				    if (getChanges(user, groups, doors, pin, out changes))
				    {
					    changes.Operation = WhatChangedInUser.OperationType.Update;

						if (!updateUserInController(user, int_num, changes))
						{
							result = false;
							Program.Log.InfoFormat("Failed to remove user from controller. UserId: {0}", user.Id);
						}
						
				    }
				    else
				    {
					    result = false;
					    Program.Log.InfoFormat("Failed to getChanges");
				    }
			    }
			    else
			    {
					//User is not written yet, so no changes! Create
					changes.Operation = WhatChangedInUser.OperationType.Create;

				    if (!writeUserToController(user))
				    {
					    result = false;
					    Program.Log.InfoFormat("Failed to write user to controller. User: {0}", user.Id);
				    }
				}
		    }
		    else
		    {
				// User can not be wrote to controller
			    byte number;

				if (_storage.TryGetNumber(user.Id, out number))
				{
					// But maybe written before
					changes.Operation = WhatChangedInUser.OperationType.Remove;
					if(!removeUserFromController(number))
					{
						result = false;
						Program.Log.InfoFormat("Failed to remove user from controller. UserId: {0}", user.Id);
					}
				}
		    }

		    return result;
	    }

		/// <summary>
		/// Compares freshly built create, card and lock data with the copies stored for the user's
		/// number and sets the changed flags. It returns false when the stored copy is missing or a
		/// part cannot be built.
		/// </summary>
		private bool getChanges(User user, List<int> groups, List<int> doors, long pin, out WhatChangedInUser changes)
	    {
		    changes = new WhatChangedInUser();

		    //get new Data
		    byte? number;
		    List<byte> newData;
		    // For a user who already has a stored number, findFreeUserNumber returns that number,
		    // so the comparison uses the right record.
		    getCreateUserData(user, groups, doors, pin, out number, out newData);

		    //get old Data
		    UserInController uic;
		    if (!_storage.TryToGetUserData(number.Value, out uic))
		    {
				return false;
		    }

		    long l;
		    // With a numeric PIN every byte from index 8 on is compared. Otherwise indexes 9 to
		    // 12, where the four PIN bytes sit, are skipped: a non-numeric PIN is replaced by a
		    // new random one on every build and would always differ.
		    if (long.TryParse(user.PinCode, out l))
		    {
				//If pin is correct then PIN2 is not used and we will get not PIN2 changes
				if(uic.Data.Length != newData.Count)
					changes.Data = true;

				for (int i = 8; i < uic.Data.Length; ++i)
				{
					if (uic.Data[i] != newData[i])
					{
						changes.Data = true;
					}
				}
		    }
		    else
		    {
				//If pin is wrong the PIN2 will be used
			    if(uic.Data.Length != newData.Count)
				    changes.Data = true;

				if (uic.Data[8] != newData[8])
				{
					changes.Data = true;
				}

			    for (int i = 13; i < uic.Data.Length; ++i)
			    {
				    if (uic.Data[i] != newData[i])
				    {
					    changes.Data = true;
				    }
			    }
		    }

		    //get new card
		    List<byte> cardData;
		    if (!getProximityCardsData(user, number.Value, out cardData))
		    {
				return false;
		    }

		    // Cards count as changed when both sides exist and differ in length or in any byte
		    // from index 8 on, or when exactly one side is null.
		    if (uic.ProximityCards != null && cardData != null)
		    {
				if(uic.ProximityCards.Length != cardData.Count)
					changes.Cards = true;
				else
				{
					for (int i = 8; i < uic.ProximityCards.Length; ++i)
					{
						if (uic.ProximityCards[i] != cardData[i])
						{
							changes.Cards = true;
							break;
						}
					}
				}
		    }
		    else
		    {
			    if (!(uic.ProximityCards == null && cardData == null))
			    {
				    changes.Cards = true;
			    }
		    }

		    //get new locks
		    List<byte> locksData;
		    if (!getUserLocksData(user, number.Value, doors, out locksData))
		    {
			    return false;
		    }

		    // getUserLocksData always returns a list, so a stored null always counts as a lock
		    // change.
		    if (uic.Locks != null)
		    {
				if(uic.Locks.Length != locksData.Count)
					changes.Locks = true;

				for (int i = 8; i < uic.Locks.Length; ++i)
				{
					if (uic.Locks[i] != locksData[i])
					{
						changes.Locks = true;
					}
				}
		    }
		    else
		    {
				if(locksData != null)
					changes.Locks = true;
		    }

			return true;
	    }

		/// <summary>
		/// Проверка сроков действия пользователей, не чаще раза в час и одного обновления в сутки.
		/// </summary>
		private void checkExpired()
		{
			// At most one attempt an hour and at most one complete pass per calendar day. A failed
			// write keeps the old _lastUpdate, so the pass is tried again an hour later.
			DateTime now = DateTime.Now;
			const double CHECK_EXPIRED_PERIOD_IN_HOURS = 1;
			if (Math.Abs((now - _lastTrial).TotalHours) <= CHECK_EXPIRED_PERIOD_IN_HOURS)
				return;

			//update once a day
			if (_lastUpdate.Date == DateTime.Now.Date)
				return;

			Program.Log.Info("Checking expired date started");
			bool needUpdateLastTime = false;
			WhatChangedInUser changes = new WhatChangedInUser();
			foreach (var userIdPair in SprParser.Get().IntellectUsers)
			{
				if (_storage.ContainsUserId(userIdPair.Key) && userIdPair.Value.Expired.HasValue)
				{
					// The expiry byte is capped at 254 days, so a user is rewritten when the
					// number of whole 254-day spans to the expiry differs between the last pass
					// and today. Example: 254 days away yesterday gives 1 and 253 days away today
					// gives 0, so the user is rewritten with a real day count.
					int intervalsAfterEpoch_now = Math.Abs((userIdPair.Value.Expired.Value.Date - DateTime.Now.Date).Days / MAX_EXPIRED_DAYS);
					int intervalsAfterEpoch_last_update = Math.Abs((userIdPair.Value.Expired.Value.Date - _lastUpdate.Date).Days / MAX_EXPIRED_DAYS);
					if (intervalsAfterEpoch_now != intervalsAfterEpoch_last_update)
					{
						Program.Log.InfoFormat("Updating expired date for user {0}", userIdPair.Key);
						bool result = writeUserWithCheckingChanges(userIdPair.Value, ref changes);
						if (!result)
						{
							Program.Log.Info("Failed to writeUsersWithCheckingChanges");
							needUpdateLastTime = true;
						}
						notifyUserChangeOperation(result, userIdPair.Value, changes);
					}
				}
			}
			// _lastTrial moves even when a write failed, which keeps retries at least an hour
			// apart.
			_lastTrial = DateTime.Now;
			if (!needUpdateLastTime)
			{
				_lastUpdate = DateTime.Now;
				_storage.SetLastUpdateTime(_lastUpdate);
			}
		}
		#endregion Personal

		#region Input and output messages

		/// <summary>
		/// Обработка одной команды с ожидающих выполнения.
		/// </summary>
		private void handleOneCommand()
		{
			Msg react;
			// Takes at most one message; an empty queue just returns.
			if (!_reacts.TryDequeue(out react))
				return;

			Program.Log.InfoFormat("IN: {0}", react.ToString());

			//if / SATEL2 command, we turn his
			if (react.SourceType == "SATEL2")
			{
				// Gateway messages addressed to another gateway id are dropped.
				if (react.SourceId != Id)
					return;

				switch (react.Action)
				{
					// A gateway INIT that arrives after settings are applied throws
					// ApplicationException on the communication thread. The first INIT falls
					// through to read the child count and apply the settings.
					case "INIT": //initialize module and connect to drivers
						if (_settings != null)
							throw new ApplicationException("Double initialization");
						break;

					case "SET_PARAMS": //option change
						// The transport is dropped before the new parameters apply, so the next
						// iteration reconnects with them.
						stopTransport(); //soon properties are changed, transport will have to rebuild, dismantle
						setMainParameters(react);
						return;

					case "DISABLE_OBJ": //disable the module
						// Clears children and settings. With _settings null the loop stops
						// contacting the panel until a new INIT or SET_PARAMS supplies settings.
						stopTransport();
						updatePanelLostCommunicationState();
						_children.Clear();
						_settings = null;
						return;

					case "SEND_ACCOUNTS":
						sendAccounts(react);
						return;

					case "SET_CLOCK": // setting the clock on the panel
						executeCommand(react);
						return;

					// Any other gateway action, such as HANDLE_TROUBLE or READ_CONFIG, reaches
					// executeCommand through handleChildReact.
					default: // the transition to the child command
						handleChildReact(react);
						return;
				}

				_countUninitializedObjects = react.GetParamAsInt32("_count_of_children");
				setMainParameters(react);
				return;
			}

			// a child of this gateway is initialized
			if (react.Action == "INIT" && react.GetParam("parent_id").Split('.')[0] == Id)
			{
				// Counts down children still expected. A child belongs to this gateway when the
				// first dot-separated part of its parent_id matches; example: parent_id "5.2"
				// counts for gateway "5".
				_countUninitializedObjects--;
			}

			// child command
			handleChildReact(react);
		}

		/// <summary>
		/// A null result means there is nothing to report. Otherwise CMD_DONE or CMD_FAIL goes to
		/// the message's source, with param0 made of the action, any user or sender text and
		/// addInfo.
		/// </summary>
		protected void handleReactResult(bool? result, Msg react, string addInfo)
		{
			if (!result.HasValue)
				return;

			Msg outcome = new Msg(react.SourceType, react.SourceId,
				result.Value ? "CMD_DONE" : "CMD_FAIL");

			string param0 = react.Action + addInfoFromReact(react);
			if (addInfo != null)
				param0 = param0 + " " + addInfo;
			outcome.SetParam("param0", param0);

			sendEvent(outcome);
		}

		/// <summary>
		/// Handles one queued user change per call; returns when the queue is empty.
		/// </summary>
		private void handleUserDynamic()
		{
			DynamicArgs<User> dynamicArgs;
			if (!_userDynamicMsgs.TryDequeue(out dynamicArgs))
				return;

			onUserDynamic(dynamicArgs);
		}
		#endregion Input and output messages

		/// <summary>
		/// Установка параметров модуля.
		/// </summary>
		/// <param name="msg">Сообщение с параметрами.</param>
		/// <returns>true всегда.</returns>
		private bool setMainParameters(Msg msg)
		{
			// Stored first, so ManageUsers and the user-sync code see the new flags at once. Each
			// call also rebuilds _state and _events.
			_settings = msg;
			ParentId = msg.GetParam("parent_id");
			Name = msg.GetParam("name");
			Port = msg.GetParamAsByte("port");
			Prefix = msg.GetParam("_password_prefix");
			// The prefix is also put before user PINs in executeCommand, so both credential forms
			// carry it.
			Password = Prefix + msg.GetParam("password");
			UseUserPin = msg.GetParamAsInt32("use_user_pin") == 1;
			IsRsConnection = msg.GetParamAsInt32("conn_is_rs") == 1;
			// IPAddress.Parse throws FormatException for text that is not an address; the settings
			// after this line then stay unapplied even on a serial connection.
			IP = IPAddress.Parse(msg.GetParam("ip"));
			PortTCP = msg.GetParamAsInt32("port_tcp");
            InheritLost = msg.GetParamAsInt32("inherit_lost") == 1;
			InheritAlarm = msg.GetParamAsInt32("inherit_alarm") == 1;
			InheritArm = msg.GetParamAsInt32("inherit_arm") == 1;
			UpdateWithoutNames = msg.GetParamAsInt32("without_names") == 1;
			FirstCodePeriod = msg.GetParamAsInt32("1st_code_period");
            // With InheritLost set, the first poll requests every child state and the stored
            // actual_state is not used to seed the gateway state.
            ReadAllAfterConnection = InheritLost;
			_logSuccessDynamic = msg.GetParamAsBool("_log_success_dynamic");
			_logFailedDynamic = msg.GetParamAsBool("_log_failed_dynamic");
			ProcessDelay = msg.GetParamAsInt32("_process_delay");
			// ProcessDelay is at least 1 ms, so the loop always sleeps between iterations.
			if (ProcessDelay < 1)
				ProcessDelay = 1;
			EmulateZoneViolationEvent = msg.GetParamAsBool("_emulate_zone_violation_event");
			EmulateOutputEvent = msg.GetParamAsBool("_emulate_output_event");

			ElementNameFormat = msg.GetParam("_element_name_format");
			// The arguments ReadConfiguration passes to this format are: {0} gateway name, {1}
			// gateway id, {2} element name, {3} element number, {4} full object id. The default
			// gives, for example, "Zone 1 (5.1)".
			if (string.IsNullOrWhiteSpace(ElementNameFormat))
				ElementNameFormat = "{2} ({4})";

			CheckUsersChangedInterval = msg.GetParamAsInt32("_check_users_changed_interval");
			// At least 10 s between silent user sweeps.
			if (CheckUsersChangedInterval < 10)
				CheckUsersChangedInterval = 10;
			// No lower bound here; a limit of 0 or below still lets syncUsers handle one id per
			// call.
			CheckUsersChangedLimit = msg.GetParamAsInt32("_check_users_changed_limit");

			EnableEncryption = msg.GetParamAsBool("_enable_encryption");
			byte[] key;
			// EncryptionKey takes the out value in both branches; a failed conversion only adds a
			// log line.
			if (SatelEncryption.TryConvertKey(msg.GetParam("_encryption_key"), out key))
			{
				EncryptionKey = key;
			}
			else
			{
				EncryptionKey = key;
				Program.Log.Info("Wrong encryption key");
			}

			// A new SatelState starts with Link null and an empty previous string, so its first
			// SendNewState always pushes.
			_state = new SatelState(this);
			if (!ReadAllAfterConnection)
			{
				_state.UpdateFromString(msg.GetParam("actual_state"));
			}

			// A new SatelEvents has no last event, so its next poll only records the newest entry
			// and sends nothing.
			_events = new SatelEvents(this);
			_lastUpdate = _storage.GetLastUpdateTime();
			return true;
		}

		/// <summary>
		/// Обработка сообщений потомков.
		/// В частности, для потомков могут выполняться следующие команды:
		///		INIT - Сообщение инициализации.
		///		SET_PARAMS - Сообщение обновления параметров.
		///		DELETE - Сообщение удаления объекта из boot-конфигурации.
		/// </summary>
		/// <param name="msg">Сообщение.</param>
		private void handleChildReact(Msg msg)
		{
			// INIT builds a Child of the matching subclass from the message, and unknown types are
			// ignored. SET_PARAMS and DELETE change the existing child. Any other action is a
			// command for the panel.
			if (msg.Action == "INIT" || msg.Action == "SET_PARAMS" || msg.Action == "DELETE")
			{
				if (msg.Action == "INIT")
				{
					if (msg.SourceType == "SATEL2_GROUP")
					{
						_children.Add(new Group(msg));
					}
					else if (msg.SourceType == "SATEL2_ZONE")
					{
						_children.Add(new Zone(msg));
					}
					else if (msg.SourceType == "SATEL2_RELAY")
					{
						_children.Add(new Output(msg));
					}
					else if (msg.SourceType == "SATEL2_DOOR")
					{
						_children.Add(new Door(msg));
					}
					else if (msg.SourceType == "SATEL2_OBJECT")
					{
						_children.Add(new SObject(msg));
					}
					else if (msg.SourceType == "SATEL2_EXPANDER")
					{
						_children.Add(new Expander(msg));
					}
					else if (msg.SourceType == "SATEL2_LCD")
					{
						_children.Add(new LCD(msg));
					}
					else if (msg.SourceType == "SATEL2_TEMPLATE")
					{
						_children.Add(new Template(msg));
					}
				}
				else if (msg.Action == "SET_PARAMS")
				{
					UpdateChild(msg);
				}
				else if (msg.Action == "DELETE")
				{
					DeleteChild(msg);
				}
			}
			else
			{
				executeCommand(msg);
			}
		}

		/// <summary>
		/// Обновление информации о потомке.
		/// </summary>
		/// <param name="msg">Сообщение с обновленной информацией.</param>
		private void UpdateChild(Msg msg)
		{
			// Children are matched on id and type together, because ReadConfiguration can give an
			// expander, a keypad and a zone the same id.
			Child child = _children.Where(i => msg.SourceId == i.Id && msg.SourceType == i.Type()).FirstOrDefault();
			if (child != null)
			{
				child.Update(msg);
			}
		}

		/// <summary>
		/// Удаление потомка (команда получена от объекта boot-configuration).
		/// </summary>
		/// <param name="msg">Сообщение.</param>
		private void DeleteChild(Msg msg)
		{
			Child child = _children.Where(i => msg.SourceId == i.Id && msg.SourceType == i.Type()).FirstOrDefault();
			if (child != null)
			{
				_children.Remove(child);
			}
		}

		/// <summary>
		/// Создание транспортного объекта.
		/// </summary>
		/// <returns>true, если объект создан без проблемы, false в противном случае.</returns>
		private bool createTransport()
		{
			// Returns false and builds nothing when the serial port is 0 or the IP is 0.0.0.0.
			// MaxRepetition goes to the transport as its retry count.
			if (IsRsConnection)
			{
				if (Port > 0)
				{
					_transport = new RsTransport(Port, MaxRepetition);
					return true;
				}
			}
			else
			{
				if (IP.ToString() != "0.0.0.0")
				{
					_transport = new IpTransport(IP, PortTCP, MaxRepetition);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Останов транспорта в процессе работы модуля.
		/// </summary>
		private void stopTransport()
		{
			if (_transport != null)
			{
				_transport.Disconnect();
				_transport = null;
				Program.Log.Debug("Transport stoped.");
			}
		}
        
	    #region COMMUNICATION METHODS

		/// <summary>
		/// Проверка новых событий.
		/// </summary>
		public void CheckNewEvents()
		{
			_events.ReadEvents();
		}

        /// <summary>
        /// Проверка статусов состояний различных объектов группы.
        /// </summary>
        public void CheckNewStates()
        {
            // Read once, so a full refresh covers this whole pass; the flag is cleared only after
            // a reply arrives.
            bool requestStates = ReadAllAfterConnection;
            SatelPacket request = new SatelPacket(Proto.Commands.CMD_GET_ALL_STATES, CommunicationModule.IsVersion2Plus.Value);
           
			SatelPacket response = _transport.DoCommandSync(this, request);
            if (response != null)
            {
                // Bit n of the reply flags protocol command n as having new data, and each flagged
                // command, or every command on a full refresh, is read again by UpdateChildsState.
                // Bit 26 of this same list later decides whether UpdatePanelState rereads the
                // panel.
                List<bool> bits = response.GetDataAsCommandsBits();
                for (byte each = 0; each < bits.Count; each++)
                {
                    if (bits[each] || requestStates)
                    {
                        UpdateChildsState((Proto.Commands)each);
                    }
                }
                foreach (Child ch in _children)
                {
                    // NeedsStateUpdateInIntellect chooses which children to push. When the
                    // previous state equals the child's Normal value, a normal event goes out
                    // first, except for relays and doors.
                    if (ch.NeedsStateUpdateInIntellect(requestStates))
                    {
                        if (ch.PrevState == ch.Normal() && ch.Type() != "SATEL2_RELAY" && ch.Type() != "SATEL2_DOOR")
                        {
                            GenerateEvent(ch.Type(), ch.Id, ch.Normal());
                        }
                        if (ch.NewState != null)
                        {
							string newState = ch.NewState;
							List<string> states = ch.NewState.Split('|').ToList();
							// A zone that reports both ISOLATED and BYPASS is pushed as ISOLATED
							// only.
							if (ch.Type() == "SATEL2_ZONE" && states.Contains("ISOLATED") && states.Contains("BYPASS"))
							{
								states.Remove("BYPASS");
							}
                            StatesManager.Inst.UpdateState(ch.Type(), ch.Id, states.ToArray());
                        }
                    }
                }

                //get the status of the panel
				UpdatePanelState(bits[26]);

                // The full-refresh flag is cleared only after a reply, so a failed poll repeats
                // the full refresh next time.
                if (requestStates)
                {
                    ReadAllAfterConnection = false;
                }
            }
            else
            {
                // сообщаем системе "объект Satel2 потерял связь с контроллером"
                _state.Link = false;
                // No reply means the link is reported lost right away.
                _state.SendNewState();
				Program.Log.Info("No answer - connection restart.");
            }
        }
        
	    /// <summary>
        /// Обновление информации о потомках панели по состоянию котроллера.
        /// </summary>
        /// <param name="cmd">Comand of the panel.</param>
        private void UpdateChildsState(Proto.Commands cmd)
        {
            // The RTC and status command is not mapped to children; panel state is read through
            // PanelModule instead.
            if (cmd == Proto.Commands.CMD_RTC_and_basic_status_bits)
                return;
            try
            {
                Tuple<string, string, string, string> evt;
                // Proto gives, per command, the child type (Item1), the events for a bit turning
                // on or off (Item2, Item3) and the state token to add or remove (Item4). With a
                // null Item1 the command is still sent, but its reply is not applied.
                if (Proto.TryGetEventsByCommand(cmd, out evt))
                {
                    SatelPacket request = new SatelPacket(cmd, CommunicationModule.IsVersion2Plus.Value);

					SatelPacket response = _transport.DoCommandSync(this, request);
                    if (evt.Item1 != null)
                    {
                        if (response != null)
                        {
                            List<bool> bits = response.GetDataAsCommandsBits();
                            int summ = 0;
                            for (ushort i = 0; i < bits.Count; i++)
                            {
                                // Bit i goes to the child of that type whose Number equals i, so
                                // child numbers match bit positions starting at 0.
                                Child ch = _children.Where(c => c.Number == i && c.Type() == evt.Item1).FirstOrDefault();

                                if (ch != null)
                                {
                                    // Only transitions act. PrevStates, indexed by command, keeps
                                    // the last bit for each child, so an unchanged bit sends
                                    // nothing.
                                    if (ch.PrevStates[(byte)cmd] != bits[i])
                                    {
                                        string sEvent = bits[i] ? evt.Item2 : evt.Item3;
                                        if (sEvent != null)
                                        {
                                            GenerateEvent(evt.Item1, ch.Id, sEvent);
                                        }
                                        ch.PrevStates[(byte)cmd] = bits[i];
                                        ch.NewState = bits[i] ? Functions.AddState(ch.NewState, evt.Item4) : Functions.RemoveState(ch.NewState, evt.Item4);
                                        if (InheritArm && ch.Type() == "SATEL2_GROUP" && cmd == Proto.Commands.CMD_armed_partitions_REALLY)
                                        {
                                            EmulateZonesArm(ch, bits[i]);
                                        }
                                    }
                                }
                                else
                                {
                                    // A set bit with no configured child sends the operator a
                                    // message with the 1-based number i + 1 and a hint to add a
                                    // door or reread the configuration.
                                    if (bits[i])
                                    {
                                        string part2;
                                        if (evt.Item1 == "SATEL2_DOOR")
                                        {
                                            part2 = Properties.Resources.AddDoorToSatelTree;
                                        }
                                        else
                                        {
                                            part2 = Properties.Resources.ReadPanelConfig;
                                        }
                                        Functions.SendMsgToIntellect(_imh, "SATEL2", Id, "SYS_MSG", string.Format(Properties.Resources.NoMonitoredObjectFound_f, (i + 1).ToString(), evt.Item1, part2));
                                    }
                                }
                                summ += bits[i] ? 1 : 0;
                            }
                            // The sum for a command is true when any bit was set, including bits
                            // with no child; UpdatePanelState reads these sums for alarm flags.
                            PanelModule.SummOfStates[(byte)cmd] = (summ > 0 ? true : false);
                        }
                        else
                        {
                            Program.Log.DebugFormat("No answer for command: {0} (0x{0:X})", cmd);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged per command, so one bad reply does not stop the other
                // commands in the pass.
                Program.Log.ErrorFormat("Error in function 'UpdateChildsState' for command {0} (0x{0:X}); Description: {1}", cmd, e.ToString());
            }
        }

		/// <summary>
		/// Генерация эмулированного события объекта.
		/// </summary>
		/// <param name="objType">Тип объекта.</param>
		/// <param name="objId">Идентификатор объекта.</param>
		/// <param name="sEvent">Событие объекта.</param>
		private void GenerateEvent(string objType, string objId, string sEvent)
		{
			// Zone and group events are sent only with EmulateZoneViolationEvent, relay events
			// only with EmulateOutputEvent; all other types always go out.
			if (objType == "SATEL2_ZONE" || objType == "SATEL2_GROUP")
			{
				if (!EmulateZoneViolationEvent)
				{
					return;
				}
			}
			if (objType == "SATEL2_RELAY")
			{
				if (!EmulateOutputEvent)
				{
					return;
				}
			}
			Functions.SendMsgToIntellect(_imh, objType, objId, sEvent, "");
		}

		/// <summary>
        /// Модификация сосотояния НОРМА.
		/// Если INHERIT_ARM = 1, то устанавливает/снимает состояние НОРМА дочерних объектов зон в соответствии с их групповой принадлежностью.
		/// </summary>
		/// <param name="group">Объект группы.</param>
		/// <param name="armed">true - установка ARM, false - сброс ARM.</param>
		private void EmulateZonesArm(Child group, bool armed)
		{
			// Zones belong to a group through ParentId. Arming adds ARM unless the zone is
			// bypassed or isolated, and a zone with no state becomes just ARM. Disarming removes
			// ARM from all of them.
			foreach (Child ch in _children.Where(i => i.ParentId == group.Id && i.Type() == "SATEL2_ZONE"))
			{
				if (armed == true)
				{
					if (ch.NewState != null)
					{
						string[] states = ch.NewState.Split('|');
						if (!states.Contains("BYPASS") && !states.Contains("ISOLATED"))
						{
							ch.NewState = Functions.AddState(ch.NewState, "ARM");
						}
					}
					else
					{
						ch.NewState = "ARM";
					}
				}
				else
				{
					ch.NewState = Functions.RemoveState(ch.NewState, "ARM");
				}
			}
		}

		/// <summary>
		/// Получение состояния контроллера.
		/// </summary>
		/// <param name="readStateFromPanel">true - считывать информацию с контроллера,
		/// false - считывать информацию о состояниях дочерних объектов.</param>
		private void UpdatePanelState(bool readStateFromPanel)
		{
			// With false and InheritAlarm off there is nothing to derive, so no state message is
			// sent.
			if (readStateFromPanel == true)
			{
				PanelModule.ReadPanelState(this, _transport);
			}
			else if (InheritAlarm == false)
			{
				return;
			}

			if (PanelModule.DataOk)
			{
				_state.Link = true;
				_state.Trouble = PanelModule.TroublesInTheSystem;
				_state.Service = PanelModule.ServiceMode;
				if (InheritAlarm == true)
				{
					// Alarm comes from SummOfStates entries 19 and 20 and alarm memory from 21 and
					// 22; UpdateChildsState fills these entries by command number.
					_state.Alarm = PanelModule.SummOfStates[19] || PanelModule.SummOfStates[20];
					_state.AlarmMem = PanelModule.SummOfStates[21] || PanelModule.SummOfStates[22];
				}
			}
			else
			{
				// сообщаем системе "объект Satel2 потерял связь с контроллером"
				_state.Link = false;
				Program.Log.Error("Error reading the states of panel.");
			}
			_state.SendNewState();
		}

        /// <summary>
        /// Обновление информации сообщением о потере связи с контроллером.
        /// </summary>
        /// <returns>true - всегда.</returns>
		private bool updatePanelLostCommunicationState()
		{
			//сообщаем системе "объект Satel2 потерял связь с контроллером"
			_state.Link = false;
			_state.SendNewState();
            // Loss also re-arms a full state refresh when InheritLost is set, so children get
            // current states once the link is back.
            ReadAllAfterConnection = InheritLost;
			if (InheritLost)
			{
				SetAllChildsToState("LOST");
			}
			return true;
		}

		/// <summary>
		/// Установка всех объектов в определенное состояние.
		/// </summary>
		/// <param name="state">Новое состояние.</param>
		private void SetAllChildsToState(string state)
		{
			foreach (Child ch in _children)
			{
				// Children already in that state are skipped, so repeated reconnect failures send
				// nothing new.
				if (ch.PrevState != state)
				{
					StatesManager.Inst.UpdateState(ch.Type(), ch.Id, state.Split('|'));
					ch.PrevState = state;
				}
			}
		}

		/// <summary>
		/// Выполнение команды для потомка.
		/// </summary>
		/// <param name="msg">Сообщение от потомка.</param>
		private void executeCommand(Msg msg)
		{
			Proto.Commands cmd;

			// Without a link every command fails at once with CMD_FAIL naming the source type, id
			// and action; nothing is sent to the panel.
			if (!_state.Link.HasValue || !_state.Link.Value)
			{
				var formula = new Msg("SATEL2", Id, "CMD_FAIL");
				formula.SetParam("param0",
					String.Format("{0} {1} {2}", msg.SourceType, msg.SourceId, msg.Action));
				Functions.SendMsgToIntellect(_imh, formula);
				return;
			}

			if (Proto.TryGetCommandForReacts(new Tuple<string, string>(msg.SourceType, msg.Action),
				out cmd))
			{
				string password = Password;
				// With UseUserPin and a user_id, the prefixed user PIN replaces the gateway
				// password for this one command.
				if (UseUserPin && !string.IsNullOrWhiteSpace(msg.GetParam("user_id")))
				{
					password = Prefix + msg.GetParam("pin");
				}
				List<byte> data = Proto.GetPassAsList(password);
				// The child data after the password is sized from the command's answer length
				// minus 8. Example: an answer length of 12 gives 4 bytes of child data.
				int len = Proto.GetAnswerLength(cmd, CommunicationModule.IsVersion2Plus.Value) - 8; //if we know how long will be the answer, it means we know hom long shall be the question.
				if (msg.SourceType == "SATEL2")
				{
					//Outputs data, if any.
					if (msg.Action == "HANDLE_TROUBLE")
					{
						// HANDLE_TROUBLE sends the trouble lists and then still sends its own
						// command through DoReact.
						PrintTroubles(msg);
					}
					else if (msg.Action == "SET_CLOCK")
					{
						data.AddRange(Proto.GetTimeAsList());
					}
					else if (msg.Action == "READ_CONFIG")
					{
						// READ_CONFIG runs the hardware sync and sends no command or result of its
						// own.
						ReadConfiguration();
						return;
					}
					DoReact(cmd, data, msg);
				}
				else
				{
					// A command for an unknown child is dropped without a reply.
					Child ch = _children.Where(i => i.Id == msg.SourceId && i.Type() == msg.SourceType).FirstOrDefault();
					if (ch != null)
					{
						// First-code layout: child data of len - 3 bytes, then FirstCodePeriod as
						// two bytes low first, then the action byte. Example: period 300 gives
						// 0x2C, 0x01.
						if (cmd == Proto.Commands.CMD_Enter_1st_code)
						{
							//object data, code entry period and the action of the 1st code
							data.AddRange(ch.GetCommandData(len - 3));
							data.AddRange(new List<byte>() { (byte)FirstCodePeriod, (byte)((FirstCodePeriod >> 8) & 0xff) });
							data.Add(Proto.Get1stCodeAction(msg.Action));
						}
						else if (len > 0)
						{
							data.AddRange(ch.GetCommandData(len));
						}
						DoReact(cmd, data, msg);
					}
				}
			}
			else
			{
				Program.Log.InfoFormat("Command for action {0} was not found.", msg.Action);
			}
		}

		/// <summary>
		/// Выполнение реакции на сообщения от объектов.
		/// </summary>
		/// <param name="cmd">Выполняемая команда.</param>
		/// <param name="data">Содержимое сообщения.</param>
		/// <param name="msg">Сообщение потомка.</param>
		private void DoReact(Proto.Commands cmd, List<byte> data, Msg msg)
		{
			// Byte 0 of the reply is taken as the answer code, and both accepted and 0 count as
			// success. Without a reply nothing goes back to the host, only a log line.
			SatelPacket request = new SatelPacket(cmd, data);
			SatelPacket response = _transport.DoCommandSync(this, request);
			if (response != null)
			{
				String summary = string.Empty;
				Proto.AnswerCodes answer = (Proto.AnswerCodes)response.Data[0];
				bool success;
				if (answer != Proto.AnswerCodes.ANS_Command_accepted && answer != 0)
				{
					success = false;
					summary += string.Format(Properties.Resources.PanelAnswer_f, Proto.GetTextOfAnswer(answer));
				}
				else
				{
					success = true;
				}
				sendEvent(msg, success ? "CMD_DONE" : "CMD_FAIL", summary);
			}
			else
			{
				Program.Log.Debug("No answer");
			}
		}

		/// <summary>
		/// Сбор информации и печать неисправностей в лог.
		/// </summary>
		private void PrintTroubles(Msg msg)
		{
			// Current troubles go out as TROUBLES_LIST lines and remembered ones as
			// TROUBLES_LIST_MEM lines, one message per line. A failed read returns null, which the
			// parsers treat as no troubles.
			var outList = new List<string>();
			//region Current troubles
			outList.AddRange(GetTroublesPart1(GetData(Proto.Commands.CMD_troubles_part_1)));
			outList.AddRange(GetTroublesPart2(GetData(Proto.Commands.CMD_troubles_part_2)));
			outList.AddRange(GetTroublesPart3(GetData(Proto.Commands.CMD_troubles_part_3)));
			outList.AddRange(GetTroublesPart4(GetData(Proto.Commands.CMD_troubles_part_4)));
			outList.AddRange(GetTroublesPart5(GetData(Proto.Commands.CMD_troubles_part_5)));
			// Parts 6 and 7 are read only when the module reports version 2 or later.
			if (CommunicationModule.IsVersion2Plus.Value)
			{
				outList.AddRange(GetTroublesPart6(GetData(Proto.Commands.CMD_troubles_part_6)));
				outList.AddRange(GetTroublesPart7(GetData(Proto.Commands.CMD_troubles_part_7)));
			}
			if (outList.Count > 0)
			{
				foreach (string each in outList)
				{
					Functions.SendMsgToIntellect(_imh, msg.SourceType, msg.SourceId, "TROUBLES_LIST", each);
				}
				outList.Clear();
			}

			//region Not resolved troubles
			outList.AddRange(GetTroublesMemoryPart1(GetData(Proto.Commands.CMD_troubles_memory_part_1)));
			outList.AddRange(GetTroublesMemoryPart2(GetData(Proto.Commands.CMD_troubles_memory_part_2)));
			outList.AddRange(GetTroublesMemoryPart3(GetData(Proto.Commands.CMD_troubles_memory_part_3)));
			outList.AddRange(GetTroublesMemoryPart4(GetData(Proto.Commands.CMD_troubles_memory_part_4)));
			outList.AddRange(GetTroublesMemoryPart5(GetData(Proto.Commands.CMD_troubles_memory_part_5)));
			if (CommunicationModule.IsVersion2Plus.Value)
			{
				outList.AddRange(GetTroublesMemoryPart6(GetData(Proto.Commands.CMD_troubles_memory_part_6)));
				outList.AddRange(GetTroublesMemoryPart7(GetData(Proto.Commands.CMD_troubles_memory_part_7)));
			}
			if (outList.Count > 0)
			{
				foreach (string each in outList)
				{
					Functions.SendMsgToIntellect(_imh, msg.SourceType, msg.SourceId,
						"TROUBLES_LIST_MEM", each);
				}
				outList.Clear();
			}
		}

		/// <summary>
		/// получения двоичных данных с контроллера.
		/// </summary>
		/// <param name="cmd">Команда к контроллеру.</param>
		/// <returns>Двоичные данные.</returns>
		private List<byte> GetData(Proto.Commands cmd)
		{
			// Returns null on no reply or on an exception, and every trouble parser skips a null
			// input.
			try
			{
				SatelPacket request = new SatelPacket(cmd);
				SatelPacket response = _transport.DoCommandSync(this, request);
				if (response != null)
				{
					return response.Data;
				}
				else
				{
					Program.Log.DebugFormat("No answer for command: {0} (0x{0:X})", cmd);
				}
			}
			catch (Exception e)
			{
				Program.Log.ErrorFormat("Error in function 'GetData' for command {0} (0x{0:X}); Description: {1}", cmd, e.ToString());
			}
			return null;
		}

		/// <summary>
		/// Синхронизация времени с временем панели.
		/// </summary>
		private void SynchroTimeInPanel()
		{
			// Skipped when the password is empty. Otherwise a gap above TimeHysteresis is
			// corrected; example: local 12:00:05 against panel 12:00:00 is 5 s, above the 3 s
			// default, so the clock is written.
			if (Password != string.Empty)
			{
				DateTime timeOfRead = DateTime.Now;
				if (PanelModule.ReadTime(this, _transport))
				{
					Program.Log.DebugFormat("Panel time: {0} ({1}s)", PanelModule.Time.ToString("yyyy-MM-dd HH:mm:ss"),
						(timeOfRead - PanelModule.Time).TotalSeconds);
					//if there is a difference between the current time with the time of the controller exceeding hysteresis, 
					//proceed to the installation of the controller time
					if (Math.Abs((timeOfRead - PanelModule.Time).TotalSeconds) > TimeHysteresis)
					{
						// Sent with the gateway password and reported to the host as a SET_CLOCK
						// result.
						List<byte> data = Proto.GetPassAsList(Password);
						data.AddRange(Proto.GetTimeAsList());
						DoReact(Proto.Commands.CMD_Set_RTC_clock, data, new Msg("SATEL2", Id, "SET_CLOCK"));
					}
				}
			}
		}

		/// <summary>
		/// Печать неисправностей первой группы.
		/// </summary>
		/// <param name="data">Двоичные данные.</param>
		/// <returns>Cписок с описанием всех неисправностей.</returns>
		public List<string> GetTroublesPart1(List<byte> data)
		{
			// Each slice is a bitmap read by GetDeviceTroubles or GetSystemTroubles. The highest
			// offset is 46, so GetRange throws on a reply shorter than 47 bytes.
			var res = new List<string>();
			if (data != null)
			{
				// 16 bytes give 128 zone bits numbered from 1, each named after a matching zone
				// child when there is one.
				res.AddRange(GetDeviceTroubles(data.GetRange(0, USER_NAME_LENGTH), Properties.Resources.Trouble_1, 1, "SATEL2_ZONE"));
				res.AddRange(GetDeviceTroubles(data.GetRange(USER_NAME_LENGTH, 8), Properties.Resources.Trouble_2, 0, "SATEL2_EXPANDER"));
				res.AddRange(GetDeviceTroubles(data.GetRange(24, 8), Properties.Resources.Trouble_3, 0, "SATEL2_EXPANDER"));
				res.AddRange(GetDeviceTroubles(data.GetRange(32, 8), Properties.Resources.Trouble_4, 0, "SATEL2_EXPANDER"));
				res.AddRange(GetSystemTroubles(data.GetRange(40, 3), string.Empty));
				res.AddRange(GetDeviceTroubles(data.GetRange(43, 1), Properties.Resources.Trouble_5, 0));
				res.AddRange(GetDeviceTroubles(data.GetRange(44, 1), Properties.Resources.Trouble_6, 0));
				res.AddRange(GetDeviceTroubles(data.GetRange(45, 1), Properties.Resources.Trouble_7, 0));
				res.AddRange(GetDeviceTroubles(data.GetRange(46, 1), Properties.Resources.Trouble_8, 0));
			}

			return res;
		}

		/// <summary>
		/// Печать неисправностей второй группы.
		/// </summary>
		/// <param name="data">Двоичные данные.</param>
		/// <returns>Cписок с описанием всех неисправностей.</returns>
		public List<string> GetTroublesPart2(List<byte> data)
		{
			var res = new List<string>();
			if (data != null)
			{
				res.AddRange(GetDeviceTroubles(data.GetRange(0, 8), Properties.Resources.Trouble_9, 0));
				res.AddRange(GetDeviceTroubles(data.GetRange(8, 8), Properties.Resources.Trouble_10, 0));
				res.AddRange(GetDeviceTroubles(data.GetRange(USER_NAME_LENGTH, 8), Properties.Resources.Trouble_11, 0));
				res.AddRange(GetDeviceTroubles(data.GetRange(24, 2), Properties.Resources.Trouble_12, 0));
			}

			return res;
		}

		/// <summary>
		/// Печать неисправностей третьей группы.
		/// </summary>
		/// <param name="data">Двоичные данные.</param>
		/// <returns>Cписок с описанием всех неисправностей.</returns>
		public List<string> GetTroublesPart3(List<byte> data)
		{
			var res = new List<string>();
			if (data != null)
			{
				res.AddRange(GetDeviceTroubles(data.GetRange(0, 15), Properties.Resources.Trouble_13, 0));
				res.AddRange(GetDeviceTroubles(data.GetRange(15, 15), Properties.Resources.Trouble_14, 0));
				res.AddRange(GetDeviceTroubles(data.GetRange(30, 15), Properties.Resources.Trouble_15, 0));
				res.AddRange(GetDeviceTroubles(data.GetRange(45, 15), Properties.Resources.Trouble_16, 0));
			}

			return res;
		}

		/// <summary>
		/// Печать неисправностей четвертой группы.
		/// </summary>
		/// <param name="data">Двоичные данные.</param>
		/// <returns>Cписок с описанием всех неисправностей.</returns>
		public List<string> GetTroublesPart4(List<byte> data)
		{
			var res = new List<string>();
			if (data != null)
			{
				res.AddRange(GetDeviceTroubles(data.GetRange(0, 8), Properties.Resources.Trouble_17, 0));
				res.AddRange(GetDeviceTroubles(data.GetRange(8, 8), Properties.Resources.Trouble_18, 0));
				res.AddRange(GetDeviceTroubles(data.GetRange(USER_NAME_LENGTH, 1), Properties.Resources.Trouble_19, 0, "SATEL2_LCD"));
				res.AddRange(GetDeviceTroubles(data.GetRange(17, 1), Properties.Resources.Trouble_20, 0, "SATEL2_LCD"));
				res.AddRange(GetDeviceTroubles(data.GetRange(18, 1), Properties.Resources.Trouble_21, 0, "SATEL2_LCD"));
				res.AddRange(GetDeviceTroubles(data.GetRange(19, 8), Properties.Resources.Trouble_22, 0, "SATEL2_EXPANDER"));
				res.AddRange(GetDeviceTroubles(data.GetRange(27, 1), Properties.Resources.Trouble_23, 0, "SATEL2_LCD"));
				res.AddRange(GetDeviceTroubles(data.GetRange(28, 1), Properties.Resources.Trouble_24, 0, "SATEL2_LCD"));
				res.AddRange(GetDeviceTroubles(data.GetRange(29, 1), Properties.Resources.Trouble_25, 0));
			}

			return res;
		}

		/// <summary>
		/// Печать неисправностей пятой группы.
		/// </summary>
		/// <param name="data">Двоичные данные.</param>
		/// <returns>Cписок с описанием всех неисправностей.</returns>
		public List<string> GetTroublesPart5(List<byte> data)
		{
			var res = new List<string>();
			if (data != null)
			{
				res.AddRange(GetDeviceTroubles(data.GetRange(0, 1), Properties.Resources.Trouble_26, 0));
				res.AddRange(GetDeviceTroubles(data.GetRange(1, 30), Properties.Resources.Trouble_27, 0));
			}

			return res;
		}

		/// <summary>
		/// Печать неисправностей шестой группы.
		/// </summary>
		/// <param name="data">Двоичные данные.</param>
		/// <returns>Cписок с описанием всех неисправностей.</returns>
		public List<string> GetTroublesPart6(List<byte> data)
		{
			var res = new List<string>();
			if (data != null)
			{
				// Device numbering for these slices starts at 120.
				res.AddRange(GetDeviceTroubles(data.GetRange(0, 15), Properties.Resources.Trouble_14, 120));
				res.AddRange(GetDeviceTroubles(data.GetRange(15, 15), Properties.Resources.Trouble_15, 120));
				res.AddRange(GetDeviceTroubles(data.GetRange(30, 15), Properties.Resources.Trouble_16, 120));
			}

			return res;
		}

		/// <summary>
		/// Печать неисправностей седьмой группы.
		/// </summary>
		/// <param name="data">Двоичные данные.</param>
		/// <returns>Cписок с описанием всех неисправностей.</returns>
		public List<string> GetTroublesPart7(List<byte> data)
		{
			var res = new List<string>();
			if (data != null)
			{
				// Zones start at 129 here, after the 1 to 128 covered by part 1.
				res.AddRange(GetDeviceTroubles(data.GetRange(0, USER_NAME_LENGTH), Properties.Resources.Trouble_1, 129, "SATEL2_ZONE"));
				res.AddRange(GetDeviceTroubles(data.GetRange(USER_NAME_LENGTH, USER_NAME_LENGTH), String.Format("({0}) {1}", Properties.Resources.Memory, Properties.Resources.Trouble_1), 129, "SATEL2_ZONE"));
				res.AddRange(GetDeviceTroubles(data.GetRange(32, 15), Properties.Resources.Trouble_32, 120));
			}

			return res;
		}

		/// <summary>
		/// Печать неисправностей первой группы из памяти.
		/// </summary>
		/// <param name="data">Двоичные данные.</param>
		/// <returns>Cписок с описанием всех неисправностей.</returns>
		public List<string> GetTroublesMemoryPart1(List<byte> data)
		{
			return GetTroublesPart1(data);
		}

		/// <summary>
		/// Печать неисправностей второй группы из памяти.
		/// </summary>
		/// <param name="data">Двоичные данные.</param>
		/// <returns>Cписок с описанием всех неисправностей.</returns>
		public List<string> GetTroublesMemoryPart2(List<byte> data)
		{
			var res = new List<string>();
			if (data != null)
			{
				// Reuses the part 2 parsing for the first 26 bytes, then adds memory-only slices
				// and two big-endian 16-bit codes at bytes 35–36 and 37–38, each reported only
				// when nonzero.
				res.AddRange(GetTroublesPart2(data));
				res.AddRange(GetDeviceTroubles(data.GetRange(26, 1), Properties.Resources.Trouble_33, 0, "SATEL2_LCD"));
				res.AddRange(GetDeviceTroubles(data.GetRange(27, 8), Properties.Resources.Trouble_34, 0, "SATEL2_EXPANDER"));
				if (GetTroubleCode(data.GetRange(35, 2)) > 0)
				{
					res.Add(String.Format(Properties.Resources.Trouble_35, GetTroubleCode(data.GetRange(35, 2)).ToString()));
				}
				if (GetTroubleCode(data.GetRange(37, 2)) > 0)
				{
					res.Add(String.Format(Properties.Resources.Trouble_36, GetTroubleCode(data.GetRange(37, 2)).ToString()));
				}
			}

			return res;
		}

		/// <summary>
		/// Печать неисправностей третьей группы из памяти.
		/// </summary>
		/// <param name="data">Двоичные данные.</param>
		/// <returns>Cписок с описанием всех неисправностей.</returns>
		public List<string> GetTroublesMemoryPart3(List<byte> data)
		{
			var res = new List<string>();
			if (data != null)
			{
                res.AddRange(GetDeviceTroubles(data.GetRange(0, 2), Properties.Resources.Trouble_37, USER_NAME_LENGTH));
                res.AddRange(GetDeviceTroubles(data.GetRange(2, 2), Properties.Resources.Trouble_37, USER_NAME_LENGTH));
                res.AddRange(GetDeviceTroubles(data.GetRange(15, 15), Properties.Resources.Trouble_14, 0));
				res.AddRange(GetDeviceTroubles(data.GetRange(30, 15), Properties.Resources.Trouble_15, 0));
				res.AddRange(GetDeviceTroubles(data.GetRange(45, 15), Properties.Resources.Trouble_16, 0));
			}

			return res;
		}

		/// <summary>
		/// Печать неисправностей четвертой группы из памяти.
		/// </summary>
		/// <param name="data">Двоичные данные.</param>
		/// <returns>Cписок с описанием всех неисправностей.</returns>
		public List<string> GetTroublesMemoryPart4(List<byte> data)
		{
			return GetTroublesPart4(data);
		}

		/// <summary>
		/// Печать неисправностей пятой группы из памяти.
		/// </summary>
		/// <param name="data">Двоичные данные.</param>
		/// <returns>Cписок с описанием всех неисправностей.</returns>
		public List<string> GetTroublesMemoryPart5(List<byte> data)
		{
			var res = new List<string>();
			if (data != null)
			{
				res.AddRange(GetDeviceTroubles(data.GetRange(0, USER_NAME_LENGTH), Properties.Resources.Trouble_42, 1, "SATEL2_ZONE"));
				res.AddRange(GetDeviceTroubles(data.GetRange(USER_NAME_LENGTH, USER_NAME_LENGTH), Properties.Resources.Trouble_43, 1, "SATEL2_ZONE"));
				res.AddRange(GetDeviceTroubles(data.GetRange(32, USER_NAME_LENGTH), Properties.Resources.Trouble_44, 1, "SATEL2_ZONE"));
			}

			return res;
		}

		/// <summary>
		/// Печать неисправностей шестой группы из памяти.
		/// </summary>
		/// <param name="data">Двоичные данные.</param>
		/// <returns>Cписок с описанием всех неисправностей.</returns>
		public List<string> GetTroublesMemoryPart6(List<byte> data)
		{
			return GetTroublesPart6(data);
		}

		/// <summary>
		/// Печать неисправностей седьмой группы из памяти.
		/// </summary>
		/// <param name="data">Двоичные данные.</param>
		/// <returns>Cписок с описанием всех неисправностей.</returns>
		public List<string> GetTroublesMemoryPart7(List<byte> data)
		{
			var res = new List<string>();
			if (data != null)
			{
				res.AddRange(GetDeviceTroubles(data.GetRange(0, USER_NAME_LENGTH), Properties.Resources.Trouble_42, 129, "SATEL2_ZONE"));
				res.AddRange(GetDeviceTroubles(data.GetRange(USER_NAME_LENGTH, USER_NAME_LENGTH), Properties.Resources.Trouble_43, 129, "SATEL2_ZONE"));
				res.AddRange(GetDeviceTroubles(data.GetRange(32, USER_NAME_LENGTH), Properties.Resources.Trouble_44, 129, "SATEL2_ZONE"));
			}

			return res;
		}

		/// <summary>
		/// Печать неисправностей диапазона устройств.
		/// </summary>
		/// <param name="list">Список с данными.</param>
		/// <param name="description">Описание неисправности.</param>
		/// <param name="startDeviceNumber">Начальный номер диапазона устройств.</param>
		/// <param name="objType">Тип объекта. Default null.</param>
		/// <returns>Cписок с описанием всех неисправностей в этом диапазоне устройств.</returns>
		public List<string> GetDeviceTroubles(List<byte> list, string description, int startDeviceNumber, string objType = null)
		{
			List<String> result = new List<string>();
			// Bit i reports device startDeviceNumber + i, in the order Proto.BytesToBitesList
			// returns. Example: start 1 and bit 3 set give the description formatted with "4".
			if (list.Count > 0)
			{
				List<bool> bits = Proto.BytesToBitesList(list);
				for (int i = 0; i < bits.Count; ++i, startDeviceNumber++)
				{
					string objName = null;
					if (objType != null)
					{
						// The child lookup runs for every bit, set or not. A child whose Id text
						// equals the device number adds its name in brackets.
						Child ch = _children.Where(c => startDeviceNumber.ToString() == c.Id && objType == c.Type()).FirstOrDefault();
						if (ch != null)
						{
							objName = String.Format(" [{0}]", ch.Name);
						}
					}
					if (bits[i] == true)
					{
						result.Add(String.Format(description, startDeviceNumber.ToString()) + objName);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Печать общих неисправностей системы.
		/// </summary>
		/// <param name="list">Список данных.</param>
		/// <param name="prefix">Префикс.</param>
		/// <returns>Cписок неисправностей.</returns>
		public static List<string> GetSystemTroubles(List<byte> list, string prefix)
		{
			List<String> result = new List<string>();
			if (list.Count > 0)
			{
				// Reads fixed positions 0 to 23, so the list must give at least 24 bits; the only
				// caller passes 3 bytes.
				List<bool> bits = Proto.BytesToBitesList(list);
				if (bits[0] == true)
				{
					result.Add(prefix + String.Format(Properties.Resources.TroublesWith, "OUT1"));
				}
				if (bits[1] == true)
				{
					result.Add(prefix + String.Format(Properties.Resources.TroublesWith, "OUT2"));
				}
				if (bits[2] == true)
				{
					result.Add(prefix + String.Format(Properties.Resources.TroublesWith, "OUT3"));
				}
				if (bits[3] == true)
				{
					result.Add(prefix + String.Format(Properties.Resources.TroublesWith, "OUT4"));
				}
				if (bits[4] == true)
				{
					result.Add(prefix + String.Format(Properties.Resources.TroublesWith, "+KPD"));
				}
				if (bits[5] == true)
				{
					result.Add(prefix + String.Format(Properties.Resources.TroublesWith2, "+EX1", "EX2"));
				}
				if (bits[6] == true)
				{
					result.Add(prefix + Properties.Resources.AccuProblem);
				}
				if (bits[7] == true)
				{
					result.Add(prefix + Properties.Resources.ACProblem);
				}
				if (bits[8] == true)
				{
					result.Add(prefix + String.Format(Properties.Resources.TroublesWith, "DT1"));
				}
				if (bits[9] == true)
				{
					result.Add(prefix + String.Format(Properties.Resources.TroublesWith, "DT2"));
				}
				if (bits[10] == true)
				{
					result.Add(prefix + String.Format(Properties.Resources.TroublesWith, "DTM"));
				}
				if (bits[11] == true)
				{
					result.Add(prefix + String.Format(Properties.Resources.TroublesWith, "RTC"));
				}
				if (bits[12] == true)
				{
					result.Add(prefix + String.Format(Properties.Resources.TroublesWith, "DTR"));
				}
				if (bits[13] == true)
				{
					result.Add(prefix + Properties.Resources.Trouble_45);
				}
				if (bits[14] == true)
				{
					result.Add(prefix + Properties.Resources.Trouble_46);
				}
				if (bits[15] == true)
				{
					result.Add(prefix + Properties.Resources.Trouble_47);
				}
				if (bits[16] == true)
				{
					result.Add(prefix + Properties.Resources.Trouble_48);
				}
				if (bits[17] == true)
				{
					result.Add(prefix + Properties.Resources.Trouble_49);
				}
				if (bits[18] == true)
				{
					result.Add(prefix + Properties.Resources.Trouble_50);
				}
				if (bits[19] == true)
				{
					result.Add(prefix + String.Format(Properties.Resources.Trouble_51, "1"));
				}
				if (bits[20] == true)
				{
					result.Add(prefix + String.Format(Properties.Resources.Trouble_51, "2"));
				}
				if (bits[21] == true)
				{
					result.Add(prefix + Properties.Resources.Trouble_52);
				}
				if (bits[22] == true)
				{
					result.Add(prefix + Properties.Resources.Trouble_53);
				}
				if (bits[23] == true)
				{
					result.Add(prefix + Properties.Resources.Trouble_54);
				}
			}

			return result;
		}

		/// <summary>
		/// Преобразования двух byte into number.
		/// </summary>
		/// <param name="list">Массив из двух byte.</param>
		/// <returns>Код неисправности.</returns>
		public static int GetTroubleCode(List<byte> list)
		{
			// Big-endian: list[0] is the high byte. Example: 0x01, 0x2C gives 300.
			return (list[0] << 8 | list[1]);
		}

		/// <summary>
		/// Чтение конфигурации контроллера.
		/// </summary>
		public void ReadConfiguration()
		{
			// cmd appears only in the error log.
			Proto.Commands cmd = Proto.Commands.CMD_Read_device_name;
			try
			{
				PanelChild panChild;
				List<Child> newChildren = new List<Child>();

				Functions.SendMsgToIntellect(_imh, "SATEL2", Id, "SYNC_HARDWARE", Properties.Resources.START);

				//synchronize partitions
				Functions.SendMsgToIntellect(_imh, "SATEL2", Id, "SYNC_HARDWARE", Properties.Resources.SYNC_OBJECT);
				// Partitions 1 to 8 become SATEL2_OBJECT children directly under the gateway, with
				// ids "gatewayId.n".
				for (ushort i = 1; i <= 8; i++)
				{
					if (GetAChild(ChildType.Object, i, out panChild))
					{
						Program.Log.Info(panChild.Log("-1"));

						string sid = string.Format("{0}.{1}", Id, panChild.Number);
						string sname = string.Format(ElementNameFormat, Name, tryGetAsInt(Id), panChild.Name, panChild.Number, sid);
						CreateChildInIntellect(Id, sid, "SATEL2_OBJECT", sname, null);

						newChildren.Add(new SObject(new Msg("SATEL2_OBJECT", sid, "INIT", String.Format("parent_id<{0}>", Id))));
					}
				}

				//synchronize groups
				Functions.SendMsgToIntellect(_imh, "SATEL2", Id, "SYNC_HARDWARE", Properties.Resources.SYNC_GROUP);
				for (ushort i = 1; i <= 32; i++)
				{
					if (GetAChild(ChildType.Group, i, out panChild))
					{
						Program.Log.Info(panChild.Log(Proto.GetGroupTypeText(panChild.Function)));

						// A group without a partition is placed under partition 1, and the
						// operator is told.
						if (panChild.Parent == 0)
						{
							panChild.Parent = 1;
							Functions.SendMsgToIntellect(_imh, "SATEL2", Id, "SYNC_HARDWARE", string.Format(Properties.Resources.GroupNotAssignedToObjeckt, panChild.Number, panChild.Name));
						}

						string sid = string.Format("{0}.{1}", Id, panChild.Number);
						string sparentid = string.Format("{0}.{1}", Id, panChild.Parent);
						string sname = string.Format(ElementNameFormat, Name, tryGetAsInt(Id), panChild.Name, panChild.Number, sid);
						CreateChildInIntellect(sparentid, sid, "SATEL2_GROUP", sname, Proto.GetGroupTypeText(panChild.Function), "satel2_group");

						newChildren.Add(new Group(new Msg("SATEL2_GROUP", sid, "INIT", String.Format("parent_id<{0}>", sparentid))));
					}
				}

				//sync zones
				Functions.SendMsgToIntellect(_imh, "SATEL2", Id, "SYNC_HARDWARE", Properties.Resources.SYNC_ZONE);
				// Zones 1 to MaxZones sit under their partition's object, and the icon marker
				// depends on the zone function code.
				for (ushort i = 1; i <= PanelModule.MaxZones; i++)
				{
					if (GetAChild(ChildType.Zone, i, out panChild))
					{
						Program.Log.Info(panChild.Log(Proto.GetZoneReactText(panChild.Function)));

						string sid = string.Format("{0}.{1}", Id, panChild.Number);
						string sname = string.Format(ElementNameFormat, Name, tryGetAsInt(Id), panChild.Name, panChild.Number, sid);
						string sparentid = string.Format("{0}.{1}", Id, panChild.Parent);
						string marker = "satel2_pir";

						// 37 is tested before the 32–40 range, so it gets its own marker.
						if (panChild.Function == 37)
						{
							marker = "satel2_firemcp";
						}
						else if (panChild.Function >= 32 && panChild.Function <= 40)
						{
							marker = "satel2_firedet";
						}

						CreateChildInIntellect(sparentid, sid, "SATEL2_ZONE", sname, Proto.GetZoneReactText(panChild.Function), marker);

						newChildren.Add(new Zone(new Msg("SATEL2_ZONE", sid, "INIT", String.Format("parent_id<{0}>", sparentid))));
					}
				}

				//sync outputs
				Functions.SendMsgToIntellect(_imh, "SATEL2", Id, "SYNC_HARDWARE", Properties.Resources.SYNC_OUTPUT);
				// Outputs are also scanned up to MaxZones; those with function 0 are logged but
				// not created.
				for (ushort i = 1; i <= PanelModule.MaxZones; i++)
				{
					if (GetAChild(ChildType.Output, i, out panChild))
					{
						Program.Log.Info(panChild.Log(Proto.GetOutputTypeText(panChild.Function)));

						if (panChild.Function != 0)
						{
							string sid = string.Format("{0}.{1}", Id, panChild.Number);
							string sname = string.Format(ElementNameFormat, Name, tryGetAsInt(Id), panChild.Name, panChild.Number, sid);
							if (panChild.Function == 101)
							{
								CreateChildInIntellect(Id, sid, "SATEL2_RELAY", sname, Proto.GetOutputTypeText(panChild.Function), "satel2_relay10");
							}
							else
							{
								CreateChildInIntellect(Id, sid, "SATEL2_RELAY", sname, Proto.GetOutputTypeText(panChild.Function), "satel2_relay");
							}

							newChildren.Add(new Output(new Msg("SATEL2_RELAY", sid, "INIT", String.Format("parent_id<{0}>", Id))));
						}
					}
				}

				//sync expanders
				Functions.SendMsgToIntellect(_imh, "SATEL2", Id, "SYNC_HARDWARE", Properties.Resources.SYNC_EXPANDER);
				// Expander addresses 129 to 192 map to ids counting from 0.
				ushort devNum = 129;
				ushort expId = 0;
				while (devNum <= 192)
				{
					if (GetAChild(ChildType.Expander_LCD, devNum, out panChild))
					{
						Program.Log.Info(panChild.Log(Proto.GetExpanderTypeText(panChild.Function)));

						if (panChild.Function != 0)
						{
							string sid = string.Format("{0}.{1}", Id, expId);
							string sname = string.Format(ElementNameFormat, Name, tryGetAsInt(Id), panChild.Name, panChild.Number, sid);

							CreateChildInIntellect(Id, sid, "SATEL2_EXPANDER", sname, Proto.GetExpanderTypeText(panChild.Function), "satel2_exp");

							newChildren.Add(new Expander(new Msg("SATEL2_EXPANDER", sid, "INIT", String.Format("parent_id<{0}>", Id))));

                            // Door
							if ((panChild.Function >= (byte)Proto.Expanders.INT_OR_EX && panChild.Function <= (byte)Proto.Expanders.INT_ERMM) ||
								panChild.Function == (byte)Proto.Expanders.INT_EKM4)
							{
	                            // Door-capable expander types also get a SATEL2_DOOR at expId + 1;
	                            // since lookups match on type too, it may share its id with the
	                            // next expander.
	                            sid = string.Format("{0}.{1}", Id, expId + 1);
	                            sname = string.Format(ElementNameFormat, Name, tryGetAsInt(Id), panChild.Name, panChild.Number, sid);

	                            CreateChildInIntellect(Id, sid, "SATEL2_DOOR", sname, null, "satel2_door");

                                newChildren.Add(new Door(new Msg("SATEL2_DOOR", sid, "INIT", String.Format("parent_id<{0}>", Id))));
                            }
						}
					}
					devNum++;
					expId++;
				}

				//sync lcd
				Functions.SendMsgToIntellect(_imh, "SATEL2", Id, "SYNC_HARDWARE", Properties.Resources.SYNC_LCD);
				// Keypad addresses 193 to 210 map to ids counting from 0.
				ushort lcdNum = 193;
				ushort lcdIdNum = 0;
				while (lcdNum <= 210)
				{
					if (GetAChild(ChildType.Expander_LCD, lcdNum, out panChild))
					{
						Program.Log.Info(panChild.Log(Proto.GetLCDTypeText(panChild.Function)));

						if (panChild.Function != 0)
						{
							string sid = string.Format("{0}.{1}", Id, lcdIdNum);
							string sname = string.Format(ElementNameFormat, Name, tryGetAsInt(Id), panChild.Name, panChild.Number, sid);

							CreateChildInIntellect(Id, sid, "SATEL2_LCD", sname, Proto.GetLCDTypeText(panChild.Function), "satel2_lcd");

							newChildren.Add(new LCD(new Msg("SATEL2_LCD", sid, "INIT", String.Format("parent_id<{0}>", Id))));
						}
					}
					lcdNum++;
					lcdIdNum++;
				}

				//удаляем пустые объекты сателлита, которых нет в новой конфигурации
				Functions.SendMsgToIntellect(_imh, "SATEL2", Id, "SYNC_HARDWARE", Properties.Resources.SYNC_DEL);
				// Partition objects with no group are removed first, then every current child
				// except templates that the new scan did not produce.
				DeleteSatelObjectsIfEmpty(newChildren);
				DeleteObjectsNoLongerExist(newChildren);

				Thread.Sleep(500);

				Functions.SendMsgToIntellect(_imh, "SATEL2", Id, "SYNC_HARDWARE", Properties.Resources.STOP);
			}
			catch (Exception e)
			{
				// Any exception, such as a reply too short for GetRange, ends the sync and sends
				// SYNC_ERROR; objects already created or updated stay.
				Program.Log.ErrorFormat("Error in function 'ReadConfiguration' for command {0} (0x{0:X}); Description: {1}", cmd, e.ToString());
				Functions.SendMsgToIntellect(_imh, "SATEL2", Id, "SYNC_HARDWARE", Properties.Resources.SYNC_ERROR);
			}
		}

		/// <summary>
		/// Удаляет из дерева объекты, которые не существуют в контроллере.
		/// </summary>
		/// <param name="newChildren">Список объектов в контроллере.</param>
		private void DeleteObjectsNoLongerExist(List<Child> newChildren)
		{
			// Sends deletions to the host only; _children itself is not changed here.
			foreach (Child child in _children)
			{
				// do not delete inherited templates
				if (child.Type() == "SATEL2_TEMPLATE")
					continue;
				Child newChh = newChildren.Where(o => child.Id == o.Id && child.Type() == o.Type()).FirstOrDefault();
				if (newChh == null)
				{
					Functions.DeleteObject(_imh, child.Id, child.Type());
					Functions.SendMsgToIntellect(_imh, "SATEL2", Id, "SYNC_HARDWARE",
						string.Format(Properties.Resources.RemovedObjectInfo, child.Name, child.Id));
				}
			}
		}

		public static object tryGetAsInt(string value)
		{
			int number;
			// Returns an int for numeric ids so numeric format specifiers in ElementNameFormat
			// apply; other ids are passed as strings.
			if (int.TryParse(value, out number))
			{
				return number;
			}
			return value;
		}

		/// <summary>
		/// Запрос имени удаленного объекта.
		/// </summary>
		/// <param name="type">Тип объекта.</param>
		/// <param name="number">Номер объекта.</param>
		/// <param name="pc">Полученный объект (объект получен только при положительном отклике от сателлита).</param>
		/// <returns>true, если имя объекта получено правильно.</returns>
		private bool GetAChild(ChildType type, ushort number, out PanelChild pc)
		{
			pc = new PanelChild(type, number);
			Proto.Commands cmd = Proto.Commands.CMD_Read_device_name;
			// The request is the type byte and the number byte; number 256 does not fit a byte and
			// is sent as 0.
			SatelPacket request = new SatelPacket(cmd, new List<byte>() { (byte)pc.Type, (number == 256) ? (byte)0x00 : (byte)pc.Number });
			SatelPacket response = _transport.DoCommandSync(this, request); //response can be = null
			string prefix = String.Format("[{0}:{1}] ", pc.Type, pc.Number);
			if (response != null)
			{
				// A CMD_Result reply means the panel refused the read, for example for an unused
				// number; its answer text is logged.
				if (response.Command == Proto.Commands.CMD_Result)
				{
					Program.Log.Info(prefix + Proto.GetTextOfAnswer((Proto.AnswerCodes)response.Data[0]));
					return false;
				}
				// Reply layout read here: function at byte 2, a 16-byte name from byte 3, and a
				// parent at byte 19 only when the reply is exactly 20 bytes long.
				pc.Name = Proto.GetDataAsString(response.Data.GetRange(3, USER_NAME_LENGTH));
				pc.Function = response.Data[2];
				if (response.Data.Count == 20)
				{
					pc.Parent = response.Data[19];
					if (pc.Type == ChildType.Group)
					{
						// For groups on a module that is not version 2+, the parent number is
						// raised by one.
						if (!CommunicationModule.IsVersion2Plus.Value)
							pc.Parent++;
					}
				}
				return true;
			}
			else
			{
				Program.Log.DebugFormat("No answer for command: {0} (0x{0:X})", cmd);
				return false;
			}
		}

		/// <summary>
		/// Создание объекта в дереве Intellect.
		/// </summary>
		/// <param name="parentId">Идентификатор родителя.</param>
		/// <param name="objId">Идентификатор объекта.</param>
		/// <param name="objType">Тип объекта.</param>
		/// <param name="objName">Имя объекта.</param>
		/// <param name="objFunction">Функция объекта.</param>
		/// <param name="marker">Маркер графического изображения объекта.
		/// Если параметр не указан, то изображение будет установлено по умолчанию.
		/// </param>
		private void CreateChildInIntellect(string parentId, string objId, string objType, string objName, string objFunction, string marker = null)
		{
			// Builds a CORE UPDATE_OBJECT message. Names are sent for objects not yet in
			// _children, or always when UpdateWithoutNames is off; the marker is sent only for new
			// objects, so existing ones keep theirs.
			Msg updateObjMsg = new Msg("CORE", "", "UPDATE_OBJECT");
			var current = _children.Where(i => objId == i.Id && objType == i.Type()).FirstOrDefault();
			if (!UpdateWithoutNames || current == null)
			{
				updateObjMsg.SetParam("objname", objName);
				updateObjMsg.SetParam("name", objName);
			}
			if (marker != null && current == null)
			{
				updateObjMsg.SetParam("_marker", marker);
			}
			updateObjMsg.SetParam("parent_id", parentId);
			updateObjMsg.SetParam("objid", objId);
			updateObjMsg.SetParam("objtype", objType);
			updateObjMsg.SetParam("type", objFunction);
			Functions.SendMsgToIntellect(_imh, updateObjMsg);
		}

		/// <summary>
		/// Удаление объектов сателлита и всех их потомков, если им нет описания в текущей конфигурации контроллера.
		/// </summary>
		/// <param name="newChildren">Текущая конфигурация контроллера.</param>
		private void DeleteSatelObjectsIfEmpty(List<Child> newChildren)
		{
			// A partition object is deleted only when neither the new scan nor the current
			// children have a group under it.
			for (ushort i = 1; i <= 8; i++)
			{
				string objectId = string.Format("{0}.{1}", Id, i);
				if (newChildren.Where(g => objectId == g.ParentId && "SATEL2_GROUP" == g.Type()).FirstOrDefault() == null &&
					_children.Where(g => objectId == g.ParentId && "SATEL2_GROUP" == g.Type()).FirstOrDefault() == null
					)
				{
					Program.Log.InfoFormat("Partition {0} is empty.", i);
					Functions.DeleteObject(_imh, objectId, "SATEL2_OBJECT");
				}
			}
		}
		#endregion COMMUNICATION METHODS

		#region Passage

		void getUserName(ushort userNumber, out string userName, out string userId)
		{
			userName = string.Empty;
			userId = string.Empty;

			// Scans all stored id-to-number pairs, and a later match overwrites an earlier one.
			foreach (var userPair in _storage.GetIntellectIdToUserNumbers())
			{
				User int_user;
				if (userPair.Value == userNumber && SprParser.Get().IntellectUsers.TryGetValue(userPair.Key, out int_user))
				{
					userId = int_user.Id;
					userName = SprParserObjectsExtentions.GetNameAndSurname(int_user);
				}
			}

			// Without a host name the panel is asked for the name of that user number, which costs
			// one more request.
			if (string.IsNullOrEmpty(userName))
			{
				PanelChild pchild;
				if (GetAChild(ChildType.User, userNumber, out pchild))
				{
					userName = pchild.Name;
				}
			}
		}

		private void sendEvent(Msg msg)
		{
			Functions.SendMsgToIntellect(_imh, msg);
		}

		private void sendEvent(Msg msg, string newAction, string addInfo = null)
		{
			// The copy is rebuilt from the message's text form, so the original keeps its action
			// while the copy's param0 holds the original action, user or sender text and addInfo.
			Msg evtMsg = new Msg(msg.ToString());
			evtMsg.Action = newAction;

			string param0 = msg.Action + addInfoFromReact(evtMsg);
			if (!string.IsNullOrEmpty(addInfo))
			{
				string resultMes = string.Format("{0} {1}", param0, addInfo);
				evtMsg.SetParam("param0", normalizeParam0(resultMes));
			}
			else
			{
				evtMsg.SetParam("param0", normalizeParam0(param0));
			}
			sendEvent(evtMsg);
		}

		private static string normalizeParam0(string addInfo)
		{
			// Message parameters are written as name<value>, as the parent_id<...> strings in
			// ReadConfiguration show, so angle brackets become braces and single quotes become
			// double quotes.
			return addInfo?.Replace('<', '{').Replace('>', '}').Replace('\'', '\"');
		}

		private static string addInfoFromReact(Msg react)
		{
			// Also sets param1 and param2 on the given message. Example: user_id "7" and sender
			// "op" give " - op : " followed by the user's text, or by the unknown-user text with
			// the id.
			string userId = react.GetParam("user_id");
			string sender = getSrcSenderParam(react);
			if (!string.IsNullOrEmpty(userId))
			{
				string userPresentation = String.Format("{0} {1}", Properties.Resources.Unknown_user, userId);
				if (SprParser.Get().IntellectUsers.ContainsKey(userId))
				{
					userPresentation = SprParser.Get().IntellectUsers[userId].ToNiceString();
				}
				react.SetParam("param1", userId);
				react.SetParam("param2", sender);
				return String.Format(" - {0} : {1}",
					sender,
					userPresentation);
			}
			else if (!string.IsNullOrEmpty(sender))
			{
				react.SetParam("param2", sender);
				return String.Format(" - {0}", sender);
			}
			return string.Empty;
		}

		private static string getSrcSenderParam(Msg react)
		{
			// __src_sender takes priority over sender when present.
			if (react.ContainsParam("__src_sender"))
				return react.GetParam("__src_sender");

			return react.GetParam("sender");
		}

		private void sendAccounts(Msg react)
		{
			// Full rewrite: read the panel's user bitmap, remove every listed user, clear storage,
			// then write every host user.
			if (!ManageUsers)
			{
				return;
			}

			sendEvent(react, "CMD_START");

			List<byte> usersList;
			string cmd;
			// The && chain stops at the first failed step. Any failure leaves
			// FullSendAccountsNeeded set, which keeps syncUsers idle until a later SEND_ACCOUNTS
			// succeeds.
			if (readUsersList(out usersList) && removeUsers(usersList) && writeUsers())
			{
				Program.Log.Info("Accounts were written");
				cmd = "CMD_DONE";
				_storage.FullSendAccountsNeeded = false;
			}
			else
			{
				Program.Log.Info("Failed to write accounts");
				cmd = "CMD_FAIL";
				_storage.FullSendAccountsNeeded = true;
			}
			sendEvent(react, cmd);
		}

		/// <summary>
		/// Handles a dynamic change of a user.
		/// </summary>
		/// <param name="e"></param>
		private void onUserDynamic(DynamicArgs<User> e)
		{
			if (!ManageUsers)
			{
				return;
			}

			bool result = true;
			var changes = new WhatChangedInUser();
			User user = null;

			// A change with no new object is a deletion. It needs a stored number; without one
			// only a warning is logged and the report still says success.
			if (e.ObjNew == null)
			{
				user = e.ObjOld;
				byte int_num;
				if (_storage.TryGetNumber(user.Id, out int_num))
				{
					changes.Operation = WhatChangedInUser.OperationType.Remove;
					result = removeUserFromController(int_num);
				}
				else
				{
					Program.Log.WarnFormat("Cannot remove user {0} which not exist in the storage!!!", user.Id);
				}
			}
			else
			{
				user = e.ObjNew;
				result = writeUserWithCheckingChanges(user, ref changes);
			}

			notifyUserChangeOperation(result, user, changes);
		}

		private void notifyUserChangeOperation(bool result, User user, WhatChangedInUser changes, string userId = "")
		{
			// Only results allowed by the logging flags are reported. The resource text gets the
			// name as {0} and the id as {1}, and _settings must be non-null.
			if (result && !_logSuccessDynamic)
				return;

			if (!result && !_logFailedDynamic)
				return;

			string str = string.Empty;
			switch (changes.Operation)
			{
				case WhatChangedInUser.OperationType.Create:
					str = Properties.Resources.PersonCreating;
					break;
				case WhatChangedInUser.OperationType.Remove:
					str = Properties.Resources.PersonRemoving;
					break;
				case WhatChangedInUser.OperationType.Update:
					if (changes.IsAnyChanges())
					{
						str = Properties.Resources.PersonChanging;
					}
					else
					{
						str = Properties.Resources.PersonNoNeedToUpdate;
					}
					break;
			}

			// The result goes to the gateway object itself, not to the user.
			Msg outcome = new Msg(_settings.SourceType, _settings.SourceId, result ? "CMD_DONE" : "CMD_FAIL");
			if (user == null)
			{
				outcome.SetParam("param0", string.Format(str, "", userId));
			}
			else
			{
				outcome.SetParam("param0", string.Format(str, user.GetNameAndSurname(), user.Id));
			}
			sendEvent(outcome);
		}

		private bool readUsersList(out List<byte> usersList)
		{
			usersList = null;

			// Without a transport nothing is sent, and the caller treats it as a failure.
			if (_transport == null)
			{
				Program.Log.Info("Failed to read users list. No transport.");
				return false;
			}

			var data = Proto.GetPassAsList(Password);
			data.Add(ADMIN_NUMBER);

			var request = new SatelPacket(Proto.Commands.CMD_READ_USER_LIST, data);
			var response = _transport.DoCommandSync(this, request);

			byte code;
			if (isItBadResponse(response, "read users list", out code))
			{
				return false;
			}

			usersList = new List<byte>();
			for (int i = 0; i < Proto.GetMaxUsers(PanelModule.Type); i++)
			{
				// The bitmap starts at reply byte 31, least significant bit first, and bit i means
				// user number i + 1. Example: i = 10 reads bit 2 of byte 32 and adds user 11.
				int byteNumber = 31 + (i / 8);
				int bitNumber = i % 8; //we consider for least significant bits
				if (BitUtils.GetBit(response.Data[byteNumber], bitNumber))
				{
					usersList.Add((byte)(i + 1));
				}
			}
			return true;
		}

		private bool removeUsers(List<byte> usersList)
		{
			// Storage is cleared before the panel removals; a removal failure stops the loop and
			// sendAccounts keeps the full-resend flag.
			_storage.ClearUsers();
			_storage.ClearUsersData();
			foreach (var num in usersList)
			{
				if (!removeUserFromController(num))
				{
					return false;
				}
			}
			return true;
		}

		private bool removeUserFromController(byte userNum)
		{
			var data = Proto.GetPassAsList(Password);
			data.Add(userNum);

			var request = new SatelPacket(Proto.Commands.CMD_REMOVE_USER, data);
			var response = _transport.DoCommandSync(this, request);

			byte code;
			// Answer code 3 counts as success, and the storage entries for the number are cleared
			// then as well.
			if (isItBadResponse(response, "remove users", out code) && code != 3 /* not in memory, means nothing to do */)
			{
				return false;
			}

			string userId;
			if (_storage.TryToFindUserIdByNumber(userNum, out userId))
			{
				_storage.RemoveByUserId(userId);
			}
			_storage.RemoveUserData(userNum);
			return true;
		}

		private byte? findFreeUserNumber(string intellectId)
		{
			byte userNumber;
			// A user already written keeps the number stored for them.
			if (_storage.TryGetNumber(intellectId, out userNumber))
				return userNumber;

			int count = _storage.GetCount();
			if (count == Proto.GetMaxUsers(PanelModule.Type))
			{
				Program.Log.InfoFormat("Failed to find free user number. Too many users. Count of numbers: {0}", count);
				return null;
			}
			// Otherwise the lowest number not in storage, starting at 1, is used. Example: stored
			// 1, 2 and 4 give 3. Null when storage already holds the panel's maximum.
			for (byte i = 1; i <= Proto.GetMaxUsers(PanelModule.Type); ++i)
			{
				if (!_storage.ContainsNumber(i))
					return i;
			}
			Program.Log.Warn("Failed to find free user number");
			return null;
		}

		private bool writeUsers()
		{
			_storage.ClearUsersData();
			var users = SprParser.Get().IntellectUsers.Values;
			foreach (var user in users)
			{
				if (!writeUserToController(user))
				{
					return false;
				}
			}
			return true;
		}

		private int nextSecureInt(int minValue, int maxValue)
		{
			// A uniform 32-bit value reduced modulo the range, giving results from minValue up to
			// maxValue - 1. Example: (10000000, 99999999) always gives an 8-digit PIN.
			byte[] buffer = new byte[4];
			rnd.GetBytes(buffer);
			uint range = (uint)(maxValue - minValue);
			return minValue + (int)(BitConverter.ToUInt32(buffer, 0) % range);
		}

		private bool checkIfUserShouldBeWrittenToController(User user, out List<int> groups, out List<int> doors, out long pin)
		{
			groups = doors = null;
			pin = 0;
			// Blocked users, users whose start date is still ahead, expired users and users with
			// no accessible group are all rejected. groups and doors stay null after the early
			// exits.
			if (user.IsBlocked)
			{
				Program.Log.DebugFormat("User was skipped. He is locked. UserId: {0}", user.Id);
				return false; // important
			}
			if (user.Begin.HasValue && user.Begin.Value > DateTime.Now)
			{
				Program.Log.DebugFormat("User was skipped because of begin date. UserId: {0}", user.Id);
				return false; // important
			}
			if (user.Expired.HasValue && user.Expired.Value < DateTime.Now)
			{
				Program.Log.DebugFormat("User was skipped because of expired date. UserId: {0}", user.Id);
				return false; // important
			}

			getPartitionsForUser(user, out groups, out doors);
			if (groups.Count == 0) // user is not related to controller
			{
				Program.Log.DebugFormat("User was skipped. User is not related to controller. UserId: {0}", user.Id);
				return false; // important
			}

			// if the PIN is not defined, a random one is generated
			if(!long.TryParse(user.PinCode, out pin))
				pin = nextSecureInt(10000000, PIN_MAX_VALUE); // 10000000 should be != 0 to use 8 numbers in pin
			// A non-numeric PIN was just replaced by a random 8-digit one, so only numeric host
			// PINs below 1000 or above 99999999 are rejected here, each with an operator message.
			if (pin < PIN_MIN_VALUE)
			{
				Program.Log.InfoFormat("User was skipped. Wrong PIN code. UserId: {0} PIN: {1}", user.Id, pin);
				string errText = String.Format(Properties.Resources.WrongPin, user.Id, user.Name);
				SendOperatorMsg(errText);
				return false;
			}

			if (pin > PIN_MAX_VALUE)
			{
				Program.Log.InfoFormat("User was skipped. PIN is too long. UserId: {0} PIN: {1}", user.Id, pin);
				string errText = String.Format(Properties.Resources.LongPin, user.Id, user.Name);
				SendOperatorMsg(errText);
				return false;
			}
			return true;
		}

		private bool getCreateUserData(User user, List<int> groups, List<int> doors, long pin, out byte? number, out List<byte> req)
		{
			req = null;
			// Fails, with an operator message, only when the panel has no free number left.
			number = findFreeUserNumber(user.Id);
			if (number == null)
			{
				Program.Log.WarnFormat("Failed to find free user number. UserId: {0}", user.Id);
				string errText = String.Format(Properties.Resources.FullController, user.Id, user.Name);
				SendOperatorMsg(errText);
				return false;
			}
			getUpdateUserData(user, groups, doors, pin, number.Value, out req);
			// The trailing 0x00 is the only difference from update data; updateUserInController
			// adds the same byte after a successful change so stored copies compare equal in
			// getChanges.
			req.Add(0x00);
			return true;
		}

		private void getUpdateUserData(User user, List<int> groups, List<int> doors, long pin, byte number, out List<byte> req)
		{
			byte accountInformation = 0; //Types of restrictions on user access.
			byte endTime = 0; //End of user access in days.
			// With an expiry date both account bits are set and endTime is days left plus one,
			// capped at 254. Example: 10 days and some hours left give 11.
			if (user.Expired != null)
			{
				accountInformation = 3; //BIT (0 - User locked, 1 - User locked (BIT)), BIT (0 - no limit endTime, 1 - limit endTime (App_time)))
				endTime = (byte)Math.Min(MAX_EXPIRED_DAYS, (user.Expired.Value - DateTime.Now).Days + 1);
			}


			req = Proto.GetPassAsList(Password);
			req.Add(number);

			List<byte> pinList = Proto.GetPassAsList(pin.ToString());
			// Only the first four bytes of the PIN's encoding are sent.
			req.AddRange(new[] { pinList[0], pinList[1], pinList[2], pinList[3] });

			req.AddRange(new byte[] { 0xff, 0xff });//Partitions the user does not have access to manage.
			int val = 0; //Groups that user has access to.
			foreach (int groupNum in groups)
			{
				val = BitUtils.SetBit(val, groupNum, true);
			}
			// The group bitmap built by BitUtils.SetBit is written as 4 bytes in BitConverter's
			// byte order.
			byte[] temp = BitConverter.GetBytes(val);
			req.AddRange(temp);
			byte userRight0, userRight1, userRight2, userRight4;
			getArmingDisarming(user, out userRight0, out userRight1, out userRight2, out userRight4);

			req.Add((byte)(userRight4 | accountInformation )); //7 byte //Rights
			req.Add(endTime);
			req.Add(0x00);
			req.AddRange(new[] { userRight0, userRight1, userRight2 });//10, 11, 12

			// The name is cut to 16 characters, encoded with Encoding.Default and padded with
			// spaces up to 16 bytes.
			string userName = user.Name.Length > USER_NAME_LENGTH
				? user.Name.Substring(0, USER_NAME_LENGTH)
				: user.Name;


			byte[] bytes = System.Text.Encoding.Default.GetBytes(userName);
			for (int i = 0; i < bytes.Length; ++i)
			{
				req.Add(bytes[i]);
			}

			for (int i = bytes.Length; i < USER_NAME_LENGTH; ++i)
			{
				req.Add(0x20);
			}
		}

		private bool writeUserToController(User user)
		{
			// Nothing is written without a connected transport and a panel object; that counts as
			// failure.
			if (!_transport.Connected || PanelModule == null)
			{
				Program.Log.WarnFormat("User was skipped. Panel is not connected. UserId: {0}", user.Id);
				return false;
			}

			List<int> groups, doors;
			long pin;
			// Ineligible users count as success, so writeUsers goes on with the rest.
			if (!checkIfUserShouldBeWrittenToController(user, out groups, out doors, out pin))
			{
				return true;
			}

			List<byte> req;
			byte? number;
			if (!getCreateUserData(user, groups, doors, pin, out number, out req))
			{
				return false;
			}

			SatelPacket request = new SatelPacket(Proto.Commands.CMD_CREATE_USER, req);
			SatelPacket response = _transport.DoCommandSync(this, request);
			UserInController uic = new UserInController();
			var intRes = checkWritePersonResponse(response);
			switch (intRes)
			{
				// Only success stores the number mapping and the data sent. UserDuplicate tells
				// the operator and returns true without storing or writing cards and locks.
				case WritePersonResponse.Success:
					_storage.InsertUser(user.Id, number.Value);
					uic.Data = req.ToArray(); // save for check
					_storage.InsertOrUpdateUsersData(number.Value, uic);
					break;
				case WritePersonResponse.Failed:
					return false;
				case WritePersonResponse.UserDuplicate:
					string errText = String.Format(Properties.Resources.UserExist, user.Id, user.GetNameAndSurname());
					SendOperatorMsg(errText);
					return true; //не может записаться повторно => помечаем как записанный => и продолжаем работить в нормальном режиме, аля все ок
				default:
					break;
			}

			List<byte> cardData;
			if (!getProximityCardsData(user, number.Value, out cardData))
			{
				return false;
			}

			if (!writeProximityCard(cardData))
			{
				return false;
			}

			// The same uic is saved again after the card and after the locks, so the stored record
			// grows with each successful step.
			if (cardData != null)
			{
				uic.ProximityCards = cardData.ToArray(); // save for check
				_storage.InsertOrUpdateUsersData(number.Value, uic);
			}

			List<byte> locksData;
			if (!getUserLocksData(user, number.Value, doors, out locksData))
			{
				return false;
			}

			bool lockRes = writeUserLocks(locksData);
			if (lockRes && locksData != null)
			{
				uic.Locks = locksData.ToArray(); // save for check
				_storage.InsertOrUpdateUsersData(number.Value, uic);
			}
			return lockRes;
		}

		private bool getUserLocksData(User user, byte number, List<int> doors, out List<byte> userLocksData)
		{
			userLocksData = null;
			// Door n sets bit n % 8 of byte n / 8. Example: door 10 sets bit 2 of byte 1. Door
			// numbers must be below 64 to fit the 8 bytes.
			byte[] bytes = new byte[8]; // 64 doors. Each bit has an corresponding door.
			foreach (int doorNum in doors)
			{
				int localByte = doorNum / 8;
				int localBit = doorNum % 8;
				bytes[localByte] |= (byte)((1) << localBit);
			}
			userLocksData = Proto.GetPassAsList(Password);
			userLocksData.Add(number);
			userLocksData.AddRange(bytes);
			return true;
		}

		private bool updateUserInController(User user, byte number, WhatChangedInUser changes)
		{
			if (!_transport.Connected || PanelModule == null)
			{
				Program.Log.WarnFormat("User was skipped. Panel is not connected. UserId: {0}", user.Id);
				return false;
			}

			// Only the parts getChanges flagged are rewritten, and each stored part is replaced
			// right after its own write succeeds.
			if (!changes.IsAnyChanges())
			{
				return true;
			}

			List<int> groups, doors;
			long pin;
			if (!checkIfUserShouldBeWrittenToController(user, out groups, out doors, out pin))
			{
				return true;
			}

			UserInController uicData;
			// getChanges returns true only after loading the stored data for this number, so
			// uicData is filled on this path.
			_storage.TryToGetUserData(number, out uicData);

			if (changes.Data)
			{
				// information about user obtained after the creation and update
				List<byte> req;
				getUpdateUserData(user, groups, doors, pin, number, out req);
				SatelPacket request = new SatelPacket(Proto.Commands.CMD_CHANGE_USER, req);
				SatelPacket response = _transport.DoCommandSync(this, request);
				var intRes = checkWritePersonResponse(response);
				switch (intRes)
				{
					case WritePersonResponse.Success:
						req.Add(0x00);
						uicData.Data = req.ToArray(); // save for check
						_storage.InsertOrUpdateUsersData(number, uicData);
						break;
					case WritePersonResponse.Failed:
						return false;
					case WritePersonResponse.UserDuplicate:
						string errText = String.Format(Properties.Resources.UserExist, user.Id, user.GetNameAndSurname());
						SendOperatorMsg(errText);
						return true; //не может записаться повторно => помечаем как записанный => и продолжаем работить в нормальном режиме, аля все ок
					default:
						break;
				}
			}

			if (changes.Cards)
			{
				List<byte> cardData;
				if (!getProximityCardsData(user, number, out cardData))
				{
					return false;
				}

				// Storage has a card but the user no longer has one, so the user is removed and
				// written again in full.
				if (cardData == null && uicData.ProximityCards != null)
				{
					// The panel holds the card until the user record goes, so the user is written anew.
					return removeUserFromController(number) && writeUserToController(user);
				}

				if (!writeProximityCard(cardData))
				{
					return false;
				}

				// A null here means the user had no stored card either, so null is saved.
				uicData.ProximityCards = cardData?.ToArray(); // save
				_storage.InsertOrUpdateUsersData(number, uicData);
			}

			if (changes.Locks)
			{
				List<byte> locksData;
				if (!getUserLocksData(user, number, doors, out locksData))
				{
					return false;
				}

				if (!writeUserLocks(locksData))
				{
					return false;
				}

				uicData.Locks = locksData?.ToArray(); // save
				_storage.InsertOrUpdateUsersData(number, uicData);
			}

			return true;
		}

		private void SendOperatorMsg(string msg)
		{
			Msg respMsg = new Msg(_settings.SourceType, _settings.SourceId, "OPERATOR_MESSAGE");
			respMsg.SetParam("param0", msg);
			sendEvent(respMsg);
		}

		private bool writeUserLocks(List<byte> userLocksData)
		{
			// Null data means nothing to write and counts as success.
			if (userLocksData == null)
			{
				return true;
			}
			SatelPacket request = new SatelPacket(Proto.Commands.CMD_WRITE_USER_LOCKS, userLocksData);
			SatelPacket response = _transport.DoCommandSync(this, request);

			byte code;
			return !isItBadResponse(response, "Write user locks", out code);
		}

		/// <summary>
		/// Gets deriving masks and determining rights.
		/// </summary>
		private void getArmingDisarming(User user, out byte userRight0, out byte userRight1, out byte userRight2, out byte userRight4)
		{
			var templates = findAllTemplates();
			userRight0 = userRight1 = userRight2 = userRight4 = 0;
			byte userType = 0;
			// Always-level users get every right bit and 0xE0 in the fourth byte. Other users
			// combine the rights and type of every template child they can reach; with no matching
			// template all rights stay zero.
			if (user.IsAlwaysLevel)
			{
				byte mask = 0xff;
				userRight0 = userRight1 = userRight2 = mask;
				userRight4 = 0xE0; // full-featured access
				return; // done with alwaysLevel
			}
			foreach (JaldeRen.Level.AccessPoint ap in SprParser.Get().GetAccessPoints(user, true))
			{
				if (ap.Type != "SATEL2_TEMPLATE")
					continue;
				Child temp = templates.Find(t1 => t1.Id == ap.Id);
				if (temp == null)
					continue;
				int userRights = ((Template)temp).Settings.GetParamAsInt32("_user_rights");

				// _user_rights gives its low three bytes in order. Example: 0x030201 gives 0x01,
				// 0x02, 0x03.
				userRight0 |= (byte)((userRights) & 0xff);
				userRight1 |= (byte)((userRights >> 8) & 0xff);
				userRight2 |= (byte)((userRights >> 16) & 0xff);
				userType |= ((Template)temp).Settings.GetParamAsByte("_user_type");
			}
			userRight4 = userType; //if userType == 0 user not work - see manual
		}

		private bool getProximityCardsData(User user, byte number, out List<byte> proximityCardsData)
		{
			proximityCardsData = null;

			// Only the first card is written. A user without cards gives null data, which callers
			// treat as nothing to write.
			if (user.Cards.Count() == 0)
			{
				return true;
			}

			ulong cardNum;
			if (!ulong.TryParse(user.Cards[0].Code, out cardNum))
			{
				Program.Log.WarnFormat("Failed to parse card {0} of user {1}", user.Cards[0].Code, user.Id);
				return false;
			}

			proximityCardsData = Proto.GetPassAsList(Password);
			proximityCardsData.Add(0x32);
			proximityCardsData.Add(number);

			// Takes bytes 4 down to 0 of the little-endian value, so the low five bytes go most
			// significant first. Example: 0x0102030405 gives 01 02 03 04 05.
			byte[] bytes = BitConverter.GetBytes(cardNum); // little endian
			// big endian must be
			for (int i = 4; i >= 0; --i)
			{
				proximityCardsData.Add(bytes[i]);
			}
			return true;
		}

		private bool writeProximityCard(List<byte> proximityCardsData)
		{
			if (proximityCardsData == null)
			{
				return true;
			}
			SatelPacket request = new SatelPacket(Proto.Commands.CMD_MANAGE_CARD, proximityCardsData);
			SatelPacket response = _transport.DoCommandSync(this, request);

			byte code;
			// Failure is either a bad generic response or a nonzero status at reply byte 3.
			if (isItBadResponse(response, "write user proximity card", out code))
			{
				return false;
			}

			// Important we test 4-th byte.
			// Before we tested 3-th byte and receive them all the time
			byte answer = response.Data[3];
			if (answer == 0) // ALL OK
			{
				return true;
			}
			// Else
			answer = response.Data[3];
			string message;
			switch (answer)
			{
				case 1:
					message = "Unknown user code.";
					break;
				case 2:
					message = "No rights to perform action (on selected user)";
					break;
				case 8:
					message = "Unknown command";
					break;
				default:
					message = "Other errors";
					break;
			}
			Program.Log.InfoFormat("Failed to write proximity card. {0}", message);
			return false;
		}

		/// <summary>
		/// Collects partition and door numbers the user has access to.
		/// </summary>
		private void getPartitionsForUser(User user, out List<int> partitions, out List<int> doors)
		{
			partitions = new List<int>();
			doors = new List<int>();

			// Never-level users get nothing, so they are later skipped as unrelated. Always-level
			// users get every group and door. Others get only the groups and doors among their
			// access points that are children of this gateway.
			if (user.IsNeverLevel)
			{
				return;
			}
			if (user.IsAlwaysLevel)
			{
				partitions.AddRange(findAllGroups().Select(ch => ch.Number));
				doors.AddRange(findAllDoors().Select(ch => ch.Number));
				return;
			}

			var groups = findAllGroups();
			var ds = findAllDoors();
			foreach (JaldeRen.Level.AccessPoint ap in SprParser.Get().GetAccessPoints(user, true))
			{
				switch (ap.Type)
				{
					case "SATEL2_GROUP":
						Child gr = groups.Find(gr1 => gr1.Id == ap.Id);
						if (gr == null)
							continue;
						partitions.Add(gr.Number);
						break;
					case "SATEL2_DOOR":
						Child d = ds.Find(d1 => d1.Id == ap.Id);
						if (d != null)
							doors.Add(d.Number);
						break;
				}
			}
		}

		private bool isItBadResponse(SatelPacket resp, string operationName, out byte answerCode)
		{
			answerCode = 0;
			// A missing reply, or a CMD_Result with a nonzero code, is bad and any other reply is
			// good; answerCode is set only in the nonzero-code case.
			if (resp == null)
			{
				Program.Log.InfoFormat("Failed to {0}. No answer.", operationName);
				return true;
			}
			if (resp.Command == Proto.Commands.CMD_Result)
			{
				if (resp.Data[0] != 0) // Command not completed
				{
					Program.Log.InfoFormat("Failed to {0}. Bad response. Code: {1}", operationName, Proto.GetTextOfAnswer((Proto.AnswerCodes)resp.Data[0]));
					answerCode = resp.Data[0];
					return true;
				}
			}
			return false;
		}

		private WritePersonResponse checkWritePersonResponse(SatelPacket resp)
		{
			// Same rules as isItBadResponse, except that the already-exists code maps to
			// UserDuplicate.
			if (resp == null)
			{
				Program.Log.Info("Failed to create person. No answer.");
				return WritePersonResponse.Failed;
			}
			if (resp.Command == Proto.Commands.CMD_Result)
			{
				if (resp.Data[0] != 0) // Command not completed
				{
					Program.Log.InfoFormat("Failed to create person. Bad response. Code: {0}", Proto.GetTextOfAnswer((Proto.AnswerCodes)resp.Data[0]));
					if (resp.Data[0] == (byte)Proto.AnswerCodes.ANS_Selected_user_already_exists) // dumplicate user
					{
						return WritePersonResponse.UserDuplicate;
					}
					return WritePersonResponse.Failed;
				}
			}
			return WritePersonResponse.Success;
		}

		List<Child> findAllGroups()
		{
			return findChildrenByType("SATEL2_GROUP");
		}

		List<Child> findAllDoors()
		{
			return findChildrenByType("SATEL2_DOOR");
		}

		List<Child> findAllTemplates()
		{
			return findChildrenByType("SATEL2_TEMPLATE");
		}

		List<Child> findChildrenByType(string objectType)
		{
			// Returns a new list, so callers can search it without touching _children.
			return _children.FindAll(ch => ch.Type() == objectType);
		}
		#endregion Passage
	}
}
