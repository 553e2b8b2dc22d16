/*
 * Represents one controller reached through the parent host's connection: it turns the
 * controller's log events into messages for its outputs, inputs, secure IO inputs or itself, and
 * writes time zones, access levels and users to it. Every device call is wrapped in a callback
 * handed to Device.AddTask, which receives a device command object and returns a BSError. Each
 * write first records the Intellect-to-device id mapping on the Intellect side of
 * _associationsStorage, and records the device side only after the device call reports success. A
 * registry flag, _writeUsers, is 1 while a write is pending and is reset only on success; on
 * reconnect it can trigger a full rewrite. A second registry value, _lastEventTime, stores the
 * newest event time so the event reader resumes after it; extension sessions drive fingerprint
 * capture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadeDor.suprema_run.SDK;
using QuadeDor.suprema_run.SDK.Base;
using QuadeDor.suprema_run.SDK.Base.Data;
using QuadeDor.suprema_run.SDK.BioStar1.API;
using QuadeDor.suprema_run.SprHelper.SprStorage.Base;
using QuadeDor.suprema_run.SprHelper.SprStorage.DataBase;
using QuadeDor.suprema_run.SprHelper.SprStorage.DataBase.Types;
using SharpHandlers;
using JaldeRen;
using JaldeRen.Extensions;
using DRAREREX.Misc;
using QuadeDor.suprema_run.SprHelper;
using QuadeDor.suprema_run.SprHelper.UserFilters;
using QuadeDor.suprema_run.Properties;
using QuadeDor.suprema_run.Utils;

namespace QuadeDor.suprema_run.Devices
{
    /// <summary>
    /// Handles its own messages and extension-session messages, and exposes the public write
    /// methods that the rest of the module calls with Intellect time zones, levels and users.
    /// </summary>
    internal class SupremaSlave : SupremaDevice
    {
        #region Data Members

        /// <summary>
        /// For these two events the record's SubEvent is turned into text and placed in param0 of
        /// the outgoing message, ahead of any user info.
        /// </summary>
        private static readonly HashSet<BEEvent> _eventsWithSubEvent = new HashSet<BEEvent> { BEEvent.AccessDenied, BEEvent.DBSyncError };
        /// <summary>
        /// Only these events have a user id that is resolved to an Intellect user.
        /// </summary>
        private static readonly HashSet<BEEvent> _eventsWithUser = new HashSet<BEEvent> { BEEvent.AccessDenied, BEEvent.DisabledUserID, BEEvent.ExpiredUserID, BEEvent.DBSyncError, BEEvent.RequestExitDeniedCard, BEEvent.DisabledUserCard, BEEvent.VerifySuccess, BEEvent.IdentifySucess, BEEvent.IdentifyDuress, BEEvent.RequestExitDeniedFingerprint, BEEvent.ValidVerifyTimezone };

        /// <summary>
        /// список фильтров пользователей
        /// </summary>
        private IUserFilter[] _userFilterList;
        /// <summary>
        /// вариант записи данных
        /// </summary>
        private volatile WriteDataOption _writeDataOption;
        /// <summary>
        /// актуализация пользователей
        /// </summary>
        private volatile bool _supportActualityUsers;

        /// <summary>
        /// идет ли чтение карты
        /// </summary>
        private volatile bool _isReadingCard;
        /// <summary>
        /// класс для получения смобытия от устройств
        /// </summary>
        private EventReader _eventReader;
        /// <summary>
        /// хранилище асоциаций между id интеллекта и suprema
        /// </summary>
        private DataBaseWithCacheAssociationStorage<int, int, uint> _associationsStorage;

                        /// <summary>
                        /// время последнего события
                        /// </summary>
                        private RegValue<int> _lastEventTime;
        /// <summary>
        /// флаг записи пользователей
        /// </summary>
        private RegValue<int> _writeUsers;
        
        #endregion

                        /// <summary>
                        /// тип контроллера
                        /// </summary>
                        private BSDeviceType _deviceType;
                        /// <summary>
                        /// id контроллера
                        /// </summary>
                        private uint _deviceId;

        /// <summary>
        /// сессия расширения
        /// </summary>
        protected ISession extSession { get; private set; }


        #region Properties

        /// <summary>
        /// Id устройства
        /// </summary>
        internal override uint DeviceId { get{ return _deviceId; }}
        /// <summary>
        /// основа для создания подключения, если null, то создается новое соединение и уничтожается при отключении
        /// </summary>
        protected virtual IConnection Connection { get { return GetParent<SupremaHost>().Connection; } }
		/// <summary>
        /// контроллер, к которому должен быть подключен slave
        /// </summary>
        internal IDevice Device { get; private set; }

		#endregion

        /// <summary>
        /// Creates the event reader, the association storage and the two registry values, and
        /// subscribes their handlers. Nothing is opened here: the storage file and registry keys
        /// are opened in onInit, and the reader starts in setParams.
        /// </summary>
        public SupremaSlave(Msg message)
            : base(message)
        {
            _isReadingCard = false;

            // An empty filter list holds until setParams builds the real three filters, so the
            // Converter calls always receive an array and never null.
            _userFilterList = new IUserFilter[0];
            _writeDataOption = WriteDataOption.CardAndTemplates;
            _supportActualityUsers = false;

            // These three subscriptions, like the storage error one, are removed again in release.
            _eventReader = new EventReader();
            _eventReader.Connected += connectedEvent;
            _eventReader.Disconnected += disconnectedEvent;
            _eventReader.EventRecieved += eventRecievedEvent;

            _associationsStorage = new DataBaseWithCacheAssociationStorage<int, int, uint>(ADBType.Int(), ADBType.Int(), ADBType.UInt());
            _associationsStorage.Error += associationsStorageError;
            _lastEventTime = new RegValue<int>();
            _lastEventTime.Error += lastEventTimeError;
            _writeUsers = new RegValue<int>();
            _writeUsers.Error += writeUsersError;

            // Null means no extension session is accepted yet; onExtentionSessionStarted takes the
            // first one that arrives.
            extSession = null;

            // инициализируем расширения у объекта
            initExtentionManager();


			// init
			_deviceType = BSDeviceType.BioEntryPlus;
			// Device stays null until setParams resolves it from the host connection, and every
			// command handler dereferences it.
			_deviceId = 0;
			Device = null;
        }

        protected override void onInit(Msg message)
        {
            // One storage file per object, named from the lowercased type and id, e.g. CoreType
            // "SUPREMA_SLAVE" and CoreId "3" give "<startup folder>\suprema\suprema_slave_3.sdf".
            _associationsStorage.Init(String.Format(@"{0}\suprema\{1}_{2}.sdf", System.Windows.Forms.Application.StartupPath, CoreType.ToLower(), CoreId.ToLower()));
            // The value name is "<type> <id>" and defaults to 0, which setParams reads as "no
            // event seen yet". Enable is switched off again in release.
            _lastEventTime.Open(@"Software\Drarerex\Intellect\Suprema\EventTime", String.Format("{0} {1}", CoreType, CoreId), 0);
            _lastEventTime.Enable = true;
            // 0 means no write is pending; a leftover 1 from an earlier run still makes
            // connectedEvent rewrite everything.
            _writeUsers.Open(@"Software\Drarerex\Intellect\Suprema\WriteUsers", String.Format("{0} {1}", CoreType, CoreId), 0);

            // setParams runs last so the event reader starts only after the registry value it
            // reads from is open.
            setParams(message);
        }

        protected override void onSetParams(Msg oldParams)
        {
            // The old parameters are not compared; the full current parameter set is applied
            // again, which restarts the event reader.
            setParams(DrarerexParams);
        }

        private void setParams(Msg msg)
        {
            // The int parameter is truncated to a byte before the enum cast, e.g. 258 becomes 2.
            _deviceType = (BSDeviceType)(byte)msg.GetParamAsInt32("_type");
            _deviceId = msg.GetParamAs<uint>("_id", Convert.ToUInt32);

            // The filters are rebuilt on every parameter change; the incorrect-access-level filter
            // is always constructed with true, while the other two follow parameters.
            _userFilterList = new IUserFilter[]
            {
                new NeverAccessLevelUserFilter(msg.GetParamAsBool("_ignore_users_never_access_level")),
                new IncorrectAccessLevelUserFilter(true),
                new CardTemplateUserFilter((WriteUserOption)msg.GetParamAsInt32("_write_user_option"))
            };
            _writeDataOption = (WriteDataOption)msg.GetParamAsInt32("_write_data_option");
            _supportActualityUsers = msg.GetParamAsBool("_support_actuality_users");

            // The reader is stopped before Device is replaced, so it never reads from a controller
            // that is no longer the configured one.
            _eventReader.Stop();
            // The connection belongs to the parent SupremaHost; the controller is looked up there
            // by type and id.
            Device = Connection.GetDevice(_deviceType, _deviceId);
            // Reading resumes one step after the stored time so the last processed event is not
            // sent twice, e.g. stored 1000 gives 1001. A stored 0 starts from 0.
            _eventReader.Start(Device, _lastEventTime.Value == 0 ? 0 : _lastEventTime.Value + 1);
        }

        protected override void onExtentionSessionEnded(ISession session)
        {
            // Only the accepted session clears the slot. A rejected session ending leaves the
            // accepted one in place.
            if (extSession != null && extSession == session)
                extSession = null;
        }

        protected override void onExtentionSessionStarted(ISession session, Msg message)
        {
            if (extSession == null)
            {
                extSession = session;
                sendExtentionMessage(extSession, "PEXT_SESSION_ACCEPTED");
            }
            else
            {
                // Only one extension session is kept at a time; a second one is rejected and told
                // so through its own session.
                sendExtentionMessage(session, "PEXT_SESSION_REJECTED");
            }
        }

        protected override void onExtentionSessionMessage(ISession session, Msg message)
        {
            // Messages from any session other than the accepted one are dropped without a reply.
            if (!(extSession != null && extSession == session))
                return;

            // Any other action is ignored.
            switch (message.Action)
            {
                case "PEXT_FINGERPRINTS_CAPTURE":
                    fingerprintCapture(message);
                    break;
                case "PEXT_FINGERPRINTS_VERIFICATION":
                    fingerprintVerification(message);
                    break;
            }
        }

        /// <summary>
        /// END_READ_CARD only clears the flag; a scan already running finishes, but a failed scan
        /// is then not retried by beginCardReading.
        /// </summary>
        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                case "SET_TIME":
                    setTime(message);
                    break;
                case "LOCK":
                    lockDevice(message);
                    break;
                case "UNLOCK":
                    unlockDevice(message);
                    break;
                case "BEGIN_READ_CARD":
                    beginCardReading();
                    break;
                case "END_READ_CARD":
                    _isReadingCard = false;
                    break;
            }
        }

        /// <summary>
        /// Each call adds one scan task. A successful scan sends card and facility code and clears
        /// the flag. A failure while the flag is still set reports the error and calls this method
        /// again, so scanning repeats until a card is read or END_READ_CARD clears the flag. A
        /// failure after the flag was cleared ends silently.
        /// </summary>
        private void beginCardReading()
        {
            // These locals are captured by the callback, and each recursive call gets its own
            // pair.
            uint card;
            int facilityCode;
            Device.AddTask
            (deviceCommand =>
            {
                // The flag is set when the task runs, not when it is added.
                _isReadingCard = true;

                var result = deviceCommand.ScanCard(out card, out facilityCode);

                if (result == BSError._OK)
                {
                    SendMessage("CARD_READ_SUCCESS", new Dictionary<string, object>
                    {
                        {"card", card}, 
                        {"facility_code", facilityCode}
                    });
                    _isReadingCard = false;
                }
                else if(_isReadingCard)
                {
                    SendMessage("CARD_READ_FAILED", BSSDKErrorHelper.GetString(result));
                    beginCardReading();
                }				
                return result;
            });
        }


        protected override void onDisable()
        {
            release();
        }

        /// <summary>
        /// The stored event time is deleted before release, so an object created again with the
        /// same type and id reads events from 0.
        /// </summary>
        protected override void onDelete()
        {
            _lastEventTime.Delete();
            release();
        }

        public override void Release()
        {
            release();
        }

        /// <summary>
        /// освобождает занятые объектом ресурсы
        /// </summary>
        private void release()
        {
            // The reader is stopped and its handlers removed before the registry values are
            // closed, because processEvents writes _lastEventTime.
            _lastEventTime.Enable = false;
            _eventReader.Stop();
            _eventReader.Connected -= connectedEvent;
            _eventReader.Disconnected -= disconnectedEvent;
            _eventReader.EventRecieved -= eventRecievedEvent;
            _associationsStorage.Error -= associationsStorageError;
            _lastEventTime.Close();
            _writeUsers.Close();
        }

        /// <summary>
        /// записывает на устройство всех пользователей, группы доступа и таймзоны
        /// </summary>
        public void WriteAllUsers()
        {
            Dictionary<int, BSTimeScheduleEx> timeZoneCollection;
            Dictionary<int, BSAccessGroupEx> accessLevelCollection;
            Dictionary<string, UserData> userCollection;
            // Builds all time schedules, access groups and users at once from the reader devices
            // plus this one, limited by Device.MaxUsers and passed through the filters and write
            // option. The user dictionary is keyed by a string Intellect id.
            Converter.GenerateAll(getDevices(), Device.MaxUsers, _userFilterList, _writeDataOption, out timeZoneCollection, out accessLevelCollection, out userCollection);

            AssociationCollection<int, int> timeZoneAssociationCollection = new AssociationCollection<int, int>();
            // Each association pairs the Intellect key, the device-side id and an info text later
            // used in result and event messages.
            timeZoneCollection.ForEach(x => timeZoneAssociationCollection.Add(Association.Create(x.Key, x.Value.Id, InfoGenerator.GetForTimeZone(x.Key))));
            AssociationCollection<int, int> accessLevelAssociationCollection = new AssociationCollection<int, int>();
            accessLevelCollection.ForEach(x => accessLevelAssociationCollection.Add(Association.Create(x.Key, x.Value.Id, InfoGenerator.GetForAccesslevel(x.Key))));
            AssociationCollection<string, uint> userAssociationCollection = new AssociationCollection<string, uint>();
            userCollection.ForEach(x => userAssociationCollection.Add(Association.Create(x.Key, x.Value.Id, InfoGenerator.GetForUser(x.Key))));
            // The Intellect side is replaced before the device is touched; the device side follows
            // only when WriteAll succeeds.
            _associationsStorage.SetAllForIntellect(timeZoneAssociationCollection, accessLevelAssociationCollection, userAssociationCollection);

            Device.AddTask(deviceCommand =>
            {
                // Set when the task starts and cleared only on success. A failed write leaves 1,
                // and connectedEvent then reruns WriteAllUsers when actuality support is on.
                _writeUsers.Value = 1;

                SendMessage("WRITE_USERS_BEGIN", "");
                int timeZonesProcessed = 0;
                int accessLevelsProcessed = 0;
                int usersProcessed = 0;
                int fingerprintsProcessed = 0;
                // The four counters are filled even on failure, and both branches report them with
                // the same resource format.
                var result = deviceCommand.WriteAll(timeZoneCollection.Values.ToList(), accessLevelCollection.Values.ToList(),
                                                    userCollection.Values.ToList(), out timeZonesProcessed,
                                                    out accessLevelsProcessed, out usersProcessed,
                                                    out fingerprintsProcessed);
                if (result == BSError._OK)
                {
                    _associationsStorage.SetAllForDevice(timeZoneAssociationCollection, accessLevelAssociationCollection, userAssociationCollection);
                    SendMessage("WRITE_USERS_SUCESS",
                                String.Format(Resources.WritenUsers,
                                              timeZonesProcessed, accessLevelsProcessed, usersProcessed, fingerprintsProcessed));
                    _writeUsers.Value = 0;
                }
                else
                {
                    // The failure text is the SDK error string, then ". ", then the counts.
                    SendMessage("WRITE_USERS_FAIL",
                                String.Format("{0}. {1}", BSSDKErrorHelper.GetString(result), 
                                String.Format(Resources.WritenUsers,
                                              timeZonesProcessed, accessLevelsProcessed, usersProcessed, fingerprintsProcessed)));
                }
                return result;
            });
        }

        /// <summary>
        /// When the converter declines the time zone, nothing is stored and no task is added.
        /// </summary>
        public void AddTimeZone(Timezone timeZone)
        {
            BSTimeScheduleEx timeSchedule;
            if (Converter.TryGenerateTimeSchedule(timeZone, getDevices(), _associationsStorage, out timeSchedule))
            {
                var association = Association.Create(timeZone.Number, timeSchedule.Id, InfoGenerator.GetForTimeZone(timeZone));
                // Intellect-side mapping is recorded now; the device-side mapping is recorded
                // inside the task only on success.
                _associationsStorage.AddTimeZoneForIntellect(association);

                Device.AddTask
                (deviceCommand =>
                {
                    _writeUsers.Value = 1;

                    var result = deviceCommand.AddTimeSchedule(timeSchedule);
                    if (result == BSError._OK)
                    {
                        _associationsStorage.AddTimeZoneForDevice(association);
                        sendResultWrite(this, "ADD_TIME_ZONE_SUCCESS", association.Info);
                        _writeUsers.Value = 0;
                    }
                    else
                    {
                        sendResultWrite(this, "ADD_TIME_ZONE_FAIL", association.Info, result);
                    }
                    return result;
                });
            }
        }

        public void DeleteTimeZone(Timezone timeZone)
        {
            // Removal returns the dropped association, or null when the zone was never mapped, in
            // which case the device is not contacted.
            var association = _associationsStorage.RemoveTimeZoneForIntellect(timeZone.Number);
            if (association != null)
            {
                Device.AddTask
                (deviceCommand =>
                {
                    _writeUsers.Value = 1;

                    var result = deviceCommand.DeleteTimeSchedule(association.DeviceId);
                    // NotFound counts as success because the schedule is already absent from the
                    // controller, so the device-side mapping is removed too.
                    if (result == BSError._OK || result == BSError.NotFound)
                    {
                        _associationsStorage.RemoveTimeZoneForDevice(association.DeviceId);
                        sendResultWrite(this, "DELETE_TIME_ZONE_SUCCESS", association.Info);
                        _writeUsers.Value = 0;
                    }
                    else
                    {
                        sendResultWrite(this, "DELETE_TIME_ZONE_FAIL", association.Info, result);
                    }
                    return result;
                });
            }
        }

        /// <summary>
        /// Known zones are updated in place under their existing device id. A zone the converter
        /// now declines is deleted, and an unknown zone is added.
        /// </summary>
        public void UpdateTimeZone(Timezone newTimeZone)
        {
            var association = _associationsStorage.FindTimeZoneByIntellectIdForIntellect(newTimeZone.Number);
            if (association != null)
            {
                BSTimeScheduleEx timeSchedule;
                if (Converter.TryGenerateTimeSchedule(association.DeviceId, newTimeZone, getDevices(), _associationsStorage, out timeSchedule))
                {
                    var newAssociation = Association.Create(newTimeZone.Number, timeSchedule.Id, InfoGenerator.GetForTimeZone(newTimeZone));
                    _associationsStorage.AddTimeZoneForIntellect(newAssociation);

                    Device.AddTask
                    (deviceCommand =>
                    {
                        _writeUsers.Value = 1;

                        var result = deviceCommand.UpdateTimeSchedule(timeSchedule);
                        if (result == BSError._OK)
                        {
                            _associationsStorage.AddTimeZoneForDevice(newAssociation);
                            sendResultWrite(this, "COMMAND_UPDATE_TIME_ZONE_SUCCESS", newAssociation.Info);
                            _writeUsers.Value = 0;
                        }
                        else
                        {
                            sendResultWrite(this, "UPDATE_TIME_ZONE_FAIL", newAssociation.Info, result);
                        }
                        return result;
                    });
                }
                else
                {
                    // The delete goes by the Intellect number, which removes the mapping stored
                    // above.
                    DeleteTimeZone(newTimeZone);
                }
            }
            else
            {
                AddTimeZone(newTimeZone);
            }
        }

        public void AddAccessLevel(Level accessLevel)
        {
            BSAccessGroupEx accessGroup;
            var newSchedules = new Dictionary<int, BSTimeScheduleEx>();
            // The converter fills newSchedules with time schedules, keyed by Intellect time zone
            // number; the task writes them before the group.
            if (Converter.TryGenerateAccessGroup(accessLevel, getDevices(), _associationsStorage, newSchedules, out accessGroup))
            {
                var association = Association.Create(accessLevel.Number, accessGroup.Id, InfoGenerator.GetForAccessLevel(accessLevel));
                _associationsStorage.AddAccessLevelForIntellect(association);

                Device.AddTask
                (deviceCommand =>
                {
                    _writeUsers.Value = 1;

                    // A failed schedule is reported, without error text, but does not stop the
                    // access group write.
                    foreach (var timeSchedule in newSchedules)
                    {
                        var info = InfoGenerator.GetForTimeZone(timeSchedule.Key);
                        var result = deviceCommand.AddTimeSchedule(timeSchedule.Value);
                        if (result == BSError._OK)
                        {                            
                            _associationsStorage.AddTimeZoneForDevice(new Association<int, int>(timeSchedule.Key, timeSchedule.Value.Id, info));
                            sendResultWrite(this, "ADD_TIME_ZONE_SUCCESS", info);
                        }
                        else
                        {
                            sendResultWrite(this, "ADD_TIME_ZONE_FAIL", info);
                        }
                    }

                    var rs = deviceCommand.AddAccessGroup(accessGroup);
                    if (rs == BSError._OK)
                    {
                        _associationsStorage.AddAccessLevelForDevice(association);
                        sendResultWrite(this, "ADD_ACCESS_LEVEL_SUCCESS", association.Info);
                        // After the group is written, every Intellect user whose ActiveLevelIds
                        // contains this level is rewritten. Each UpdateUser call adds its own task
                        // rather than running inside this one.
                        _writeUsers.Value = 0;

                        //обновляем пользвателей
                        foreach (var user in SprParser.Get().IntellectUsers)
                            if (user.Value.ActiveLevelIds.Contains(accessLevel.Number))
                                UpdateUser(user.Value);
                    }
                    else
                    {
                        sendResultWrite(this, "ADD_ACCESS_LEVEL_FAIL", association.Info, rs);
                    }
                    return rs;
                }); 
            }
        }

        public void DeleteAccessLevel(Level accessLevel)
        {
            var association = _associationsStorage.RemoveAccessLevelForIntellect(accessLevel.Number);
            if (association != null)
            {
                Device.AddTask
                (deviceCommand =>
                {
                    _writeUsers.Value = 1;

                    // Deletion goes by the stored device-side group id.
                    var result = deviceCommand.DeleteAccessGroup(association.DeviceId);
                    if (result == BSError._OK || result == BSError.NotFound)
                    {
                        _associationsStorage.RemoveAccessLevelForDecvice(association.DeviceId);
                        sendResultWrite(this, "DELETE_ACCESS_LEVEL_SUCCESS", association.Info);
                        _writeUsers.Value = 0;
                    }
                    else
                    {
                        sendResultWrite(this, "DELETE_ACCESS_LEVEL_FAIL", association.Info, result);
                    }
                    return result;
                });
            }
        }

        /// <summary>
        /// Mirrors UpdateTimeZone: update under the existing device id, delete when the converter
        /// declines, add when unknown.
        /// </summary>
        public void UpdateAccessLevel(Level newAccessLevel)
        {
            var association = _associationsStorage.FindAccessLevelByIntellectIdForIntellect(newAccessLevel.Number);
            if (association != null)
            {
                BSAccessGroupEx accessGroup;
                var newSchedules = new Dictionary<int, BSTimeScheduleEx>();
                if (Converter.TryGenerateAccessGroup(association.DeviceId, newAccessLevel, getDevices(), _associationsStorage, newSchedules, out accessGroup))
                {
                    var newAssociation = Association.Create(newAccessLevel.Number, accessGroup.Id, InfoGenerator.GetForAccessLevel(newAccessLevel));
                    _associationsStorage.AddAccessLevelForIntellect(newAssociation);

                    Device.AddTask
                    (deviceCommand =>
                    {
                        _writeUsers.Value = 1;

                        foreach (var timeSchedule in newSchedules)
                        {
                            var info = InfoGenerator.GetForTimeZone(timeSchedule.Key);
                            var result = deviceCommand.AddTimeSchedule(timeSchedule.Value);
                            if (result == BSError._OK)
                            {                                
                                _associationsStorage.AddTimeZoneForDevice(new Association<int, int>(timeSchedule.Key, timeSchedule.Value.Id, info));
                                sendResultWrite(this, "ADD_TIME_ZONE_SUCCESS", info);
                            }
                            else
                            {
                                sendResultWrite(this, "ADD_TIME_ZONE_FAIL", info);
                            }
                        }
                        
                        // Only the group result decides the task's return value; earlier schedule
                        // failures do not.
                        var result2 = deviceCommand.UpdateAccessGroup(accessGroup);
                        if (result2 == BSError._OK)
                        {
                            _associationsStorage.AddAccessLevelForDevice(newAssociation);
                            sendResultWrite(this, "UPDATE_ACCESS_LEVEL_SUCCESS", newAssociation.Info);
                            _writeUsers.Value = 0;

                            //обновляем пользвателей
                            foreach (var user in SprParser.Get().IntellectUsers)
                                if (user.Value.ActiveLevelIds.Contains(newAccessLevel.Number))
                                    UpdateUser(user.Value);
                        }
                        else
                        {
                            sendResultWrite(this, "UPDATE_ACCESS_LEVEL_FAIL", newAssociation.Info, result2);
                        }

                        return result2;
                    });
                }
                else
                {
                    DeleteAccessLevel(newAccessLevel);
                }
            }
            else
            {
                AddAccessLevel(newAccessLevel);
            }
        }

        public void AddUser(User user)
        {
            UserData saUser;
            // Only adding passes Device.MaxUsers; updating reuses the user's existing device id.
            if (Converter.TryGenerateUser(user, _userFilterList, _writeDataOption, getDevices(), _associationsStorage, Device.MaxUsers, out saUser))
            {
                var association = Association.Create(user.Id, saUser.Id, InfoGenerator.GetForUser(user));
                _associationsStorage.AddUserForIntellect(association);

                Device.AddTask
                (deviceCommand =>
                {
                    _writeUsers.Value = 1;

                    var result = deviceCommand.AddUser(saUser);
                    if (result == BSError._OK)
                    {
                        _associationsStorage.AddUserForDevice(association);
                        sendResultWrite(this, "ADD_USER_SUCCESS", association.Info);
                        _writeUsers.Value = 0;
                    }
                    else
                    {
                        sendResultWrite(this, "ADD_USER_FAIL", association.Info, result);
                    }
                    return result;
                });
            }
        }

        public void DeleteUser(User user)
        {
            var association = _associationsStorage.RemoveUserForIntellect(user.Id);
            if (association != null)
            {
                Device.AddTask
                (deviceCommand =>
                {
                    _writeUsers.Value = 1;

                    var result = deviceCommand.DeleteUser(association.DeviceId);
                    // For NotFound the mapping is removed and DELETE_USER_SUCCESS is sent. Because
                    // the next test compares with _OK alone, a DELETE_USER_FAIL carrying the
                    // NotFound text follows as well.
                    if (result == BSError._OK || result == BSError.NotFound)
                    {
                        _associationsStorage.RemoveUserForDevice(association.DeviceId);
                        sendResultWrite(this, "DELETE_USER_SUCCESS", association.Info);
                        _writeUsers.Value = 0;
                    }

                    if (result != BSError._OK)
                    {
                        sendResultWrite(this, "DELETE_USER_FAIL", association.Info, result);
                    }
                    return result;
                });
            }
        }

        public void UpdateUser(User newUser)
        {
            var association = _associationsStorage.FindUserByIntellectIdForIntellect(newUser.Id);
            if (association != null)
            {
                UserData saUser;
                if (Converter.TryGenerateUser(association.DeviceId, newUser, _userFilterList, _writeDataOption, getDevices(), _associationsStorage, out saUser))
                {
                    // The new association keeps both existing ids; only the info text comes from
                    // the new user.
                    var newAssociation = Association.Create(association.IntellectId, association.DeviceId, InfoGenerator.GetForUser(newUser));
                    _associationsStorage.AddUserForIntellect(newAssociation);

                    Device.AddTask
                    (deviceCommand =>
                    {
                        _writeUsers.Value = 1;

                        var result = deviceCommand.UpdateUser(saUser);

                        if (result == BSError._OK)
                        {                            
                            _associationsStorage.AddUserForDevice(newAssociation);
                            sendResultWrite(this, "UPDATE_USER_SUCCESS", newAssociation.Info);
                            _writeUsers.Value = 0;
                        }
                        else
                        {
                            sendResultWrite(this, "UPDATE_USER_FAIL", newAssociation.Info, result);
                        }                        
                        return result;
                    });
                }
                else
                {
                    DeleteUser(newUser);
                }
            }
            else
            {
                AddUser(newUser);
            }
        }

        /// <summary>
        /// begin and end are converted with Tools.DateTimeToInt into the device's integer time. On
        /// failure the SYSTEM_MESSAGE carries the enum value itself, not the SDK helper text.
        /// </summary>
        public void GetCustomEvents(DateTime begin, DateTime end)
        {
            Device.AddTask(deviceCommand =>
            {
                List<LogRecordData> events;
                // Read events go through the same processing as live events, so they also raise
                // ACCESS_IN and move _lastEventTime forward when newer.
                var result = deviceCommand.ReadCustomEvents(Tools.DateTimeToInt(begin), Tools.DateTimeToInt(end), out events);

                if (result != BSError._OK)
                {
                    SendMessage("SYSTEM_MESSAGE", String.Format("Command GET_EVENTS failed. Error: {0}", result));
                    return result;
                }

                SendMessage("SYSTEM_MESSAGE", "Command GET_EVENTS succeeded");
                processEvents(events);
                return result;
            });
        }

        private List<SupremaDevice> getDevices()
        {
            // All SupremaReader descendants found with FindAllChildren(true), with this object
            // appended last; the converters build data for this set.
            var devices = FindAllChildren<SupremaReader>(true).Cast<SupremaDevice>().ToList();
            devices.Add(this);
            return devices;
        }

        private void setTime(Msg msg)
        {
            Device.AddTask(deviceCommand =>
            {
                // The time is taken when the task runs, not when SET_TIME arrived.
                var result = deviceCommand.SetTime(DateTime.Now);

                if (result == BSError._OK)
                {
                    SendMessage("SET_TIME_SUCCESS", "");
                }
                else
                {
                    SendMessage("SET_TIME_FAIL", BSSDKErrorHelper.GetString(result));
                }

                return result;
            });
        }

        private void lockDevice(Msg msg)
        {
            // The message parameters are not read; Disable always gets 300.
            var time = 300;
            Device.AddTask(deviceCommand =>
            {
                BSError result = deviceCommand.Disable(time);

                if (result == BSError._OK)
                {
                    SendMessage("LOCK_SUCCESS", "");
                }
                else
                {
                    SendMessage("LOCK_FAIL", BSSDKErrorHelper.GetString(result));
                }

                return result;
            });
        }

        private void unlockDevice(Msg msg)
        {
            Device.AddTask(deviceCommand =>
            {
                BSError result = deviceCommand.Enable();

                if (result == BSError._OK)
                {
                    SendMessage("UNLOCK_SUCCESS", "");
                }
                else
                {
                    SendMessage("UNLOCK_FAIL", BSSDKErrorHelper.GetString(result));
                }

                return result;
            });
        }

        private void fingerprintCapture(Msg msg)
        {
            Device.AddTask(deviceCommand =>
            {
                // Only capture mode 0 is handled; any other mode replies with an Unsupported
                // failure without scanning.
                var captureMode = msg.GetParamAsInt32("capture_mode");
                if (captureMode != 0)
                {
                    sendFingerprintCaptureFail(msg, BSSDKErrorHelper.GetString(BSError.Unsupported));
                    return BSError.Unsupported;
                }

                var template = (byte[])null;
                var result = deviceCommand.ScanTemplate(out template);
                if (result != BSError._OK)
                {
                    sendFingerprintCaptureFail(msg, BSSDKErrorHelper.GetString(result));
                    return result;
                }

                sendFingerprintCaptureSuccess(msg, template);
                return result;
            });
        }

        /// <summary>
        /// Every extension reply echoes operation_session_guid from the request so the extension
        /// can match it to its operation.
        /// </summary>
        private void sendFingerprintCaptureProcess(Msg sourceMsg, string text)
        {
            sendExtentionMessage(extSession, "PEXT_FINGERPRINTS_CAPTURE_PROCESS", new Dictionary<string, object>
            {
                {"operation_session_guid", sourceMsg.GetParam("operation_session_guid")},
                {"text", text}
            });
        }

        /// <summary>
        /// The success reply always describes exactly one template at index 0: finger type 0,
        /// Base64 template, empty image and no quality.
        /// </summary>
        private void sendFingerprintCaptureSuccess(Msg sourceMsg, byte[] template)
        {
            sendExtentionMessage(extSession, "PEXT_FINGERPRINTS_CAPTURE_SUCCESS", new Dictionary<string, object>
            {
                {"operation_session_guid", sourceMsg.GetParam("operation_session_guid")},

                {"count", 1},
                {string.Format("finger_type.{0}", 0), 0},
                {string.Format("template.{0}", 0), Convert.ToBase64String(template)},
                {string.Format("image.{0}", 0), string.Empty},
                {string.Format("has_quality.{0}", 0), false},
                {string.Format("quality.{0}", 0), 0}
            });
        }

        private void sendFingerprintCaptureFail(Msg sourceMsg, string error)
        {
            sendExtentionMessage(extSession, "PEXT_FINGERPRINTS_CAPTURE_FAIL", new Dictionary<string, object>
            {
                {"operation_session_guid", sourceMsg.GetParam("operation_session_guid")},
                {"error", error}
            });
        }

        /// <summary>
        /// No fingerprints are compared here; the request's count is echoed back with every entry
        /// marked as having no match result and no score.
        /// </summary>
        private void fingerprintVerification(Msg msg)
        {
            sendFingerprintVerificationSuccess(msg, msg.GetParamAsInt32("count"));
        }

        private void sendFingerprintVerificationSuccess(Msg sourceMsg, int count)
        {
            var extData = new Dictionary<string, object>
            {
                {"operation_session_guid", sourceMsg.GetParam("operation_session_guid")},
                {"count", count}
            };

            // Per-entry keys use the index as suffix, e.g. count 2 yields ".0" and ".1" keys. A
            // count of 0 or less adds none.
            for (var index = 0; index < count; index++)
            {
                extData[string.Format("has_match_result.{0}", index)] = false;
                extData[string.Format("match_result.{0}", index)] = false;
                extData[string.Format("has_match_score.{0}", index)] = false;
                extData[string.Format("match_score.{0}", index)] = 0;
            }

            sendExtentionMessage(extSession, "PEXT_FINGERPRINTS_VERIFICATION_SUCCESS", extData);
        }

        private void sendFingerprintVerificationFail(Msg sourceMsg, string error)
        {
            sendExtentionMessage(extSession, "PEXT_FINGERPRINTS_VERIFICATION_FAIL", new Dictionary<string, object>
            {
                {"operation_session_guid", sourceMsg.GetParam("operation_session_guid")},
                {"error", error}
            });
        }

        #region Handlers

        private void connectedEvent(object sender, ConnectedEventArgs e)
        {
            SendMessage("NORMAL_LINK", "");
            // A full rewrite runs on reconnect only when actuality support is on and an earlier
            // write left the registry flag set.
            if (_supportActualityUsers && _writeUsers.Value != 0)
            {
                WriteAllUsers();
            }
        }

        private void disconnectedEvent(object sender, DisconnectedEventArgs e)
        {
            // An _OK error is taken as an ordinary disconnect and sends an empty text.
            if (e.Error == BSError._OK)
            {
                SendMessage("LOST_LINK", "");
            }
            else
            {
                SendMessage("LOST_LINK", BSSDKErrorHelper.GetString(e.Error));
            }
        }

        private void eventRecievedEvent(object sender, EventsRecievedEventArgs e)
        {
            processEvents(e.Events);
        }

        /// <summary>
        /// Used both for live reader events and for GetCustomEvents. Each record becomes one
        /// message, plus ACCESS_IN for successful identification.
        /// </summary>
        private void processEvents(IEnumerable<LogRecordData> events)
        {
            foreach (var record in events)
            {
                // Unknown event codes are skipped and do not advance _lastEventTime.
                if (!Enum.IsDefined(typeof(BEEvent), record.Event))
                    continue;

                TreeBase device;
                String action;

                // The handlers are tried in order and the first one that finds a matching child
                // supplies target and action.
                if (outputEventHandler(record, out device, out action))
                {
                }
                else if (internalInputEventHandler(record, out device, out action))
                {
                }
                else if (secureIOInputEventHandler(record, out device, out action))
                {
                }
                else
                {
                    // Otherwise DeviceId 0 targets this object and any other id targets the first
                    // child SupremaDevice with that id. A record whose device is not found is
                    // skipped without advancing the stored time.
                    if (record.DeviceId == 0)
                    {
                        device = this;
                    }
                    else
                    {
                        device = FindFirstChild<SupremaDevice>(x => x.DeviceId == record.DeviceId);
                        if (device == null)
                            continue;
                    }

                    // The action is the event code as two-digit hex, e.g. event 39 gives "0x27".
                    action = string.Format("0x{0:X2}", (byte)record.Event);
                }

                var msg = new Msg(device.CoreType, device.CoreId, action);
                // Records with time 0 carry no date and time parameters.
                if (record.Time != 0)
                {
                    msg.SetParamAsDateTime(Tools.IntToDateTime(record.Time), "date", "time");
                }

                Association<string, uint> assoc = null;
                if (_eventsWithSubEvent.Contains(record.Event))
                {
                    var subEvent = BSSDKEventsHelper.GetSubEventString(record.SubEvent);
                    if (!string.IsNullOrEmpty(subEvent))
                    {
                        msg.SetParam("param0", subEvent);
                    }
                }
                // User id 0 is treated as no user. A found user's info is appended to param0 after
                // "; " when a sub-event text is already there, e.g. "X" and "Y" give "X; Y", and
                // param1 gets the Intellect id.
                if (record.UserId != 0 && _eventsWithUser.Contains(record.Event))
                {
                    assoc = _associationsStorage.FindUserByDeviceIdForDevice(record.UserId);
                    if (assoc != null)
                    {
                        var param = msg.GetParam("param0");
                        if (!string.IsNullOrEmpty(param))
                            param += "; ";
                        msg.SetParam("param0", param + assoc.Info);
                        msg.SetParam("param1", assoc.IntellectId);
                    }
                }
                // The message is sent through the static TreeBase.SendMessage, addressed to the
                // chosen device rather than to this object.
                TreeBase.SendMessage(msg);

                // ACCESS_IN goes to the same target after the raw event message and reuses the
                // user found above.
                accessInHandler(device, record, assoc);

                // Events without a time do not change the stored position, and it only moves
                // forward (a read of an older range keeps it), so a restart resumes after the
                // newest event that had a time.
                if (record.Time != 0 && record.Time > _lastEventTime.Value)
                    _lastEventTime.Value = record.Time;
            }
        }

        /// <summary>
        /// Returns false both when the event is not an output event and when no SupremaOutput child
        /// has the mapped door id, so processEvents falls through to the next handler.
        /// </summary>
        private bool outputEventHandler(LogRecordData record, out TreeBase device, out string action)
        {
            BSSDKEventsHelper.OutputEvent outputData;

            device = null;
            action = null;

            if (BSSDKEventsHelper.GetOutputEvent(record.Event, out outputData))
            {
                device = FindFirstChild<SupremaOutput>(x => x.Id == outputData.Door);
                if (device != null)
                {
                    action = outputData.Action;
                    return true;
                }
            }

            return false;
        }

        private bool internalInputEventHandler(LogRecordData record, out TreeBase device, out string action)
        {
            int internalInputData;

            device = null;
            action = null;

            if (BSSDKEventsHelper.GetInternalInputEvent(record.Event, out internalInputData))
            {
                device = FindFirstChild<SupremaInput>(x => x.Id == internalInputData);
                if (device != null)
                {
                    // Internal input events always map to the DETECT action on the matching
                    // SupremaInput child.
                    action = "DETECT";
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Two-level lookup: first the SupremaSecureIO child by id, then the input inside it. A
        /// miss at either level returns false.
        /// </summary>
        private bool secureIOInputEventHandler(LogRecordData record, out TreeBase device, out string action)
        {
            BSSDKEventsHelper.SecureIOInputEvent secureIOInputData;

            device = null;
            action = null;

            if (BSSDKEventsHelper.GetSecureIOInputEvent(record.Event, out secureIOInputData))
            {
                var secureIO = FindFirstChild<SupremaSecureIO>(x => x.Id == secureIOInputData.SecureIO);
                if (secureIO != null)
                {
                    device = secureIO.FindFirstChild<SupremaInput>(x => x.Id == secureIOInputData.Input);
                    if (device != null)
                    {
                        action = secureIOInputData.Action;
                        return true;
                    }
                }
            }

            return false;
        }

        private void accessInHandler(TreeBase device, LogRecordData record, Association<string, uint> association)
        {
            // All three events are also in _eventsWithUser, so their association was already
            // looked up in processEvents.
            if (record.Event == BEEvent.VerifySuccess || record.Event == BEEvent.IdentifySucess || record.Event == BEEvent.IdentifyDuress)
            {
                var msg = new Msg(device.CoreType, device.CoreId, "ACCESS_IN");
                // Without a mapped user, ACCESS_IN is still sent, just without param0 and param1.
                if (association != null)
                {
                    msg.SetParam("param0", association.Info);
                    msg.SetParam("param1", association.IntellectId);
                }
                if (record.Time != 0)
                {
                    msg.SetParamAsDateTime(Tools.IntToDateTime(record.Time), "date", "time");
                }
                TreeBase.SendMessage(msg);
            }
        }

        private static void sendResultWrite(TreeBase obj, string action, string info)
        {
            obj.SendMessage(action, info);
        }

        /// <summary>
        /// Appends the SDK error text after the info, separated by ". ".
        /// </summary>
        private static void sendResultWrite(TreeBase obj, string action, string info, BSError error)
        {
            obj.SendMessage(action, String.Format("{0}. {1}", info, BSSDKErrorHelper.GetString(error)));
        }

        //DataBaseAssociationStorage
        private void associationsStorageError(object sender, DataBaseAssociationStorageErrorEventArgs e)
        {
            // Storage, registry and write failures are all reported as INTERNAL_MODULE_ERROR, with
            // a prefix naming the source.
            SendMessage("INTERNAL_MODULE_ERROR", String.Format("Asociation storage: {0}", e.Exception.Message));
        }

        //LastEventTime
        private void lastEventTimeError(object sender, QuadeDor.suprema_run.Utils.ErrorEventArgs e)
        {
            SendMessage("INTERNAL_MODULE_ERROR", String.Format(@"Reg key ""EventTime"": {0}", e.Exception.Message));
        }

        //WriteUsers
        private void writeUsersError(object sender, QuadeDor.suprema_run.Utils.ErrorEventArgs e)
        {
            SendMessage("INTERNAL_MODULE_ERROR", String.Format(@"Reg key ""WriteUsers"": {0}", e.Exception.Message));
        }

        #endregion

    }
}
