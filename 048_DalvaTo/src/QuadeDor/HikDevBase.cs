/*
 * Manages an access-control device through a transport that a subclass supplies, and turns users,
 * timezones and levels from the SprParser singleton into queued SDK actions. A full write
 * (writeSpr) clears the device and then rewrites schedules, cards, auth passwords, fingerprints
 * and faces. The change handlers subscribed in onInit push single-user, timezone and level changes
 * while the root's acs_dynamic parameter is "1". PersonCredentials.Create, getPersonDoorPlans and
 * getPersonConfigs form the path from a User to device card records, and they share one plan
 * numbering: 1 is always, 2 is never, and timezone N becomes N + 2. Device activation and network
 * setup go through the SADP wrapper and do not need a live connection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Net;
using System.IO;

using DRAREREX.Misc;
using DalvaTo;
using JaldeRen;
using CardConverters;
using QuadeDor.veldedor_run.Properties;

namespace QuadeDor
{
    /// <summary>
    /// Base for device objects in the tree. Subclasses supply the transport, the DoorType string
    /// used to filter access points, and whether card auth passwords can be written.
    /// </summary>
    internal abstract class HikDevBase : HikTreeBase
    {
        /// <summary>
        /// Read-only snapshot of what one user needs on the device: converted card numbers, a
        /// numeric employee id, per-door plan numbers and options. It is built only through Create,
        /// which returns null when the user cannot be written.
        /// </summary>
        protected class PersonCredentials
        {
            /// <summary>
            /// Values of the card_mode parameter; Mifare and MifareLeadingZeros take 5 and 6
            /// because they follow W32Dec. Default and any undefined number fall back to
            /// FacilityHConverter in updateCardConverter.
            /// </summary>
            internal enum CardModes
            {
                Default = 0, W26Str = 1, W26Dec = 2, W32Str = 3, W32Dec = 4, Mifare, MifareLeadingZeros
            }

            internal readonly User User;
            /// <summary>
            /// Never empty when built by Create: it holds distinct converted numbers, or one
            /// generated number when the user has none. Fingerprint, face and change-detection code
            /// treat the first entry as the primary card.
            /// </summary>
            internal readonly IReadOnlyList<string> Cards;
            /// <summary>
            /// True when Cards holds only the generated number. writeSpr then skips the user unless
            /// a face, fingerprints or an auth password are also available.
            /// </summary>
            internal readonly bool CardIsFake;
            internal readonly ulong EmployeeId;
            internal readonly PersonOptionsWithGroups ExOptions;
            internal readonly string AuthPassword;
            /// <summary>
            /// One plan number per door index, taken from getPersonDoorPlans. Null means no usable
            /// access, and it makes the card records invalid.
            /// </summary>
            internal readonly ushort[] DoorPlans;
            internal readonly bool Locked;
            internal readonly string Message;

            /// <summary>
            /// Accepts only 4 to 8 digits. "1234" and "12345678" pass, while "123", "12a4" and a
            /// nine-digit value fail. A failing password is stored as null in AuthPassword.
            /// </summary>
            private static bool isAuthPassValid(PersonOptionsWithGroups exOptions)
            {
                return !string.IsNullOrWhiteSpace(exOptions.AuthPassword) && exOptions.AuthPassword.Length >= 4 && exOptions.AuthPassword.Length <= 8 && exOptions.AuthPassword.All(c => char.IsDigit(c));
            }

            /// <summary>
            /// Cards is copied into a new list by ToList, so the snapshot does not follow later
            /// changes to the source sequence.
            /// </summary>
            private PersonCredentials(User user, IEnumerable<string> cards, bool cardIsFake, ulong employeeId, bool locked, PersonOptionsWithGroups exOptions, string authPass, ushort[] doorPlans, string message)
            {
                User = user;
                Cards = cards.ToList();
                CardIsFake = cardIsFake;
                EmployeeId = employeeId;
                ExOptions = exOptions;
                AuthPassword = authPass;
                DoorPlans = doorPlans;
                Locked = locked;
                Message = message;
            }

            /// <summary>
            /// Returns null for a null user or an Id that is not an unsigned 64-bit number, so
            /// callers treat both like an absent user. permissionsFunc and exOptionsFunc are each
            /// called once, after the cards are converted.
            /// </summary>
            internal static PersonCredentials Create(User user, ICardConverter cardConverter, Func<User, ushort[]> permissionsFunc,
                Func<User, PersonOptionsWithGroups> exOptionsFunc)
            {
                if (user == null || !ulong.TryParse(user.Id, out var employeeId))
                    return null;
                // Cards that the converter maps to null or empty are dropped, and duplicates
                // collapse: two raw cards that convert to the same string give one entry.
                var cards = user.Cards.Select(c => cardConverter.ConvertTo(c)).Where(s => !string.IsNullOrEmpty(s)).Distinct().ToList();
                var cardIsFake = false;
                if (cards.Count == 0)
                {
                    // With no usable card, a number is generated by setting bit 39 on the employee
                    // id. For id 42 this gives 0x8000000000 | 42 = 549755813930, which differs
                    // from the plain id for any id below 2^39.
                    cards.Add((0x8000000000UL | employeeId).ToString());
                    cardIsFake = true;
                }
                var exOptions = exOptionsFunc(user);
                // The device message comes from the hik_user_msg extended parameter; an empty
                // value is stored as null.
                return new PersonCredentials(user, cards, cardIsFake, employeeId, user.IsBlocked, exOptions,
                    isAuthPassValid(exOptions) ? exOptions.AuthPassword : null, permissionsFunc(user), string.IsNullOrEmpty(user.ExtendedParams[@"hik_user_msg"]) ? null : user.ExtendedParams[@"hik_user_msg"]);
            }
        }

        /// <summary>
        /// Set while a full write started by writeSpr is queued. It is cleared when the
        /// SprWritingEndsServiceData marker is processed, on either link event, and on init.
        /// </summary>
        protected bool _sprWriting = false;

        internal HikDevBase(Msg prms) : base(prms) { }

        internal abstract string DoorType { get; }
        protected abstract bool authPassPossible { get; }
        protected DalvaTo.TransportBase transport { get; private set; }
        protected ICardConverter _cardConverter { get; private set; }

        /// <summary>
        /// Called from onInit only when the SDK is initialised; otherwise transport stays null, and
        /// the handlers check for that.
        /// </summary>
        protected abstract TransportBase createTransport(string ip, ushort port, string login, string pass);
        protected string buildDbPath()
        {
            // The storage file lives in acfa_storages next to the running assembly and is named by
            // this object's guid parameter in N format, 32 hex digits without hyphens. Guid.Parse
            // throws if the parameter is not a GUID.
            return $@"{Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)}\acfa_storages\{Guid.Parse(DrarerexParams.GetParam(@"guid")):N}.db";
        }

        protected string buildSyncDBConnectionString()
        {
            return $@"Data Source={buildDbPath()};Version=3;BinaryGUID=True;";
        }

        private void updateCardConverter()
        {
            // Read on init and whenever card_mode changes; every later PersonCredentials.Create
            // call uses the result.
            var cardConverterType = DrarerexParams.GetParamAsInt32(@"card_mode");
            ICardConverter cardConverter = new FacilityHConverter();
            if (Enum.IsDefined(typeof(PersonCredentials.CardModes), cardConverterType))
                switch ((PersonCredentials.CardModes)cardConverterType)
                {
                    case PersonCredentials.CardModes.W26Str:
                        // Both 26-bit modes use mask 0xFF and both 32-bit modes use 0xFFFF. The
                        // boolean is true for the Str modes and false for the Dec modes.
                        cardConverter = new WiegandConverter(true, 0xFF);
                        break;
                    case PersonCredentials.CardModes.W26Dec:
                        cardConverter = new WiegandConverter(false, 0xFF);
                        break;
                    case PersonCredentials.CardModes.W32Str:
                        cardConverter = new WiegandConverter(true, 0xFFFF);
                        break;
                    case PersonCredentials.CardModes.W32Dec:
                        cardConverter = new WiegandConverter(false, 0xFFFF);
                        break;
                    case PersonCredentials.CardModes.Mifare:
                        cardConverter = new MifareConverter(false);
                        break;
                    case PersonCredentials.CardModes.MifareLeadingZeros:
                        cardConverter = new MifareConverter(true);
                        break;
                }
            // The converter instance is replaced on every call, so a same-type mode switch, such
            // as W26Str to W26Dec, also takes effect.
            _cardConverter = cardConverter;
        }

        /// <summary>
        /// Resets the write flag and picks the card converter. It then subscribes to the SprParser
        /// user, timezone and level change events, and creates the transport and hooks its link
        /// events only if the SDK is initialised.
        /// </summary>
        protected override void onInit(Msg message)
        {
            base.onInit(message);
            _sprWriting = false;
            updateCardConverter();
            SprParser.Get().OnUserDynamic += onUserDynamic;
            SprParser.Get().OnTimeZoneDynamic += onTimeZoneDynamic;
            SprParser.Get().OnLevelDynamic += onLevelDynamic;
            if (Root.SDKInited)
            {
                transport = createTransport(DrarerexParams.GetParam("ip"), (ushort)DrarerexParams.GetParamAsInt32("ip_port"), DrarerexParams.GetParam("login"),
                    DrarerexParams.GetParam(@"pass"));
                transport.OnDeviceLinkLost += onDeviceLinkLost;
                transport.OnDeviceLinkOk += onDeviceLinkOk;
            }
        }

        /// <summary>
        /// Adds six capture keys that describe this core and the device. Dictionary.Add throws if a
        /// key already exists. The hardware type and serial are read from the transport's device
        /// config, so transport must be set.
        /// </summary>
        internal void InjectCaptureInfoParams(Dictionary<string, object> parameters)
        {
            parameters.Add("face_cd_core_type", CoreType);
            parameters.Add("face_cd_core_id", CoreId);
            parameters.Add("face_cd_core_name", DrarerexParams.GetParam("name"));
            parameters.Add("face_cd_core_guid", DrarerexParams.GetParam("guid"));
            parameters.Add("face_cd_hw_type", Utils.ByteArrayToString(transport.GetDeviceConfig().byDevTypeName));
            parameters.Add("face_cd_hw_serial", Utils.ByteArrayToString(transport.GetDeviceConfig().sSerialNumber));
        }

        /// <summary>
        /// Handles results before generic processing. The end marker of a full write clears
        /// _sprWriting, and a successful GetTime is reported with the device time from UserData.
        /// Only the GetTime case returns true; everything else, the marker included, returns false.
        /// </summary>
        protected override bool preProcessActionResult(ActionServiceData serviceData, ActionFeedbackData data)
        {
            if (serviceData is SprWritingEndsServiceData)
            {
                _sprWriting = false;
            }
            else if (data.Success)
            {
                if (data.Action == TransportAction.GetTime)
                {
                    var nativeTime = (NET_DVR_TIME)data.UserData;
                    SendSysMessage(string.Format(Resources.ActionDefaultSuccessFmt, data.Action) + " " + nativeTime.ToString());
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clearing _sprWriting here and on link loss lets a new full write start after a
        /// reconnect, even if the end marker of an earlier write never ran.
        /// </summary>
        protected virtual void onDeviceLinkOk(object sender, EventArgs e)
        {
            _sprWriting = false;
            SendMessage("LINK_OK");
            compareAndSendNewStates(new List<string> { "LINK_OK" });
        }

        /// <summary>
        /// Besides the message and the state change, every door returned by FindAllChildren under
        /// this device is told that the link was lost.
        /// </summary>
        protected virtual void onDeviceLinkLost(object sender, DeviceLinkLostArgs e)
        {
            _sprWriting = false;
            SendMessage("LINK_LOST", e.Error.ToString());
            compareAndSendNewStates(new List<string> { "LINK_LOST" });

            FindAllChildren<KBaseDoor>(true)?.ForEach(door => door.LinkLost());
        }

        /// <summary>
        /// Stops the transport only if one was created; onDelete reuses this.
        /// </summary>
        public override void Release()
        {
            if (transport != null)
                transport.Stop();
        }

        protected override void onDelete()
        {
            Release();
        }

        /// <summary>
        /// Acts only on the groups of parameters that changed. A new card_mode rebuilds the
        /// converter, and a change to ip, ip_port, login or pass restarts an existing transport
        /// with the new values.
        /// </summary>
        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            if(!Utils.IsAllParamEqual(oldParams, DrarerexParams, "card_mode"))
            {
                updateCardConverter();
            }
            if(transport != null && !Utils.IsAllParamEqual(oldParams, DrarerexParams, "ip", "ip_port", "login", "pass"))
            {
                transport.Restart(DrarerexParams.GetParam("ip"), (ushort)DrarerexParams.GetParamAsInt32("ip_port"), DrarerexParams.GetParam("login"), DrarerexParams.GetParam("pass"));
            }
        }

        private void processEvent(uint logCounter, uint serial, uint user, ushort eventId, DateTime dateTime)
        {
            var msg = new Msg(CoreType, CoreId, string.Empty);
            msg.SetParam("date", dateTime.ToString("dd-MM-yy"));
            msg.SetParam("time", dateTime.ToString("HH:mm:ss"));
            TreeBase.SendMessage(msg);
        }

        internal DalvaTo.TransportBase GetTransport()
        {
            return transport;
        }

        /// <summary>
        /// Runs device activation, network setup or both through the SADP wrapper, independent of
        /// the transport connection. Every exit after SADP_Start_V30 succeeds calls SADP_Stop, and
        /// each unmanaged string is freed after the call that uses it.
        /// </summary>
        private void doSADPRoutine(Msg message)
        {
            SADPRoutineSettings settings;
            // Settings that fail to parse, or that ask for neither activation nor network setup,
            // end the routine before the wrapper starts.
            if (!SADPRoutineSettings.TryParse(message.GetParam("routine_data"), out settings) || (!settings.Activate && !settings.SetupNetwork))
            {
                SendSysMessage(Resources.SADPSettingsError);
                return;
            }

            if (SADPWrapper.SADP_Start_V30(null, 0, IntPtr.Zero) == 0)
            {
                SendSysMessage(string.Format(Resources.SADPStartFailedFormat, SADPWrapper.SADP_GetLastError()));
                return;
            }
            Thread.Sleep(1000);
            // Collects parameter changes to apply to this object at the end; none are applied if a
            // later check returns early.
            var paramsToUpdate = new Dictionary<string, object>();
            if (settings.OverwritePassword)
            { 
                // The password is queued even if activation or the network change fails, as long
                // as the routine reaches the end.
                paramsToUpdate.Add("pass", settings.Password);
            }
            if (settings.Activate)
            {
                // Activation addresses the device by the stored info_serial and needs a non-blank
                // password.
                var serial = DrarerexParams.GetParam("info_serial");
                if (string.IsNullOrWhiteSpace(serial))
                {
                    SendSysMessage(Resources.DeviceActivationEmptySerial);
                    SADPWrapper.SADP_Stop();
                    return;
                }
                if (string.IsNullOrWhiteSpace(settings.Password))
                {
                    SendSysMessage(Resources.DeviceActivationEmptyPassword);
                    SADPWrapper.SADP_Stop();
                    return;
                }

                var serialPtr = Marshal.StringToHGlobalAnsi(serial);
                var passPtr = Marshal.StringToHGlobalAnsi(settings.Password);
                // A failed activation is reported but does not stop the routine; network setup
                // still runs if it was requested.
                if (SADPWrapper.SADP_ActivateDevice(serialPtr, passPtr) == 0)
                {
                    SendSysMessage(string.Format(Resources.DeviceActivationFailedFormat, SADPWrapper.SADP_GetLastError()));
                }
                else
                {
                    SendSysMessage(Resources.DeviceActivated);
                }
                Marshal.FreeHGlobal(serialPtr);
                Marshal.FreeHGlobal(passPtr);
            }
            if (settings.SetupNetwork)
            {
                if (!IPAddress.TryParse(settings.IpAddress, out IPAddress result) || 
                    result.GetAddressBytes().All(b => b == 0x00) || result.GetAddressBytes().All(b => b == 0xFF) ||
                    !IPAddress.TryParse(settings.SubnetMask, out result) ||
                    !IPAddress.TryParse(settings.Gateway, out result) ||
                    settings.IpPort == 0)
                {
                    SendSysMessage(Resources.NetworkSettingsError);
                    SADPWrapper.SADP_Stop();
                    return;
                }

                // Here the device is addressed by the stored mac parameter and the settings
                // password; each address field is written as a 16-byte string.
                IntPtr macPtr = Marshal.StringToHGlobalAnsi(DrarerexParams.GetParam("mac"));
                IntPtr passPtr = Marshal.StringToHGlobalAnsi(settings.Password);
                var netParam = new SADP_DEV_NET_PARAM()
                {
                    byDhcpEnable = settings.DHCPEnabled ? ByteToBoolEnum.YES: ByteToBoolEnum.NO,
                    szIPv4Address = Extension.StringToByteArray(settings.IpAddress, 16),
                    szIPv4SubNetMask = Extension.StringToByteArray(settings.SubnetMask, 16),
                    szIPv4Gateway = Extension.StringToByteArray(settings.Gateway, 16),
                    wPort = settings.IpPort
                };
                if (SADPWrapper.SADP_ModifyDeviceNetParam(macPtr, passPtr, ref netParam) == 0)
                {
                    SendSysMessage(string.Format(Resources.NetworkSettingsChangeFailedFormat, SADPWrapper.SADP_GetLastError()));
                }
                else
                {
                    SendSysMessage(Resources.NetworkSettingsChanged);
                    // The object's ip and ip_port follow the device only when the change succeeded
                    // and OverwriteNetSettings is set.
                    if (settings.OverwriteNetSettings)
                    {
                        paramsToUpdate.Add("ip", settings.IpAddress);
                        paramsToUpdate.Add("ip_port", settings.IpPort);
                    }
                }
                Marshal.FreeHGlobal(macPtr);
                Marshal.FreeHGlobal(passPtr);
            }
            if (paramsToUpdate.Count > 0)
            {
                UpdateObject(paramsToUpdate);
            }
            SADPWrapper.SADP_Stop();
        }

        protected virtual void onCustomMessage(Msg message) { }

        /// <summary>
        /// SADP_ROUTINE is served even offline; every other action needs a connected transport.
        /// SET_TIME and GET_TIME each queue one action, WRITE_SPR starts a full write,
        /// GET_SDK_VERSION is consumed with no effect, and anything else goes to onCustomMessage.
        /// </summary>
        protected override void onMessage(Msg message)
        {
            if (message.Action == @"SADP_ROUTINE")
            {
                doSADPRoutine(message);
                return;
            }
            if (transport == null || !transport.Connected)
            {
                SendSysMessage(Resources.SkippedOffline);
                return;
            }
            switch (message.Action)
            {
                case @"SET_TIME":
                    transport.EnqueueAction(new SetTimeAction(this));
                    return;
                case @"GET_TIME":
                    transport.EnqueueAction(new GetTimeAction(this));
                    return;
                case @"WRITE_SPR":
                    writeSpr();
                    return;

                //sdk internals
                case @"GET_SDK_VERSION":
                    return;
            }
            onCustomMessage(message);
        }
        /// <summary>
        /// Builds the actions for one user, card by card, for either an update or a removal. With
        /// deleteOrBlocked true, the card record and auth password are written as invalid and no
        /// fingerprints are written back. With false, the current data is written.
        /// </summary>
        private List<SDKAction> getUserWriteActions(PersonCredentials credentials, bool deleteOrBlocked)
        {
            var actions = new List<SDKAction>();

            var cards = getPersonConfigs(credentials, deleteOrBlocked);
            foreach (var person in cards)
            {
                var personLocal = person;
                // personLocal is passed by ref and then read again for its byCardNo.
                actions.Add(new WriteAcsUserDataAction(this, ref personLocal, Resources.ActionUserDynMod)); // nested by reference var is not allowed

                if (authPassPossible)
                {
                    var authPassConfig = getPersonCardAuthConfig(personLocal.byCardNo, credentials, deleteOrBlocked);
                    var writeAuthPassAction = new WriteAcsUserAuthPwdAction(this, ref authPassConfig);
                    if (deleteOrBlocked)
                    {
                        // On removal, each auth-password invalidation goes to the front of the
                        // list, ahead of the card writes. With several cards, the later cards'
                        // entries end up first.
                        actions.Insert(0, writeAuthPassAction);
                    }
                    else
                    {
                        actions.Add(writeAuthPassAction);
                    }
                }
                // Reader numbers are 1-based in the tree and are converted to 0-based indexes for
                // the device calls.
                var biometricalReaders = FindAllChildren<KBaseReader>(r => r.Biometrical, true);
                if (biometricalReaders.Count > 0 && GetTransport().Abilities.FingerprintSupported)
                {
                    // Existing prints for the card are always cleared first. New prints from
                    // hik_fingers are written only for an update and only if at least one parses.
                    // The write is keyed by the first card and the employee id, and both actions
                    // repeat for each card.
                    actions.Add(new ClearFingersDataByCardAction(this, biometricalReaders.Select(r => r.Number - 1), personLocal.byCardNo, Resources.EchoClearPersonFingerprints));
                    if (!deleteOrBlocked && FingerprintOption.TryParseOptions(credentials.User.ExtendedParams[@"hik_fingers"], out var prints) && prints.Count > 0)
                    {
                        actions.Add(new WriteAcsUserFingersAction(this, prints.Values, biometricalReaders.Select(r => r.Number - 1), credentials.Cards.First(), 
                            (uint)credentials.EmployeeId, Resources.EchoModifyPersonFingerprints));
                    }
                }
                // A face action is added per card when the device supports faces and a cached
                // photo exists. Only reader index 0 is enabled, the face id is 1, and the buffer
                // is left empty with length 0.
                if (GetTransport().Abilities.FaceSupported && PhotoCacheHelper.IsPersonPhotoExists(credentials.User.Id))
                {
                    MarshalUtils.GetSizedStruct(out NET_DVR_FACE_PARAM_CFG faceSetup);
                    faceSetup.byCardNo = personLocal.byCardNo;
                    faceSetup.byEnableCardReader = new ByteToValidEnum[SDKConsts.MAX_CARD_READER_NUM_512];
                    faceSetup.byEnableCardReader[0] = ByteToValidEnum.Valid;
                    faceSetup.dwFaceLen = 0;
                    faceSetup.pFaceBuffer = IntPtr.Zero;
                    faceSetup.byFaceID = 1;
                    faceSetup.byFaceDataType = FaceDataTypeEnum.PICTURE;
                    Dictionary<string, NET_DVR_FACE_PARAM_CFG> photo = new Dictionary<string, NET_DVR_FACE_PARAM_CFG>() {
                        { credentials.User.Id, faceSetup } };
                    actions.Add(new WriteAcsUsersFaceAction(this, photo, @"'Лицо' обновлено"));
                }
            }
            return actions;
        }

        /// <summary>
        /// Compares the previous and current versions of one user and queues a single batch:
        /// removal of the old record when needed, then the new record. A null or non-numeric user
        /// counts as absent, and a locked user or one with null door plans counts as having no
        /// access.
        /// </summary>
        protected virtual void doUserDynamic(User actualUser, User previousUser)
        {
            var actions = new List<SDKAction>();

            var credentialsNew = PersonCredentials.Create(actualUser, _cardConverter, getPersonDoorPlans, getUserExOptions);
            var credentialsOld = PersonCredentials.Create(previousUser, _cardConverter, getPersonDoorPlans, getUserExOptions);
            var hadValidDoorPlans = credentialsOld != null && !credentialsOld.Locked && credentialsOld.DoorPlans != null;
            var hasValidDoorPlans = credentialsNew != null && !credentialsNew.Locked && credentialsNew.DoorPlans != null;
            // The old record is removed when the person loses access, when the primary card
            // changes or when a card is removed. Otherwise the new write overwrites it in place.
            if (hadValidDoorPlans && (!hasValidDoorPlans || !credentialsNew.Cards.First().Equals(credentialsOld.Cards.First()) ||
                credentialsOld.Cards.Except(credentialsNew.Cards).Any()))
            {
                // For example, old cards [A, B] and new cards [A] removes B, so the old records
                // for A and B are invalidated before A is written again. Old [A] and new [B, A]
                // changes the primary card and does the same.
                actions.AddRange(getUserWriteActions(credentialsOld, true));
            }
            if (hasValidDoorPlans)
            {
                actions.AddRange(getUserWriteActions(credentialsNew, false));
            }

            transport.EnqueueActions(actions);
        }

        /// <summary>
        /// Ignores events where both versions are null, when the root's acs_dynamic is not "1", and
        /// when the transport is missing or offline.
        /// </summary>
        private void onUserDynamic(object sender, DynamicArgs<User> e)
        {
            if ((e.ObjNew == null && e.ObjOld == null) || GetParent<Root>().DrarerexParams.GetParam("acs_dynamic") != "1" || GetTransport() == null || !GetTransport().Connected)
            {
                return;
            }
            doUserDynamic(e.ObjNew, e.ObjOld);
        }

        /// <summary>
        /// Rewrites one timezone's week and plan under number Number + 2, which matches the plan
        /// numbers used in door permissions. A deletion uses the old object's number and schedule
        /// with the deletion message; an event with no objects is ignored.
        /// </summary>
        private void onTimeZoneDynamic(object sender, DynamicArgs<Timezone> e)
        {
            if (transport == null || GetParent<Root>().DrarerexParams.GetParam("acs_dynamic") != "1")
                return;
            bool isDelete;
            Timezone tz;
            if (e.ObjNew == null && e.ObjOld != null)
            {
                isDelete = true;
                tz = e.ObjOld;
            }
            else if (e.ObjNew != null)
            {
                isDelete = false;
                tz = e.ObjNew;
            }
            else
                return;

            // Timezones numbered outside 1 to 254 produce no actions.
            if (tryGetWeekAndPlanConfig(tz, out var weekConfig, out var planConfig))
            {
                transport.EnqueueAction(new WriteWeekAction(this, (uint)tz.Number + 2, weekConfig));
                transport.EnqueueAction(new WritePlanAction(this, (uint)tz.Number + 2, planConfig,
                    isDelete ? Resources.ActionSchDynDel : Resources.ActionSchDynMod));
            }
        }

        /// <summary>
        /// Reacts only to a level that existed both before and after the change, and only when its
        /// access points on this device's doors differ. Every user who holds the level is rewritten
        /// in one batch; a user left with null door plans is written as invalid.
        /// </summary>
        private void onLevelDynamic(object sender, DynamicArgs<Level> e)
        {
            if (GetTransport() == null || !GetTransport().Connected || GetParent<Root>().DrarerexParams.GetParam("acs_dynamic") != "1")
                return;
            var parser = SprParser.Get();
            if (e.ObjNew == null)
                return;
            if (e.ObjOld == null)
                return;

            // Only doors numbered from 1 up to, but not including, MaxNumber are considered.
            var doors = FindAllChildren<KBaseDoor>(c => true, false).Where(d => d.Number >= 1 && d.Number < d.MaxNumber).ToList();

            var oldAps = e.ObjOld.AccessPoints.Where(ap => ap.Type == DoorType && doors.Any(d => d.CoreId == ap.Id)).ToList();
            var newAps = e.ObjNew.AccessPoints.Where(ap => ap.Type == DoorType && doors.Any(d => d.CoreId == ap.Id)).ToList();
            // The sets are compared by type, id and timezone through AccessPointComparer.
            // Reordering access points, or changes on other door types or doors, causes no
            // rewrite.
            if (oldAps.Except(newAps, new AccessPointComparer()).Count() == 0 &&
                newAps.Except(oldAps, new AccessPointComparer()).Count() == 0)
            {
                return;
            }

            // Users are matched by the new level's Number in their active level ids.
            var usersToUpdate = parser.IntellectUsers.Values.Where(u => u.ActiveLevelIds.Contains(e.ObjNew.Number)).ToList();
            var changesCount = 0;
            var actions = new List<SDKAction>();
            foreach (var user in usersToUpdate)
            {
                var credentials = PersonCredentials.Create(user, _cardConverter, getPersonDoorPlans, getUserExOptions);
                if (credentials == null)
                    continue;
                changesCount++;
                actions.AddRange(getUserWriteActions(credentials, credentials.DoorPlans == null));
            }

            // Each counted user adds at least one action, because Cards is never empty, so First
            // and Last exist. A single user gets one message; several users get a running total on
            // the first action and an end message on the last.
            if (changesCount == 0)
                return;
            else if (changesCount == 1)
                actions.First().ServiceData = new ActionServiceData(Resources.ActionUserSingleDynModLevel);
            else
            {
                actions.First().ServiceData = new ActionServiceData(Resources.ActionUserDynModLevelTotal + changesCount.ToString());
                actions.Last().ServiceData = new ActionServiceData(Resources.ActionUserDynModLevelEnds);
            }
            transport.EnqueueActions(actions);
        }

        /// <summary>
        /// Builds the fixed week and plan template for plan 1 (always) or plan 2 (never). Only the
        /// first of the eight segments of each of the seven days is set, from the segment
        /// constructor that takes isAlways; the other 49 of 56 keep their default value.
        /// </summary>
        protected void createPredefinedPlan(bool isAlways, out NET_DVR_WEEK_PLAN_CFG weekConfig, out NET_DVR_PLAN_TEMPLATE planConfig)
        {
            MarshalUtils.GetSizedStruct(out weekConfig);
            weekConfig.byEnable = ByteToBoolEnum.YES;
            weekConfig.struPlanCfg = new NET_DVR_SINGLE_PLAN_SEGMENT[56];
            for (var i = 0; i < 7; i++)
            {
                weekConfig.struPlanCfg[i * 8] = new NET_DVR_SINGLE_PLAN_SEGMENT(isAlways);
            }
            var templateName = isAlways ? "Intellect Always" : "Intellect Never";

            MarshalUtils.GetSizedStruct(out planConfig);
            planConfig.dwWeekPlanNo = (byte)(isAlways ? 1 : 2);
            planConfig.byEnable = ByteToBoolEnum.YES;
            planConfig.byTemplateName = Extension.StringToByteArray(templateName, 32u);
        }

        /// <summary>
        /// Converts a timezone into a week plan of 7 days by 8 segments and a plan template
        /// numbered Number + 2. Both outputs are initialised first, so callers get sized structs
        /// even on failure. A null timezone, or a Number outside 1 to 254, returns false.
        /// </summary>
        protected static bool tryGetWeekAndPlanConfig(Timezone timezone, out NET_DVR_WEEK_PLAN_CFG weekConfig, out NET_DVR_PLAN_TEMPLATE planConfig)
        {
            MarshalUtils.GetSizedStruct(out weekConfig);
            MarshalUtils.GetSizedStruct(out planConfig);

            if (timezone == null || timezone.Number <= 0 || timezone.Number >= 0xFF)
                return false;

            weekConfig.byEnable = ByteToBoolEnum.YES;
            weekConfig.struPlanCfg = new NET_DVR_SINGLE_PLAN_SEGMENT[56];
            for (int i = 0; i < 0x7; i++)
            {
                // At most the first eight intervals are used; slot j of each day matches interval
                // j.
                for (int j = 0; (j < 8) && (j < timezone.Intervals.Count); j++)
                {
                    var interval = timezone.Intervals[j];
                    // Day is a bitmask with bit i for day index i. Day = 5 (binary 101) puts the
                    // interval on days 0 and 2 and an empty segment on the other days.
                    var dayApplied = (interval.Day & (1 << i)) != 0;
                    weekConfig.struPlanCfg[i * 8 + j] = dayApplied ? new NET_DVR_SINGLE_PLAN_SEGMENT(interval.BeginTime, interval.EndTime) : new NET_DVR_SINGLE_PLAN_SEGMENT();
                }
            }

            planConfig.byEnable = ByteToBoolEnum.YES;
            planConfig.dwWeekPlanNo = (uint)timezone.Number + 2;
            // For Number 3 the template is plan 5, named "Intellect TZ 3" and written as 32 bytes.
            planConfig.byTemplateName = Extension.StringToByteArray($"Intellect TZ {timezone.Number}", 32u);
            return true;
        }
        /// <summary>
        /// Returns one plan number per device door, or null when the user should have no access.
        /// Blocked users and users whose level is Never get null, and an Always level gives plan 1
        /// on every door. Otherwise each door defaults to plan 2, and doors reached by the user's
        /// access points get the plan of their first timezone.
        /// </summary>
        protected ushort[] getPersonDoorPlans(User user)
        {
            var parser = SprParser.Get();
            if (user.IsBlocked || user.IsNeverLevel)
            {
                Trace.WriteLine($@"hik spr: user with id {user.Id} for ACS with id {CoreId} is skipped. Locked or Bad levels list or level is 'Never'.");
                return null;
            }
            var serial = Utils.ByteArrayToString(GetTransport().GetDeviceConfig().sSerialNumber);
            if (user.IsAlwaysLevel)
                // for hik acs we have only Always and Never predefined templates. Set a single Always write.
                return Enumerable.Repeat<ushort>(1, transport.Abilities.DoorsCount).ToArray();

            var doors = FindAllChildren<KBaseDoor>(c => true, false);
            // An access point counts only if it has this device's DoorType and points at one of
            // its doors.
            var aps = parser.GetAccessPoints(user, true).Where(ap => ap.Type == DoorType && doors.Any(d => d.CoreId == ap.Id)).ToList();
            if (aps.Count == 0)
            {
                Trace.WriteLine($@"hik spr: user with id {user.Id} for ACS with id {CoreId} is skipped. No useful levels.");
                return null;
            }
            var doorNumberToTimezones = new Dictionary<int, List<int>>();
            // Groups by the door's Number. Each door keeps its distinct timezones in first-seen
            // order, and only the first one decides its plan.
            aps.GroupBy(p => doors.Find(d => d.CoreId == p.Id).Number).ToList()
                    .ForEach(g => doorNumberToTimezones.Add(g.Key, g.Select(ap => ap.TimeZone).Distinct().ToList()));
            // init all doors with NoAccess plan
            var permissions = Enumerable.Repeat<ushort>(2, transport.Abilities.DoorsCount).ToArray();
            foreach (var doorNmAndTimezonesPair in doorNumberToTimezones)
            {
                // Door numbers are 1-based; the loop ends at the first door whose number exceeds
                // the device's door count.
                if (doorNmAndTimezonesPair.Key - 1 >= transport.Abilities.DoorsCount)
                    break;
                switch (doorNmAndTimezonesPair.Value.First())
                {
                    case (int)Level.AccessPoint.SpecialTimezone.AlwaysPass:
                        permissions[doorNmAndTimezonesPair.Key - 1] = 1;
                        break;
                    case (int)Level.AccessPoint.SpecialTimezone.NeverPass:
                        permissions[doorNmAndTimezonesPair.Key - 1] = 2;
                        break;
                    default:
                        // A normal timezone N becomes plan N + 2, so door 3 with timezone 4 gives
                        // permissions[2] = 6.
                        permissions[doorNmAndTimezonesPair.Key - 1] = (ushort)(doorNmAndTimezonesPair.Value.First() + 2);
                        break;
                }
            }
            // If every door ends up on plan 2, the user has no access anywhere and null is
            // returned, the same as in the skipped cases.
            return permissions.All(p => p == 2) ? null : permissions;
        }

        /// <summary>
        /// Reads this core's options from the hik_ext extended parameter: first the entry under
        /// CoreType, then the entry for this core's guid. A root or core guid that does not parse,
        /// or no entry for CoreType, gives default options.
        /// </summary>
        protected PersonOptionsWithGroups getUserExOptions(User user)
        {
            PersonOptionsExtractor.Extract(user.ExtendedParams["hik_ext"], out var extracted);
            if (!Guid.TryParse(GetParent<Root>().DrarerexParams.GetParam("guid"), out var domainUid) ||
                !Guid.TryParse(DrarerexParams.GetParam("guid"), out var coreUid))
                return new PersonOptionsWithGroups();
            if (!extracted.TryGetValue(CoreType, out var sync))
                return new PersonOptionsWithGroups();

            return sync.GetOrCreate(coreUid);
        }

        /// <summary>
        /// Builds the card password record for one card. The password bytes are filled only when
        /// the user has a valid auth password, and the record is marked valid only for an update
        /// with such a password, so a removal writes it as invalid.
        /// </summary>
        private static NET_DVR_CARD_PASSWD_CFG getPersonCardAuthConfig(byte[] cardNo, PersonCredentials credentials, bool deleteOrBlocked)
        {
            MarshalUtils.GetSizedStruct(out NET_DVR_CARD_PASSWD_CFG cfg);
            cfg.byCardNo = cardNo;
            if (!string.IsNullOrWhiteSpace(credentials.AuthPassword))
            {
                cfg.byCardPassword = Extension.StringToByteArray(credentials.ExOptions.AuthPassword, 8u);
            }
            cfg.byCardValid = deleteOrBlocked || string.IsNullOrWhiteSpace(credentials.AuthPassword) ? ByteToBoolEnum.NO : ByteToBoolEnum.YES;
            return cfg;
        }

        /// <summary>
        /// Builds one card record per entry of Cards from a shared template; the records differ
        /// only in byCardNo. byCardValid is NO for a removal or when DoorPlans is null, and
        /// writeSpr uses that to skip records.
        /// </summary>
        private List<NET_DVR_CARD_CFG_V50> getPersonConfigs(PersonCredentials credentials, bool deleteOrBlocked)
        {
            MarshalUtils.GetSizedStruct(out NET_DVR_CARD_CFG_V50 cfg);
            cfg.byBelongGroup = new byte[128];
            cfg.byCardModelType = CardModelTypesEnum.EMPTY;

            // A PIN is written only if it is at most eight digits; otherwise an empty password is
            // written. "0123" is kept, while "12-34" becomes empty.
            var isPinCodeValid = !string.IsNullOrWhiteSpace(credentials.User.PinCode) && credentials.User.PinCode.Length <= 8 &&
                                 credentials.User.PinCode.All(c => char.IsDigit(c));

            var cardGroups = FindAllChildren<KBaseCardGrp>(c => true, true);
            foreach (var gr in credentials.ExOptions.Groups)
            {
                // Group guids are compared against each card group's guid parameter in the
                // uppercase braced form produced by format B.
                var guidToFind = gr.ToString(@"B").ToUpper();
                var grp = cardGroups.FirstOrDefault(g => g.DrarerexParams.GetParam("guid") == guidToFind);
                if (grp==null)
                    continue;
                // Groups with no matching child, or numbered outside 1 to 32, are skipped; group N
                // sets byBelongGroup[N - 1].
                if (grp.Number > 32 || grp.Number < 1)
                    continue;
                cfg.byBelongGroup[grp.Number - 1] = 1;
            }

            cfg.byCardPassword = Extension.StringToByteArray(isPinCodeValid ? credentials.User.PinCode : string.Empty, 8u);
            cfg.byCardType = credentials.ExOptions.CardType;
            cfg.byCardValid = deleteOrBlocked || credentials.DoorPlans == null ? ByteToBoolEnum.NO : ByteToBoolEnum.YES;
            cfg.byDoorRight = new byte[256];
            // Each door has four plan slots. All slots start at plan 2, and only the first slot of
            // each door gets the user's plan: door index 1 with plan 5 sets byDoorRight[1] = 1 and
            // wCardRightPlan[4] = 5.
            cfg.wCardRightPlan = Enumerable.Repeat<ushort>(2, 4 * 256).ToArray();
            if (credentials.DoorPlans != null)
            {
                for (var idx = 0; idx < credentials.DoorPlans.Length; idx++)
                {
                    // Every door covered by DoorPlans gets the right, including doors whose plan
                    // is 2.
                    cfg.byDoorRight[idx] = 1;
                    cfg.wCardRightPlan[idx * 4] = credentials.DoorPlans[idx];
                }
            }
            cfg.byLeaderCard = credentials.ExOptions.LeaderCard ? ByteToBoolEnum.YES : ByteToBoolEnum.NO;
            cfg.byLockCode = new byte[8];
            // Names longer than 32 characters are cut to their first 32.
            cfg.byName = Extension.StringToByteArray(credentials.User.Name.Length > 32 ? credentials.User.Name.Substring(0, 32) : credentials.User.Name, 32u);
            cfg.byRes1 = 0;
            cfg.byRes2 = new byte[2];
            cfg.byRes3 = new byte[83];
            cfg.byRightType = RightTypesEnum.CARD_RIGHT;
            cfg.byRoomCode = new byte[8];
            cfg.bySchedulePlanType = SchedulePlanTypesEnum.NO_MEAN;
            cfg.dwCardRight = 0;
            // dwCardUserId stays 0 when Id does not fit a uint. In the default unchecked context,
            // the cast gives dwEmployeeNo the low 32 bits of the 64-bit id.
            uint.TryParse(credentials.User.Id, out cfg.dwCardUserId);
            cfg.dwEmployeeNo = (uint)credentials.EmployeeId;
            cfg.dwLockID = 0;
            cfg.dwMaxSwipeTime = (uint)credentials.ExOptions.MaxSwipeTimes;
            // Marks the fields the device should apply from this record.
            cfg.dwModifyParamType = CardParamEnum.PARAM_CARD_VALID | CardParamEnum.PARAM_VALID | CardParamEnum.PARAM_CARD_TYPE | CardParamEnum.PARAM_DOOR_RIGHT |
                                    CardParamEnum.PARAM_LEADER_CARD | CardParamEnum.PARAM_SWIPE_NUM | CardParamEnum.PARAM_GROUP | CardParamEnum.PARAM_PASSWORD |
                                    CardParamEnum.PARAM_RIGHT_PLAN | CardParamEnum.PARAM_SWIPED_NUM | CardParamEnum.PARAM_EMPLOYEE_NO | CardParamEnum.PARAM_NAME |
                                    CardParamEnum.PARAM_DEPARTMENT_NO | CardParamEnum.SCHEDULE_PLAN_NO | CardParamEnum.SCHEDULE_PLAN_TYPE | CardParamEnum.ROOM_NUMBER;
            cfg.dwPlanTemplate = 0;
            cfg.dwSwipeTime = 0;
            // The validity period comes from the user's Begin and Expired values. A DepId that
            // does not parse leaves the department number at 0.
            cfg.struValid = new NET_DVR_VALID_PERIOD_CFG(credentials.User.Begin, credentials.User.Expired);
            ushort.TryParse(credentials.User.DepId, out cfg.wDepartmentNo);
            cfg.wFloorNumber = 0;
            cfg.wRoomNumber = 0;
            cfg.wSchedulePlanNo = 0;

            var result = new List<NET_DVR_CARD_CFG_V50>();
            foreach (var cardInfo in credentials.Cards)
            {
                var config = cfg; // allow modifying again
                config.byCardNo = Extension.StringToByteArray(cardInfo, SDKConsts.ACS_CARD_NO_LEN);
                result.Add(config);
            }

            return result;
        }

        /// <summary>
        /// Full synchronization: queues a clear of the device, the fixed and user schedules, and
        /// then every writable user's cards, auth passwords, fingerprints and faces. It does
        /// nothing offline and refuses while a previous write is flagged; the flag is cleared when
        /// the final marker action is processed.
        /// </summary>
        protected virtual void writeSpr()
        {
            if (_sprWriting)
            {
                SendSysMessage(Resources.SprWriteAlreadyInProgress);
                return;
            }
            if (!GetTransport().Connected)
                return;
            _sprWriting = true;
            var sprParser = SprParser.Get();
            // Clearing comes first in the queue, so the writes that follow land on an emptied
            // device.
            var clearActions = new List<SDKAction>() { new ClearAcsDataAction(this, Resources.SprCleaning) };
            var device = GetTransport().Abilities;
            if(device.FaceSupported)
            {
                clearActions.Add(new ClearFaceDataAction(this, Resources.EchoCleaningFaceData));
            }
            var biometricalReaders = FindAllChildren<KBaseReader>(r => r.Biometrical, true);
            if (biometricalReaders.Count > 0 && device.FingerprintSupported)
            {
                // Fingerprint clear actions are created per biometric reader, with the reader as
                // owner and its tree number unchanged.
                clearActions.AddRange(biometricalReaders.Select(r => new ClearAllFingersDataAction(r, (uint)r.Number, Resources.EchoCleaningFingerprintsData)));
            }
            if (device.SchedulesSupported)
            {
                createPredefinedPlan(true, out NET_DVR_WEEK_PLAN_CFG always, out NET_DVR_PLAN_TEMPLATE alwCfg);
                createPredefinedPlan(false, out NET_DVR_WEEK_PLAN_CFG never, out NET_DVR_PLAN_TEMPLATE nvrCfg);
                // Plans 1 and 2 are written before the timezone plans, which take numbers Number +
                // 2 and so never collide with them.
                clearActions.Add(new WriteWeekAction(this, 1, always, Resources.SprBeginSchedules));
                clearActions.Add(new WritePlanAction(this, 1, alwCfg));
                clearActions.Add(new WriteWeekAction(this, 2, never));
                clearActions.Add(new WritePlanAction(this, 2, nvrCfg));

                foreach (var tz in sprParser.IntellectTimeZones.Values)
                {
                    if (tryGetWeekAndPlanConfig(tz, out var weekConfig, out var planConfig))
                    {
                        clearActions.Add(new WriteWeekAction(this, (uint)tz.Number + 2, weekConfig));
                        clearActions.Add(new WritePlanAction(this, (uint)tz.Number + 2, planConfig));
                    }
                }
                // The end-of-schedules message goes on the last schedule action.
                clearActions.Last().ServiceData = new ActionServiceData(Resources.SprEndSchedules);
            }
            var writeCardsActions = new List<SDKAction>(); // need this only for write spr
            var cardList = new List<NET_DVR_CARD_CFG_V50>();
            var faceList = new Dictionary<string, NET_DVR_FACE_PARAM_CFG>();
            var authPassActions = new List<SDKAction>();
            var cfgAuthPasses = new List<NET_DVR_CARD_PASSWD_CFG>();
            var fingerprintWriteActions = new List<WriteAcsUserFingersAction>();
            var totalPrints = 0;

            foreach (var user in sprParser.IntellectUsers.Values)
            {
                var credentials = PersonCredentials.Create(user, _cardConverter, getPersonDoorPlans, getUserExOptions);
                if (credentials == null)
                    continue;
                var supportsFingers = device.FingerprintSupported && biometricalReaders.Count > 0;
                var supportsFaces = device.FaceSupported && PhotoCacheHelper.IsPersonPhotoExists(user.Id);
                // A user with only a generated card and no face, fingerprints or auth password is
                // left out.
                if (credentials.CardIsFake && !supportsFaces && !supportsFingers && credentials.AuthPassword == null)
                {
                    continue;
                }

                // The user's blocked flag marks records for removal. Records with byCardValid NO,
                // because the user is blocked or has no door plans, are skipped entirely.
                var configs = getPersonConfigs(credentials, user.IsBlocked);
                foreach (var cfg in configs)
                {
                    if (cfg.byCardValid == ByteToBoolEnum.NO)
                    {
                        continue;
                    }
                    cardList.Add(cfg);
                    // A fingerprint write is added per valid card, each keyed by the first card.
                    if (supportsFingers && FingerprintOption.TryParseOptions(user.ExtendedParams[@"hik_fingers"], out var prints) && prints.Count > 0)
                    {
                        fingerprintWriteActions.Add(new WriteAcsUserFingersAction(this, prints.Values, biometricalReaders.Select(r => r.Number - 1), credentials.Cards.First(), (uint)credentials.EmployeeId, Resources.EchoModifyPersonFingerprints));
                        totalPrints += prints.Values.Count;
                    }

                    if (!string.IsNullOrWhiteSpace(credentials.AuthPassword))
                    {
                        cfgAuthPasses.Add(getPersonCardAuthConfig(cfg.byCardNo, credentials, false));
                    }

                    // faceList is keyed by user id, so a user with several cards keeps one face
                    // entry, bound to the first card.
                    if (supportsFaces && PhotoCacheHelper.IsPersonPhotoExists(user.Id))
                    {
                        MarshalUtils.GetSizedStruct(out NET_DVR_FACE_PARAM_CFG faceSetup);
                        faceSetup.byCardNo = Extension.StringToByteArray(credentials.Cards.First(), SDKConsts.ACS_CARD_NO_LEN);
                        faceSetup.byEnableCardReader = new ByteToValidEnum[SDKConsts.MAX_CARD_READER_NUM_512];
                        faceSetup.byEnableCardReader[0] = ByteToValidEnum.Valid;
                        faceSetup.dwFaceLen = 0;
                        faceSetup.pFaceBuffer = IntPtr.Zero;
                        faceSetup.byFaceID = 1;
                        faceSetup.byFaceDataType = FaceDataTypeEnum.PICTURE;
                        faceList[user.Id] = faceSetup;
                    }
                }
            }
            // With no cards, the end marker goes on the last clearing or schedule action, so
            // _sprWriting is still released.
            if (cardList.Count == 0)
            {
                clearActions.Last().ServiceData = new SprWritingEndsServiceData(device.SchedulesSupported ? Resources.SprEndSchedulesNoUsers : Resources.SprEndNoUsers);
            }
            else
            {
                // All card records go to the device in one action. Auth passwords follow as one
                // action each, and only when the device type allows them.
                writeCardsActions.Add(new WriteAcsUsersDataAction(this, cardList, $"Cards written. Total: {cardList.Count.ToString()}"));
                writeCardsActions.AddRange(authPassActions);
                if (authPassPossible)
                {
                    //each part has own local material cfg, but we need a reference for it
                    writeCardsActions.AddRange(cfgAuthPasses.Select(c => new WriteAcsUserAuthPwdAction(this, ref c)));
                    writeCardsActions.Last().ServiceData = new ActionServiceData($"Auth passwords written. Total: {cfgAuthPasses.Count.ToString()}");
                }
                if (device.FingerprintSupported && fingerprintWriteActions.Count > 0)
                {
                    writeCardsActions.AddRange(fingerprintWriteActions);
                    writeCardsActions.Last().ServiceData = new ActionServiceData($@"Fingerprints written. Total: {totalPrints} (for {fingerprintWriteActions.Count} user(s))");
                }
                if (device.FaceSupported && faceList.Count > 0)
                {
                    writeCardsActions.Add(new WriteAcsUsersFaceAction(this, faceList, $"'Faces' written. Total: {faceList.Count.ToString()}"));
                }
                // The last queued action carries the end marker that clears _sprWriting in
                // preProcessActionResult.
                writeCardsActions.Add(new EmptyAction(this) { ServiceData = new SprWritingEndsServiceData(Resources.SprSyncCompleted) });
            }

            SendSysMessage(Resources.SprBeginMessage);
            // Both lists are queued in order: clearing first, then writing.
            transport.EnqueueActions(clearActions);
            transport.EnqueueActions(writeCardsActions);
        }

        /// <summary>
        /// Type marker only: preProcessActionResult recognises it to end a full write.
        /// </summary>
        private class SprWritingEndsServiceData : ActionServiceData
        {
            internal SprWritingEndsServiceData(string echo) : base(echo) { }
        }
        /// <summary>
        /// Treats access points as equal when Type, Id and TimeZone match, so onLevelDynamic can
        /// compare sets by value. The hash combines the same three fields, which keeps it
        /// consistent with Equals.
        /// </summary>
        private class AccessPointComparer : IEqualityComparer<Level.AccessPoint>
        {
            public bool Equals(Level.AccessPoint x, Level.AccessPoint y)
            {
                return x.Type == y.Type && x.Id == y.Id && x.TimeZone == y.TimeZone;
            }

            public int GetHashCode(Level.AccessPoint obj)
            {
                var hashCode = 2139708878;
                hashCode = hashCode * -1521134295 + obj.Type.GetHashCode();
                hashCode = hashCode * -1521134295 + obj.Id.GetHashCode();
                hashCode = hashCode * -1521134295 + obj.TimeZone.GetHashCode();
                return hashCode;
            }
        }
    }
}
