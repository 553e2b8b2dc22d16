/*
 * Coordinates access decisions and anti-passback for all controllers of one site, with shared
 * state guarded by _lockObj. Controllers are registered by id, and the site state (NORMAL,
 * GAPB_ENABLE, GAPB_TEMP_DISABLE) is recomputed and reported whenever the controller set, their
 * connections or the site parameters change. Each of these events also re-evaluates online mode,
 * which is switched on for every controller only when _apb is set and all of them are linked.
 * CanPass identifies the person by card or access code and checks the reader's second-factor
 * setting. It then checks blocking, validity dates and access levels, and finally the person's
 * recorded zone; OnPass and OnPersonAreaChanged record that zone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects
{
    internal class SiteManager
    {
        #region CanPassResult

        internal enum CanPassResult
        {
            AccessAllowed,
            AccessDeniedAntipassback,
            AccessDeniedCardExpired,
            AccessDeniedDateHasNotCome,
            AccessDeniedGenAccessLevel,
            AccessDeniedNeverLevel,
            AccessDeniedUserBlocked,
            AccessDeniedWrongAccessPoint,
            AccessDeniedWrongLevel,
            AccessDeniedWrongTimezone,
            AccessDeniedUserUnknown,
            AccessDeniedUnknownReason,
            AccessDeniedNoPin,
            AccessDeniedWrongPin,
            AccessDeniedWrongCard,
            AccessDeniedWrongConfig,
            AccessDeniedIsHolidayToday,
            AccessDeniedLevelNotActive,
        }

        #endregion

        #region SecondAuthFactor

        /// <summary>
        /// Returned through CanPass: RequirePIN for a reader _pin of 1, RequireCard for 2, NotUsed
        /// otherwise.
        /// </summary>
        internal enum SecondAuthFactor
        {
            NotUsed,
            RequirePIN,
            RequireCard,
        }

        #endregion

        private object _lockObj = new object();
        private Msg _parameters;
        private Dictionary<string, MelsaNiaController> _controllers = new Dictionary<string, MelsaNiaController>();
        /// <summary>
        /// Last known zone per person id; cleared each time online mode is re-evaluated, after
        /// which persons without an entry pass the zone check.
        /// </summary>
        private Dictionary<string, string> _personIdToRegion = new Dictionary<string, string>();
        private Dictionary<string, int> _personToCount = new Dictionary<string, int>();
        /// <summary>
        /// Set once online mode was switched on for all controllers; OnControllerDisconnected uses
        /// it to switch them all off again.
        /// </summary>
        private bool _allControllersOnline;
        /// <summary>
        /// Last reported site state; updateState sends a new value only when it differs from this
        /// one.
        /// </summary>
        private volatile SiteState _siteState;
        private readonly MessageSenderWrapper _messageSender;

        internal SiteManager(MessageSenderWrapper messageSender)
        {
            _messageSender = messageSender;
        }

        internal string IntellectId
        {
            get
            {
                lock (_lockObj) return _parameters.SourceId;
            }
        }

        internal void SetParams(Msg parameters)
        {
            lock (_lockObj)
            {
                _parameters = parameters;
                activateOnlineModeIfNeeded();
            }
        }

        internal void OnControllerConnected()
        {
            lock (_lockObj)
            {
                activateOnlineModeIfNeeded();
            }
        }

        /// <summary>
        /// Recomputes the site state first, then turns online mode off everywhere if it had been
        /// turned on for all controllers.
        /// </summary>
        internal void OnControllerDisconnected()
        {
            lock (_lockObj)
            {
                updateState();
                if (_allControllersOnline) deactivateOnlineMode();
            }
        }

        /// <summary>
        /// Order: identify the person, apply the reader's _pin setting, check access rights for
        /// this reader, then anti-passback against zoneOut. Both out values are set on every path,
        /// and user is null only when AccessDeniedUserUnknown is returned.
        /// </summary>
        internal CanPassResult CanPass(ulong facilityCode, ulong card, BaseReader reader,
            string zoneOut, bool itIsAccessCode, out User user, out SecondAuthFactor secondFactor)
        {
            lock (_lockObj)
            {
                // _pin 0 or 8 means no second factor, 1 requires a PIN that the person must have,
                // 2 requires a card, and any other value gives AccessDeniedWrongConfig. The
                // setting is not applied to access codes.
                var requireSecondFactor = reader.Parameters.GetParamAsInt32("_pin");
                if (itIsAccessCode)
                {
                    // Access codes are looked up from the card value itself and never ask for a
                    // second factor.
                    user = card.findPersonByAccessCode();
                    secondFactor = SecondAuthFactor.NotUsed;
                    if (user == null)
                    {
                        return CanPassResult.AccessDeniedUserUnknown;
                    }
                }
                else
                {
                    user = findPersonByCard(facilityCode, card);
                    secondFactor = SecondAuthFactor.NotUsed;
                    if (user == null)
                    {
                        return CanPassResult.AccessDeniedUserUnknown;
                    }

                    switch (requireSecondFactor)
                    {
                        case 0:
                        case 8:
                            break;
                        default:
                            Program.Log.InfoFormat("Second factor required: UserId: {0} SeconFactor: {1} Reader: {2}", user.Id, requireSecondFactor, reader);
                            switch (requireSecondFactor)
                            {
                                case 1:
                                    if (string.IsNullOrEmpty(user.PinCode))
                                    {
                                        return CanPassResult.AccessDeniedNoPin;
                                    }
                                    secondFactor = SecondAuthFactor.RequirePIN;
                                    break;
                                case 2:
                                    secondFactor = SecondAuthFactor.RequireCard;
                                    break;
                                default:
                                    return CanPassResult.AccessDeniedWrongConfig;
                            }
                            break;
                    }
                }

                // Blocking and validity dates are both checked, with the reader treated as a
                // MELSANIA_READER access point.
                var accessState = checkAccessState(user, reader.IntellectId, "MELSANIA_READER", true, true);
                if (accessState != AccessState.AccessAllowed)
                {
                    Program.Log.InfoFormat("AccessRequest: Prohibit({0}) User: {1} Reader: {2}", accessState, user.Id, reader);
                    // Any AccessState without its own case maps to AccessDeniedUnknownReason.
                    switch (accessState)
                    {
                        case AccessState.Antipassback:
                            return CanPassResult.AccessDeniedAntipassback;
                        case AccessState.CardExpired:
                            return CanPassResult.AccessDeniedCardExpired;
                        case AccessState.DateHasNotCome:
                            return CanPassResult.AccessDeniedDateHasNotCome;
                        case AccessState.NeverLevel:
                            return CanPassResult.AccessDeniedNeverLevel;
                        case AccessState.NotActive:
                            return CanPassResult.AccessDeniedLevelNotActive;
                        case AccessState.UserBlocked:
                            return CanPassResult.AccessDeniedUserBlocked;
                        case AccessState.WrongAccessPoint:
                            return CanPassResult.AccessDeniedWrongAccessPoint;
                        case AccessState.WrongLevel:
                            return CanPassResult.AccessDeniedWrongLevel;
                        case AccessState.WrongTimezone:
                            return CanPassResult.AccessDeniedWrongTimezone;
                        default:
                            return CanPassResult.AccessDeniedUnknownReason;
                    }
                }

                // With no exit zone, or for a person with anti-passback off, no zone check
                // applies.
                if (string.IsNullOrEmpty(zoneOut))
                {
                    Program.Log.InfoFormat("AccessRequest: ZoneOut is empty. User: {0} Reader: {1}", user.Id, reader);
                    return CanPassResult.AccessAllowed;
                }

                if (!user.IsApb)
                {
                    Program.Log.InfoFormat("AccessRequest: APB is disabled for person. User: {0} Reader: {1}", user.Id, reader);
                    return CanPassResult.AccessAllowed;
                }

                // Zone check only in GAPB_ENABLE; in NORMAL or GAPB_TEMP_DISABLE it is skipped and
                // access allowed. A person with no recorded zone passes; otherwise the recorded
                // zone must equal zoneOut, e.g. recorded Z1 with zoneOut Z2 gives
                // AccessDeniedAntipassback.
                if (_siteState == SiteState.GAPB_ENABLE)
                {
                    if (!_personIdToRegion.ContainsKey(user.Id))
                    {
                        Program.Log.InfoFormat("AccessRequest: Current zone is null. User: {0} Reader: {1}", user.Id, reader);
                        return CanPassResult.AccessAllowed;
                    }

                    if (_personIdToRegion[user.Id] != zoneOut)
                    {
                        Program.Log.InfoFormat("AccessRequest: Prohibit. Failed to pass APB check. User: {0} Reader: {1} Current zone: {2} ZoneOut: {3}", user.Id, reader, _personIdToRegion[user.Id], zoneOut);
                        return CanPassResult.AccessDeniedAntipassback;
                    }

                    Program.Log.InfoFormat("AccessRequest: APB check: PASSED. User: {0} Reader: {1}", user.Id, reader);
                }
                else
                {
                    Program.Log.InfoFormat("AccessRequest: GAPB check is skipped. GAPB site state: {0} User: {1} Reader: {2} Site ID: {3}", _siteState, user.Id, reader, _parameters.SourceId);
                }

                return CanPassResult.AccessAllowed;
            }
        }

        /// <summary>
        /// Card-based variant that finds the person and delegates; the inner overload takes the
        /// same lock again, which Monitor allows on the same thread.
        /// </summary>
        internal void OnPass(ulong facilityCode, ulong card, string newZone)
        {
            lock (_lockObj)
            {
                var user = findPersonByCard(facilityCode, card);
                if (user == null)
                {
                    Program.Log.InfoFormat("Person not found. Card: {0}", card);
                    return;
                }

                OnPass(user, newZone);
            }
        }

        internal void OnPass(User user, string newZone)
        {
            lock (_lockObj)
            {
                // An empty zone leaves the person's recorded location as it was.
                if (string.IsNullOrEmpty(newZone))
                {
                    Program.Log.InfoFormat("NewZone is empty. User: {0}", user.Id);
                    return;
                }

                Program.Log.InfoFormat("Person's zone changed. Person: {0} NewZone: {1}", user.Id, newZone);
                _personIdToRegion[user.Id] = newZone;
            }
        }

        /// <summary>
        /// Unlike OnPass, stores regionId as given, with no check for empty values.
        /// </summary>
        internal void OnPersonAreaChanged(string personId, string regionId)
        {
            lock (_lockObj)
            {
                _personIdToRegion[personId] = regionId;
            }
        }

        /// <summary>
        /// Re-evaluates online mode, which also clears all recorded zones, and then the site state.
        /// </summary>
        internal void AddController(string id, MelsaNiaController controller)
        {
            lock (_lockObj)
            {
                _controllers[id] = controller;
                activateOnlineModeIfNeeded();
                updateState();
            }
        }

        internal void RemoveController(string id)
        {
            lock (_lockObj)
            {
                _controllers.Remove(id);
                activateOnlineModeIfNeeded();
                updateState();
            }
        }

        internal void ResetPersonsLocation()
        {
            _personIdToRegion.Clear();
        }

        /// <summary>
        /// Requires SetParams to have run first, since _parameters starts as null.
        /// </summary>
        internal int GetParamInt(string paramName)
        {
            lock (_lockObj)
            {
                return _parameters.GetParamAsInt32(paramName);
            }
        }

        /// <summary>
        /// Recomputes the site state and forgets every recorded zone first. With _apb 0, online
        /// mode is switched off on linked controllers only. Otherwise it is switched on for all
        /// controllers only when every one is LINK_SET. A single unlinked controller makes it
        /// return with nothing changed, and an empty controller set counts as all linked.
        /// </summary>
        private void activateOnlineModeIfNeeded()
        {
            updateState();
            _personIdToRegion.Clear();
            if (_parameters.GetParamAsInt32("_apb") == 0)
            {
                foreach (var c in _controllers.Values)
                {
                    if (c.State == LinkState.LINK_SET)
                    {
                        c.ChangeOnlineMode(false);
                    }
                }

                return;
            }

            foreach (var c in _controllers.Values)
            {
                if (c.State != LinkState.LINK_SET) return;
            }

            foreach (var c in _controllers.Values)
            {
                c.ChangeOnlineMode(true);
            }

            _allControllersOnline = true;
        }

        private void deactivateOnlineMode()
        {
            foreach (var c in _controllers.Values)
            {
                c.ChangeOnlineMode(false);
            }

            _allControllersOnline = false;
        }

        /// <summary>
        /// Linear scan over every user known to SprParser, comparing facility and card as decimal
        /// strings; the first match wins, so a card held by two persons resolves to whichever is
        /// enumerated first.
        /// </summary>
        private User findPersonByCard(ulong facilityCode, ulong card)
        {
            foreach (var person in SprParser.Get().IntellectUsers.Values)
            {
                if (person.Cards.Any(c => c.Facility == facilityCode.ToString() && c.Code == card.ToString()))
                {
                    return person;
                }
            }

            return null;
        }

        /// <summary>
        /// _gapb off gives NORMAL; on gives GAPB_ENABLE unless some controller is not LINK_SET,
        /// then GAPB_TEMP_DISABLE, and with no controllers it stays GAPB_ENABLE. StatesManager is
        /// told only on a change.
        /// </summary>
        private void updateState()
        {
            SiteState newState;
            if (!_parameters.GetParamAsBool("_gapb"))
            {
                newState = SiteState.NORMAL;
            }
            else
            {
                newState = SiteState.GAPB_ENABLE;
                foreach (var controller in _controllers.Values)
                {
                    if (controller.State != LinkState.LINK_SET)
                    {
                        newState = SiteState.GAPB_TEMP_DISABLE;
                        break;
                    }
                }
            }

            if (newState == _siteState) return;
            _siteState = newState;
            StatesManager.Inst.UpdateState(_parameters.SourceType, _parameters.SourceId, _siteState.ToString());
        }

        /// <summary>
        /// An empty access point id or type fails before anything else; then blocking and dates are
        /// checked when asked for, and an expiry of DateTime.MinValue means no expiry.
        /// </summary>
        private AccessState checkAccessState(User user, string accessPointId, string accessPointType, bool checkBlock = true, bool checkDates = false)
        {
            if (string.IsNullOrWhiteSpace(accessPointId) || string.IsNullOrWhiteSpace(accessPointType))
            {
                return AccessState.WrongAccessPoint;
            }

            if (checkBlock && user.IsBlocked)
            {
                return AccessState.UserBlocked;
            }

            if (checkDates)
            {
                var now = DateTime.Now;
                if (user.Begin.HasValue && now < user.Begin.Value) return AccessState.DateHasNotCome;
                if (user.Expired.HasValue && user.Expired != DateTime.MinValue && now > user.Expired.Value) return AccessState.CardExpired;
            }

            return getAccessStateByLevelList(accessPointId, accessPointType, user);
        }

        /// <summary>
        /// A never-level beats an always-level. Levels are tried in the user's order: one without
        /// this access point is skipped, and the first that has it decides, allowed or its refusal.
        /// The loop also stops at the first level id unknown to SprParser. With no deciding level
        /// the result is WrongLevel. E.g. L1 without the point and L2 with it returning
        /// WrongTimezone give WrongTimezone.
        /// </summary>
        private static AccessState getAccessStateByLevelList(string accessPointId, string accessPointType, User user)
        {
            if (user.IsNeverLevel)
            {
                return AccessState.NeverLevel;
            }

            if (user.IsAlwaysLevel)
            {
                return AccessState.AccessAllowed;
            }

            bool atLeastOneFound = false;
            AccessState? tmpAccessState = null;
            foreach (var levelInfo in user.Levels)
            {
                Level level;
                if (!SprParser.Get().IntellectLevels.TryGetValue(levelInfo.Id, out level)) break;
                atLeastOneFound = true;
                if (!level.AccessPoints.Any(ap => ap.Id == accessPointId && ap.Type == accessPointType)) continue;
                tmpAccessState = level.CheckAccessState(accessPointId, accessPointType, levelInfo);
                if (tmpAccessState != AccessState.AccessAllowed) break;
                return AccessState.AccessAllowed;
            }

            return (atLeastOneFound ? (tmpAccessState != null ? tmpAccessState.Value : AccessState.WrongLevel) : AccessState.WrongLevel);
        }
    }
}
