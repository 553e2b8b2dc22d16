/*
 * Keeps an in-memory copy of the access-control configuration: time zones, access levels,
 * departments, users, holidays and custom identifiers, held in concurrent dictionaries and a list.
 * A single process-wide instance is created by Init, tuned by the other static Init* setters and
 * fetched with Get, so Init must run before any of them. ParseSPRConfig rebuilds the stores from
 * one full configuration message without raising events. OnDynamic then applies incremental
 * messages by action name, storing or removing single entries and raising a typed event with the
 * old and new objects through onNeedDynamicEvent. Department updates that change levels cascade to
 * users with inherited levels, and GetLevels and GetAccessPoints resolve a user's level references
 * against the stored levels.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using SharpHandlers;

namespace JaldeRen
{
    //===============================================================================================
    //===============================================================================================
    internal class SprParser
    {
        #region Private fields

        /// <summary>
        /// Set only by Init and null until then, so Get returns null and every Init* setter throws
        /// NullReferenceException before Init runs. A second Init replaces it with a fresh, empty
        /// instance, and callers that kept the previous instance or its event subscriptions stay
        /// attached to the old one.
        /// </summary>
        private static SprParser _instance;

        #endregion // Private fields

        /// <summary>
        /// Chosen by InitUsersBulkMode and read only by changeInheritedUsersByDepatment: Single
        /// raises one OnUserDynamic per recomputed user, Pack raises one OnUsersLevelsChanged for
        /// the whole batch, and Ignore raises nothing, though the users are still replaced in
        /// IntellectUsers.
        /// </summary>
        internal enum BulkModes { Single, Pack, Ignore }

        //===============================================================================================
        //===============================================================================================
        #region Consts, Types and Props

        internal const int NEVER = -2, ALWAYS = -1;
        /// <summary>
        /// Tried by DateTime.TryParseExact for each holiday value. The date-only patterns give a
        /// time of midnight, and the provider passed is null, so the current culture supplies the
        /// rest.
        /// </summary>
        private readonly string[] _dtFormats = new[] { "dd-MM-yyyy", "dd-MM-yy", "dd-MM-yyyy HH:mm:ss", "dd.MM.yyyy", "dd.MM.yy" };

        /// <summary>
        /// Builds the CustomIdentifiers key as type and id joined by a bar, so objtype A and objid
        /// 7 give A|7. Removals build the key with this format while insertions use TypeIDKey, so a
        /// removal finds an entry only when both produce the same text.
        /// </summary>
        internal static readonly string CII_TYPE_ID_FMT = "{0}|{1}";

        #region Private members

        /// <summary>
        /// Index-to-name maps of extra parameters fixed by Init. A null argument there becomes an
        /// empty dictionary, so the exposing properties never return null after Init.
        /// </summary>
        private IReadOnlyDictionary<int, string> _extUserParamsForFullCfg;
        /// <summary>
        /// Names handed to User.TryParse for SETUP_PERSON messages. When Init gets none, it takes a
        /// snapshot list of the full-config map's values, so later edits to that map don't reach
        /// it.
        /// </summary>
        private IReadOnlyList<string> _extUserParamsForDynamic;
        private IReadOnlyDictionary<int, string> _extDepParams;
        /// <summary>
        /// These start as empty maps in Init and are replaced only through InitTimeZoneExParams and
        /// InitAccessLevelExParams, each of which also turns null into an empty map.
        /// </summary>
        private IReadOnlyDictionary<int, string> _extTimeZoneParams;
        private IReadOnlyDictionary<int, string> _extLevelParams;
        /// <summary>
        /// The card transform is passed into every User.TryParse, and the post-parse hook runs on
        /// each parsed user before it is stored. Both stay null until their Init* setter is called,
        /// and those setters refuse null.
        /// </summary>
        private CardTransformFunc _cardTransformFunc;
        private UserPostParseFunc _userPostParseFunc;
        /// <summary>
        /// Passed into Level.TryParse. Init resets it to null, so InitReaderTypes must run after
        /// Init to take effect.
        /// </summary>
        private IReadOnlyList<string> _readerTypes;
        private BulkModes _usersBulkMode;

        #endregion // Private members

        #region Props

        /// <summary>
        /// Layout descriptions taken from the full configuration message. Each is replaced only
        /// when that message carries the matching parameter; otherwise the previous value stays.
        /// </summary>
        internal FixedParamsDataInfo UserDataInfo { get; private set; }
        internal FixedParamsDataInfo DepartmentDataInfo { get; private set; }
        internal ExtendedParamsDataInfo TimeZoneDataInfo { get; private set; }
        internal ExtendedParamsDataInfo AccessLevelDataInfo { get; private set; }
        internal IEnumerable<KeyValuePair<int, string>> ExtUserParamsForFullCfg => _extUserParamsForFullCfg;
        internal IEnumerable<string> ExtUserParamsForDynamic => _extUserParamsForDynamic;
        internal IEnumerable<KeyValuePair<int, string>> ExtDepParams => _extDepParams;
        internal IEnumerable<KeyValuePair<int, string>> ExtTimeZoneParams => _extTimeZoneParams;
        internal IEnumerable<KeyValuePair<int, string>> ExtLevelParams => _extLevelParams;
        /// <summary>
        /// The working set, keyed by level number, user id, time zone number and department id. It
        /// is created empty in Init, cleared and refilled by ParseSPRConfig, and updated entry by
        /// entry by OnDynamic.
        /// </summary>
        internal ConcurrentDictionary<int, Level> IntellectLevels { get; private set; }
        internal ConcurrentDictionary<string, User> IntellectUsers { get; private set; }
        internal ConcurrentDictionary<int, Timezone> IntellectTimeZones { get; private set; }
        internal ConcurrentDictionary<string, Department> IntellectDepartments { get; private set; }
        /// <summary>
        /// Keyed by type|id text. ParseSPRConfig leaves it alone; only ParseCustomIdentifiers
        /// clears and refills it, and the CII actions edit it.
        /// </summary>
        internal ConcurrentDictionary<string, CustomIdentifier> CustomIdentifiers { get; private set; }
        /// <summary>
        /// Replaced by a new list on SETUP_HOLIDAY rather than edited, so the old list can still
        /// reach handlers as the previous value.
        /// </summary>
        internal List<DateTime> IntellectHolidays { get; private set; }

        #endregion // Props

        #endregion // Consts, Types and Props

        //===============================================================================================
        //===============================================================================================
        #region Events

        internal event EventHandler<DynamicArgs<User>> OnUserDynamic;
        internal event EventHandler<DynamicArgs<Level>> OnLevelDynamic;
        internal event EventHandler<DynamicArgs<Timezone>> OnTimeZoneDynamic;
        internal event EventHandler<DynamicArgs<List<DateTime>>> OnHolidaysDynamic;
        internal event EventHandler<DynamicArgs<Department>> OnDepartmentDynamic;
        internal event EventHandler<DynamicArgs<CustomIdentifier>> OnIdentifierDynamic;
        /// <summary>
        /// Raised on PERSON_CHANGE_AREA with the user and its former area id. No OnUserDynamic
        /// follows, because the user object is edited in place.
        /// </summary>
        internal event EventHandler<ChangeAreaIDArgs> OnUserAreaIDChanged;
        /// <summary>
        /// Raised once per qualifying department update in Pack mode, carrying every (old, new)
        /// user pair.
        /// </summary>
        internal event EventHandler<BulkDynamicArgs<User>> OnUsersLevelsChanged;

        /// <summary>
        /// Routes an old/new pair to the event that matches the runtime type of either object, so a
        /// null on one side still finds its type from the other. A null old value reports a
        /// creation and a null new value a removal. If no handler is subscribed for that type,
        /// nothing is raised.
        /// </summary>
        private void onNeedDynamicEvent<T>(T objOld, T objNew, bool isRemoving = false)
        {
            // With both sides null there is no type to route on, so the call returns silently.
            if (objOld == null && objNew == null) return;

            if ((objOld is User || objNew is User) && OnUserDynamic != null)
            {
                (objOld as User)?.SetOld();
                // The previous user is marked with SetOld before handlers see it, and only when a
                // handler is subscribed.
                OnUserDynamic(this, new DynamicArgs<User>(objOld as User, objNew as User));
            }
            else if ((objOld is Timezone || objNew is Timezone) && OnTimeZoneDynamic != null)
            {
                OnTimeZoneDynamic(this, new DynamicArgs<Timezone>(objOld as Timezone, objNew as Timezone));
            }
            else if ((objOld is Level || objNew is Level) && OnLevelDynamic != null)
            {
                OnLevelDynamic(this, new DynamicArgs<Level>(objOld as Level, objNew as Level));
            }
            else if ((objOld is List<DateTime> || objNew is List<DateTime>) && OnHolidaysDynamic != null)
            {
                OnHolidaysDynamic(this, new DynamicArgs<List<DateTime>>(objOld as List<DateTime>, objNew as List<DateTime>));
            }
            else if ((objOld is Department || objNew is Department) && OnDepartmentDynamic != null)
            {
                OnDepartmentDynamic(this, new DynamicArgs<Department>(objOld as Department, objNew as Department));
            }
            else if ((objOld is CustomIdentifier || objNew is CustomIdentifier) && OnIdentifierDynamic != null)
            {
                OnIdentifierDynamic(this, new DynamicArgs<CustomIdentifier>(objOld as CustomIdentifier, objNew as CustomIdentifier));
            }
        }

        #endregion // Events

        //===============================================================================================
        //===============================================================================================
        #region Privates

        private SprParser()
        {
            // Users get one event per changed user until InitUsersBulkMode says otherwise.
            _usersBulkMode = BulkModes.Single;
        }

        /// <summary>
        /// Applies a SETUP_CII or SETUP_DELCII message to CustomIdentifiers and raises the
        /// identifier event with the previous and new values.
        /// </summary>
        private void processCIIDynamicMessage(Msg message, bool remove)
        {
            var objType = message.GetParam("objtype");
            var objID = message.GetParam("objid");
            // Both objtype and objid are required in either direction; a message lacking one is
            // dropped without an event.
            if (string.IsNullOrWhiteSpace(objType) || string.IsNullOrWhiteSpace(objID))
                return;

            string pfxBefore;
            IReadOnlyList<string> paramNames;

            if (remove)
            {
                CustomIdentifier prevIdfr;
                // Removal builds the key from objtype and objid directly and raises an event only
                // if an entry existed.
                if (CustomIdentifiers.TryRemove(string.Format(CII_TYPE_ID_FMT, objType, objID), out prevIdfr))
                    onNeedDynamicEvent(prevIdfr, null);
                return;
            }

            // The prefix parameter supplies the type and the parameter names used to read the
            // identifier's values. An unparsable prefix drops the message.
            if (!CustomIdentifier.TryParseTypeAndParamNames(message.GetParam("prefix"), out pfxBefore, out paramNames))
                return;

            // The type in the prefix must equal objtype exactly (ordinal string comparison), so a
            // header describing another type is ignored.
            if (pfxBefore != objType) return;

            var idfr = CustomIdentifier.Parse(message, paramNames);
            if (idfr == null) return;

            CustomIdentifier prevIdfrValue;
            // The previous value is fetched before overwriting so the event carries both old and
            // new. When no entry exists it stays null and the event reports a creation.
            CustomIdentifiers.TryGetValue(idfr.TypeIDKey, out prevIdfrValue);

            CustomIdentifiers[idfr.TypeIDKey] = idfr;
            onNeedDynamicEvent(prevIdfrValue, idfr);
        }

        #endregion // Privates

        //===============================================================================================
        //===============================================================================================
        #region Interface

        #region Perform SPR dynamics

        internal bool OnDynamic(Msg message, IMessageSender coreSender)
        {
            // Dispatches one incremental message by its action name. Every action listed here
            // returns true even when the payload fails to parse or names an unknown key. Only
            // actions this switch doesn't handle return false.
            var action = message.Action;
            switch (action)
            {
                case "SETUP_LEVEL":
                    Level newLevel;
                    // Upsert by level number. A parse failure leaves both the dictionary and the
                    // events untouched.
                    if (Level.TryParse(message, _readerTypes, out newLevel))
                    {
                        Level prevLevelValue;
                        IntellectLevels.TryGetValue(newLevel.Number, out prevLevelValue);
                        IntellectLevels[newLevel.Number] = newLevel;
                        onNeedDynamicEvent(prevLevelValue, newLevel);
                    }
                    break;
                case "SETUP_DELLEVEL":
                    Level prevLevel;
                    if (IntellectLevels.TryRemove(message.GetParamAsInt32("level"), out prevLevel))
                    {
                        onNeedDynamicEvent(prevLevel, null);
                    }
                    break;
                case "SETUP_PERSON":
                    User newUser;
                    // message is passed by reference, so TryParse can hand back a different Msg
                    // instance.
                    if (User.TryParse(ref message, _cardTransformFunc, _extUserParamsForDynamic, out newUser))
                    {
                        User prevUserValue;
                        IntellectUsers.TryGetValue(newUser.Id, out prevUserValue);
                        // The post-parse hook runs before the user is stored and announced, so
                        // handlers and readers of IntellectUsers see the adjusted user.
                        _userPostParseFunc?.Invoke(newUser);

                        IntellectUsers[newUser.Id] = newUser;
                        onNeedDynamicEvent(prevUserValue, newUser);
                    }
                    break;
                case "SETUP_DELPERSON":
                    // With core_reassign present, the message decides by itself: 0 removes the
                    // user now, and any other value leaves it. Without it, the source is asked
                    // whether the user is gone, and removal waits for USER_REMOVED.
                    if (message.ContainsParam("core_reassign"))
                    {
                        if (message.GetParamAsInt32("core_reassign") == 0)
                        {
                            User prevUser;
                            if (IntellectUsers.TryRemove(message.GetParam("person_id"), out prevUser))
                            {
                                onNeedDynamicEvent(prevUser, null);
                            }
                        }
                    }
                    else
                    {
                        // The query goes back to the original message's source type and id with a
                        // single person_id parameter, so a person id of 15 gives person_id<15>.
                        var msg = new Msg(message.SourceType, message.SourceId, "IS_USER_REMOVED",
                            $"{"person_id"}<{message.GetParam("person_id")}>");
                        coreSender.SendMsg(ref msg);
                    }

                    break;
                case "USER_REMOVED":
                    User userToRemove;
                    if (IntellectUsers.TryRemove(message.GetParam("person_id"), out userToRemove))
                    {
                        onNeedDynamicEvent(userToRemove, null);
                    }
                    break;
                case "SETUP_TIMEZONE":
                    Timezone newTimeZone;
                    if (Timezone.TryParse(message, out newTimeZone))
                    {
                        Timezone prevTimeZoneValue;
                        IntellectTimeZones.TryGetValue(newTimeZone.Number, out prevTimeZoneValue);
                        IntellectTimeZones[newTimeZone.Number] = newTimeZone;
                        onNeedDynamicEvent(prevTimeZoneValue, newTimeZone);
                    }
                    break;
                case "SETUP_DELTIMEZONE":
                    Timezone prevTimeZone;
                    if (IntellectTimeZones.TryRemove(message.GetParamAsInt32("time_zone"), out prevTimeZone))
                    {
                        onNeedDynamicEvent(prevTimeZone, null);
                    }
                    break;
                case "SETUP_HOLIDAY":
                    // The whole list is rebuilt from the message and swapped in. An event is
                    // always raised because the new list is never null, even when it is empty.
                    var prevHolidaysValue = IntellectHolidays;
                    IntellectHolidays = parseHolidays(message);
                    onNeedDynamicEvent(prevHolidaysValue, IntellectHolidays);
                    break;
                case "PERSON_CHANGE_AREA":
                    User foundUser;
                    // An unknown person id is ignored. A known user has AreaID overwritten, and
                    // the handler then receives the prior value.
                    if (IntellectUsers.TryGetValue(message.GetParam("person_id"), out foundUser))
                    {
                        var oldAreaID = foundUser.AreaID;
                        foundUser.AreaID = message.GetParam("area_id");
                        OnUserAreaIDChanged?.Invoke(this, new ChangeAreaIDArgs(foundUser, oldAreaID));
                    }
                    break;
                case "SETUP_DEPARTMENT":
                    Department newDepartment;
                    if (Department.TryParse(message, out newDepartment))
                    {
                        Department prevDepValue;
                        IntellectDepartments.TryGetValue(newDepartment.Id, out prevDepValue);
                        // Inherited levels are recomputed only for a core_reassign update whose
                        // levels_changed flag is exactly 1. This happens before the department
                        // itself is stored, so user events precede the department event.
                        if (message.ContainsParam("core_reassign"))
                        {
                            var actionDep = message.GetParam("obj_action");
                            var changedLvlsDep = message.GetParam("levels_changed") == "1";
                            if (actionDep == "update" && changedLvlsDep)
                            {
                                changeInheritedUsersByDepatment(newDepartment);
                            }
                        }
                        IntellectDepartments[newDepartment.Id] = newDepartment;
                        onNeedDynamicEvent(prevDepValue, newDepartment);
                    }

                    break;
                case "SETUP_DELDEPARTMENT":
                    Department departmentToRemove;
                    if (IntellectDepartments.TryRemove(message.GetParam("department"), out departmentToRemove))
                    {
                        onNeedDynamicEvent(departmentToRemove, null);
                    }
                    break;
                // Both CII actions share one routine; the flag chooses removal.
                case "SETUP_CII":
                    processCIIDynamicMessage(message, false);
                    break;
                case "SETUP_DELCII":
                    processCIIDynamicMessage(message, true);
                    break;
                // Unhandled actions report false so the caller can treat them elsewhere.
                default:
                    return false;
            }

            return true;
        }

        #endregion // Perform SPR dynamics

        //===============================================================================================
        //===============================================================================================
        #region LevelsProcessing
        
        //===============================================================================================
        internal IEnumerable<Level> GetLevels(User user, bool activeOnly = true)
        {
            // Lazily resolves the user's level references against IntellectLevels. The lookup runs
            // during enumeration, so a consumer that iterates later sees the dictionary as it is
            // then. A null user gives an empty sequence.
            if (user == null)
                yield break;

            // ALWAYS (-1) and NEVER (-2) are marker ids that are filtered out before lookup. With
            // activeOnly set, references that are not IsActive are skipped too.
            var u_levels = activeOnly ?
                user.Levels.Where(l => l.Id != ALWAYS && l.Id != NEVER && l.IsActive) :
                user.Levels.Where(l => l.Id != ALWAYS && l.Id != NEVER);

            foreach (var level in u_levels)
            {
                Level foundLevel;

                // A reference whose level isn't stored is silently dropped, so the result can be
                // shorter than user.Levels.
                if (IntellectLevels.TryGetValue(level.Id, out foundLevel))
                    yield return foundLevel;
            }
        }

        //===============================================================================================
        internal IEnumerable<Level.AccessPoint> GetAccessPoints(User user, bool activeOnly = true)
        {
            if (user == null)
                yield break;

            var u_levels = activeOnly ?
                user.Levels.Where(l => l.Id != ALWAYS && l.Id != NEVER && l.IsActive) :
                user.Levels.Where(l => l.Id != ALWAYS && l.Id != NEVER);

            foreach (var level in u_levels)
            {
                Level foundLevel;

                if (IntellectLevels.TryGetValue(level.Id, out foundLevel))
                {
                    // Access points are yielded level by level without de-duplication, so a point
                    // shared by two of the user's levels appears twice.
                    foreach (var ap in foundLevel.AccessPoints)
                    {
                        yield return ap;
                    }
                }
            }
        }

        #endregion // LevelsProcessing

        //===============================================================================================
        //===============================================================================================
        #region Parsing

        //===============================================================================================
        #region Statics

        internal static void Init(Dictionary<int, string> extUserParamsForFullCfg = null,
            Dictionary<int, string> extDepParams = null, List<string> extUserParamsForDynamic = null)
        {
            // Creates the single instance with empty stores; every other static Init* method and
            // Get depend on this having run first.
            _instance = new SprParser();
            _instance.IntellectDepartments = new ConcurrentDictionary<string, Department>();
            _instance.IntellectTimeZones = new ConcurrentDictionary<int, Timezone>();
            _instance.IntellectLevels = new ConcurrentDictionary<int, Level>();
            _instance.IntellectUsers = new ConcurrentDictionary<string, User>();
            _instance.CustomIdentifiers = new ConcurrentDictionary<string, CustomIdentifier>();
            _instance.IntellectHolidays = new List<DateTime>();
            _instance._extUserParamsForFullCfg = extUserParamsForFullCfg ?? new Dictionary<int, string>();
            _instance._extDepParams = extDepParams ?? new Dictionary<int, string>();
            // When no dynamic list is given, the names of the full-config map are used, in that
            // dictionary's enumeration order.
            _instance._extUserParamsForDynamic = extUserParamsForDynamic
                                                 ?? _instance._extUserParamsForFullCfg.Values.ToList();
            _instance._extTimeZoneParams = new Dictionary<int, string>();
            _instance._extLevelParams = new Dictionary<int, string>();

            _instance._readerTypes = null;
        }

        internal static void InitUsersBulkMode(BulkModes mode)
        {
            _instance._usersBulkMode = mode;
        }

        internal static void InitReaderTypes(params string[] types)
        {
            // Called with no arguments, this stores an empty list, which is not the same as the
            // null Init leaves.
            _instance._readerTypes = types.ToList();
        }

        internal static void InitTimeZoneExParams(Dictionary<int, string> extTimeZoneParams)
        {
            _instance._extTimeZoneParams = extTimeZoneParams ?? new Dictionary<int, string>();
        }

        internal static void InitAccessLevelExParams(Dictionary<int, string> extLevelParams)
        {
            _instance._extLevelParams = extLevelParams ?? new Dictionary<int, string>();
        }

        internal delegate User.Card CardTransformFunc(User.Card source);

        internal static void InitCardTransform(CardTransformFunc transformFunc)
        {
            // Null is rejected with ArgumentNullException, so once set the transform can be
            // replaced but not cleared.
            _instance._cardTransformFunc = transformFunc ?? throw new ArgumentNullException("Delegate " + nameof(transformFunc) + " cann`t be null");
        }

        internal delegate void UserPostParseFunc(User source);

        internal static void InitUserPostParseFunc(UserPostParseFunc postParseFunc)
        {
            _instance._userPostParseFunc = postParseFunc ?? throw new ArgumentNullException("Delegate " + nameof(postParseFunc) + " cann`t be null");
        }

        internal static SprParser Get()
        {
            return _instance;
        }
        #endregion // Statics

        //===============================================================================================
        #region Residuals

        internal void ParseSPRConfig(Msg fullMessage, string timeZonesParamName = "time_zones",
                                     string levelsParamName = "access_levels",
                                     string usersParamName = "accounts",
                                     string departmentsParamName = "departments",
                                     string holidaysParamName = "holidays")
        {
            // Layout infos update first. Then every store except CustomIdentifiers is cleared, and
            // the sections parse in a fixed order: time zones, levels, departments, persons,
            // holidays. No dynamic events are raised for any of this.
            if (fullMessage.ContainsParam(usersParamName))
                UserDataInfo = FixedParamsDataInfo.GetInfoFromMessage(fullMessage, usersParamName);
            if (fullMessage.ContainsParam(departmentsParamName))
                DepartmentDataInfo = FixedParamsDataInfo.GetInfoFromMessage(fullMessage, departmentsParamName);
            if (fullMessage.ContainsParam(timeZonesParamName))
                TimeZoneDataInfo = ExtendedParamsDataInfo.GetInfoFromMessage(fullMessage, timeZonesParamName);
            if (fullMessage.ContainsParam(levelsParamName))
                AccessLevelDataInfo = ExtendedParamsDataInfo.GetInfoFromMessage(fullMessage, levelsParamName);

            // Clearing before parsing makes this a full replacement: entries missing from the new
            // message don't survive.
            IntellectDepartments.Clear();
            IntellectTimeZones.Clear();
            IntellectLevels.Clear();
            IntellectUsers.Clear();
            IntellectHolidays.Clear();

            parseTimeZones(fullMessage.GetParam(timeZonesParamName));
            parseLevels(fullMessage.GetParam(levelsParamName));
            parseDepartments(fullMessage.GetParam(departmentsParamName));
            parsePersons(fullMessage.GetParam(usersParamName));
            parseHolidays(fullMessage.GetParam(holidaysParamName));

            // The parsed sections are removed from the caller's message, which is changed in
            // place, so parsing the same message again finds nothing.
            fullMessage.RemoveParam(timeZonesParamName);
            fullMessage.RemoveParam(levelsParamName);
            fullMessage.RemoveParam(departmentsParamName);
            fullMessage.RemoveParam(usersParamName);
            fullMessage.RemoveParam(holidaysParamName);

            // Forces a full collection once the section strings are no longer held by the message.
            GC.Collect();
        }

        /// <summary>
        /// Clears all custom identifiers and parses each named parameter in turn. Entries from
        /// several parameters accumulate, and on a repeated key the first one added stays.
        /// </summary>
        internal void ParseCustomIdentifiers(Msg fullMessage, params string[] ciiDataParamNames)
        {
            CustomIdentifiers.Clear();
            ciiDataParamNames.ToList().ForEach(pn => parseCustomIdentifiers(fullMessage.GetParam(pn)));
        }

        //===============================================================================================
        private void parseTimeZones(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                // foreach over a PLINQ query runs its body on the enumerating thread, but without
                // AsOrdered the records may arrive out of source order. TryAdd keeps the first one
                // seen per number, so which duplicate wins isn't fixed.
                foreach (var tzone in str.Split(SeparatorConfig.SEPARATOR1).AsParallel())
                {
                    Timezone result;
                    if (Timezone.TryParse(tzone, out result))
                        IntellectTimeZones.TryAdd(result.Number, result);
                }
            }
        }

        //===============================================================================================
        private void parseLevels(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                foreach (var lvl in str.Split(SeparatorConfig.SEPARATOR1).AsParallel())
                {
                    Level result;
                    // Levels parse with the reader types from InitReaderTypes, or null if that was
                    // never called.
                    if (Level.TryParse(lvl, _readerTypes, out result))
                        IntellectLevels.TryAdd(result.Number, result);
                }
            }
        }

        //===============================================================================================
        private void parseDepartments(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                foreach (var ds in str.Split(SeparatorConfig.SEPARATOR1).AsParallel())
                {
                    Department result;
                    if (Department.TryParse(ds, out result))
                        IntellectDepartments.TryAdd(result.Id, result);
                }
            }
        }

        //===============================================================================================
        private void parsePersons(string str)
        {
            // Scans with IndexOf instead of Split, taking each record from the current position up
            // to the next separator. Text after the last separator forms a final record, and a
            // trailing separator ends the loop because i then equals the length.
            if (string.IsNullOrEmpty(str))
                return;

            for (var i = 0; i < str.Length;)
            {
                var delIndex = str.IndexOf(SeparatorConfig.SEPARATOR1, i);
                if (delIndex == -1)
                {
                    if (i < str.Length)
                        delIndex = str.Length;
                    else
                        return;
                }

                var ps = str.Substring(i, delIndex - i);
                // Skipping one character assumes a one-character separator. Trace, writing the
                // separator as S, for aSb: record a ends at index 1 and i becomes 2; no separator
                // follows, so delIndex becomes 3, record b is read, i becomes 4 and the loop
                // stops.
                i = delIndex + 1;

                User result;
                // Unlike SETUP_PERSON, no extra parameter names are passed here. Users that fail
                // to parse are skipped, and the first user with a given id is kept.
                if (User.TryParse(ps, _cardTransformFunc, out result))
                {
                    _userPostParseFunc?.Invoke(result);
                    IntellectUsers.TryAdd(result.Id, result);
                } 
            }
        }

        //===============================================================================================
        private List<DateTime> parseHolidays(Msg sprMessage)
        {
            // Reads day0, day1 and so on, stopping at the first missing index, so a gap ends the
            // list. A present value that matches no format is skipped without stopping the loop.
            List<DateTime> holidays = new List<DateTime>();

            for (int i = 0; sprMessage.ContainsParam($"day{i}"); i++)
            {
                DateTime parsedDT;
                if (DateTime.TryParseExact(sprMessage.GetParam($"day{i}"), _dtFormats, null, System.Globalization.DateTimeStyles.None, out parsedDT))
                    holidays.Add(parsedDT);
            }

            return holidays;
        }

        /// <summary>
        /// Appends to the current IntellectHolidays list, which ParseSPRConfig has just cleared;
        /// unparsable entries are skipped.
        /// </summary>
        private void parseHolidays(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                foreach (var holiday in str.Split(SeparatorConfig.SEPARATOR1).AsParallel())
                {
                    DateTime parsedDT;
                    if (DateTime.TryParseExact(holiday, _dtFormats, null, System.Globalization.DateTimeStyles.None, out parsedDT))
                        IntellectHolidays.Add(parsedDT);
                }
            }
        }

        /// <summary>
        /// Expects exactly two parts around CII_PARAM_NAMES_DELIM: a header naming the type and its
        /// parameter names, and the instance list. Any other count drops the whole string.
        /// </summary>
        private void parseCustomIdentifiers(string str)
        {
            if (string.IsNullOrEmpty(str))
                return;

            var pfxAndInsts = str.Split(SeparatorConfig.CII_PARAM_NAMES_DELIM);
            if (pfxAndInsts.Length != 2)
                return;

            string typeBefore;
            IReadOnlyList<string> paramNames;
            if (!CustomIdentifier.TryParseTypeAndParamNames(pfxAndInsts[0], out typeBefore, out paramNames))
                return;

            foreach (var idfrPacket in pfxAndInsts[1].Split(SeparatorConfig.CII_INSTANCE_DELIM).AsParallel())
            {
                // Every instance is read with the same header; null results are skipped and TryAdd
                // keeps the first instance per key.
                var idfrInstance = CustomIdentifier.Parse(typeBefore, paramNames, idfrPacket);
                if (idfrInstance == null) continue;

                CustomIdentifiers.TryAdd(idfrInstance.TypeIDKey, idfrInstance);
            }
        }

        #endregion // Residuals

        //===============================================================================================
        #region Calculations

        private void changeInheritedUsersByDepatment(Department actual)
        {
            // Pairs each user of the given department that has at least one inherited level with
            // the new object returned by ChangeInheritedLevels.
            var affectedUsers = new List<Tuple<User, User>>();

            foreach (var user in IntellectUsers.Values.Where(
                u => u.DepId == actual.Id && u.Levels.Any(l => l.Inherited)))
            {
                affectedUsers.Add(Tuple.Create(user, user.ChangeInheritedLevels(actual)));
            }

            // With no affected users there are no events at all, not even an empty bulk event.
            if (affectedUsers.Count <= 0)
                return;

            // All replacements land in IntellectUsers before any event, so the first user event's
            // handlers already see every other user updated.
            affectedUsers.ForEach(t => IntellectUsers[t.Item1.Id] = t.Item2);

            switch (_usersBulkMode)
            {
                case BulkModes.Single:
                    affectedUsers.ForEach(t => onNeedDynamicEvent(t.Item1, t.Item2));
                    break;
                case BulkModes.Pack:
                    OnUsersLevelsChanged?.Invoke(this, new BulkDynamicArgs<User>(affectedUsers));
                    break;
                // Ignore falls here: users are replaced silently.
                default:
                    break;
            }
        }

        #endregion // Calculations

        #endregion // Parsing

        #endregion
    }
}
