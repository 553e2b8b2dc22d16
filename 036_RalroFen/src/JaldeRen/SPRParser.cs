/*
 * Holds the configuration tables for users, departments, access levels, time zones, holidays and
 * custom identifiers in one shared SprParser instance and keeps them current. Init must run first
 * to create the instance, the other static Init* calls then adjust it, and Get hands it out.
 * ParseSPRConfig and ParseCustomIdentifiers rebuild the dictionaries from one full configuration
 * message, after which OnDynamic applies incremental messages one action at a time, replacing or
 * removing entries and routing old/new pairs through onNeedDynamicEvent to typed events. GetLevels
 * and GetAccessPoints resolve a user's level references against the current levels dictionary.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Extensions;
using SharpHandlers;

namespace JaldeRen {
    /// <summary>
    /// Синглтон (и ещё кое что другое - потом переименуем) для парсинга спр-а (иаже не спр-а чесно говоря)
    /// </summary>
    internal class SprParser {
        /// <summary>
        /// Формат ключа свойства класса <see cref="CustomIdentifier"/>: {0} - CardIDC1.cardIdC2 или CardIDC2.cardIdC1, {1} - идентификатор типа CardIDC1 или CardIDC2
        /// </summary>
        internal static readonly string CII_TYPE_ID_FMT = "{0}|{1}";
        /// <summary>
        /// Chooses how changeInheritedUsersByDepatment reports users whose inherited levels were
        /// rewritten: Single raises OnUserDynamic once per user, Pack raises one
        /// OnUsersLevelsChanged with all old/new pairs, and Ignore only updates IntellectUsers and
        /// raises nothing.
        /// </summary>
        internal enum BulkModes { Single, Pack, Ignore }
        /// <summary>
        /// Marker level ids; GetLevels and GetAccessPoints skip both, so they are never looked up
        /// in IntellectLevels.
        /// </summary>
        internal const int NEVER  = -2;
        internal const int ALWAYS = -1;

        /// <summary>
        /// Handed to User.TryParse for both the full configuration and SETUP_PERSON; it stays null
        /// unless InitCardTransform is called after Init.
        /// </summary>
        internal delegate User.Card CardTransformFunc(User.Card source);
        /// <summary>
        /// Runs on every successfully parsed user before it is stored, in both parsePersons and
        /// SETUP_PERSON.
        /// </summary>
        internal delegate void UserPostParseFunc(User source);
        /// <summary>
        /// Replaced by each Init call and null until then, so Get returns null and the static Init*
        /// helpers throw NullReferenceException if they are called first.
        /// </summary>
        private static SprParser _instance = null;

        /// <summary>
        /// Init replaces each null map argument with an empty one, so after Init these maps are
        /// never null; the properties below expose them only as sequences.
        /// </summary>
        private IReadOnlyDictionary<int, string> _extUserParamsForFullCfg = null;
        private IReadOnlyList<string> _extUserParamsForDynamic = null;
        private IReadOnlyDictionary<int, string> _extDepParams = null;
        private IReadOnlyDictionary<int, string> _extTimeZoneParams = null;
        private IReadOnlyDictionary<int, string> _extLevelParams = null;
        private CardTransformFunc _cardTransformFunc = null;
        private UserPostParseFunc _userPostParseFunc = null;
        /// <summary>
        /// Reader type names passed to Level.TryParse; Init resets them to null and only
        /// InitReaderTypes sets them.
        /// </summary>
        private IReadOnlyList<string> _readerTypes = null;
        /// <summary>
        /// Stays Single unless InitUsersBulkMode is called after Init.
        /// </summary>
        private BulkModes _usersBulkMode = BulkModes.Single;

        /// <summary>
        /// Set only when ParseSPRConfig finds the matching parameter; otherwise the value from an
        /// earlier parse, or null, is kept.
        /// </summary>
        internal FixedParamsDataInfo UserDataInfo { get; private set; }
        internal FixedParamsDataInfo DepartmentDataInfo { get; private set; }
        internal ExtendedParamsDataInfo TimeZoneDataInfo { get; private set; }
        internal ExtendedParamsDataInfo AccessLevelDataInfo { get; private set; }

        internal IEnumerable<KeyValuePair<int, string>> ExtUserParamsForFullCfg { get { return _extUserParamsForFullCfg; } }
        internal IEnumerable<string> ExtUserParamsForDynamic                    { get { return _extUserParamsForDynamic; } }
        internal IEnumerable<KeyValuePair<int, string>> ExtDepParams            { get { return _extDepParams; } }
        internal IEnumerable<KeyValuePair<int, string>> ExtTimeZoneParams       { get { return _extTimeZoneParams; } }
        internal IEnumerable<KeyValuePair<int, string>> ExtLevelParams          { get { return _extLevelParams; } }

        /// <summary>
        /// Keys are level Number, user Id, time zone Number, department Id and
        /// CustomIdentifier.TypeIDKey respectively. Dynamic updates replace whole objects rather
        /// than editing them, except PERSON_CHANGE_AREA, which sets AreaID on the stored user.
        /// </summary>
        internal ConcurrentDictionary<int, Level>            IntellectLevels      { get; private set; }
        internal ConcurrentDictionary<string, User>          IntellectUsers       { get; private set; }
        internal ConcurrentDictionary<int, Timezone>         IntellectTimeZones   { get; private set; }
        internal ConcurrentDictionary<string, Department>    IntellectDepartments { get; private set; }
        internal ConcurrentDictionary<string, CustomIdentifier> CustomIdentifiers { get; private set; }
        /// <summary>
        /// SETUP_HOLIDAY assigns a new list instead of editing this one, so a reference taken
        /// earlier keeps the previous holidays.
        /// </summary>
        internal List<DateTime> IntellectHolidays { get; private set; }

        /// <summary>
        /// Raised from onNeedDynamicEvent with the previous object (null when added) and the new
        /// one (null when removed).
        /// </summary>
        internal event EventHandler<DynamicArgs<User>>                OnUserDynamic;
        internal event EventHandler<DynamicArgs<Level>>               OnLevelDynamic;
        internal event EventHandler<DynamicArgs<Timezone>>            OnTimeZoneDynamic;
        internal event EventHandler<DynamicArgs<List<DateTime>>>     OnHolidaysDynamic;
        internal event EventHandler<DynamicArgs<Department>>         OnDepartmentDynamic;
        internal event EventHandler<DynamicArgs<CustomIdentifier>>    OnIdentifierDynamic;
        /// <summary>
        /// Raised only by PERSON_CHANGE_AREA, with the stored user and its previous AreaID.
        /// </summary>
        internal event EventHandler<ChangeAreaIDArgs>                 OnUserAreaIDChanged;
        /// <summary>
        /// Raised only in Pack bulk mode, once per department update, with every (old, new) user
        /// pair from that update.
        /// </summary>
        internal event EventHandler<BulkDynamicArgs<User> >           OnUsersLevelsChanged;

        /// <summary>
        /// Picks the event from the runtime type of whichever argument is non-null, so a removal
        /// passing null as objNew still reaches the right event; nothing is raised when both are
        /// null or no handler is attached. For users, the old object is marked with SetOld just
        /// before the event, and only when OnUserDynamic has a handler.
        /// </summary>
        private void onNeedDynamicEvent<T>(T objOld, T objNew, bool isRemoving = false) {
            if (objOld != null || objNew != null) {
                if (objOld is User || objNew is User) {
                    if (OnUserDynamic != null) {
                        if (objOld != null) {
                            (objOld as User).SetOld();
                        }
                        OnUserDynamic(this, new DynamicArgs<User>(objOld as User, objNew as User));
                    }
                } else if (objOld is Timezone || objNew is Timezone) {
                    if (OnTimeZoneDynamic != null) {
                        OnTimeZoneDynamic(this, new DynamicArgs<Timezone>(objOld as Timezone, objNew as Timezone));
                    }
                } else if (objOld is Level || objNew is Level) {
                    if (OnLevelDynamic != null) {
                        OnLevelDynamic(this, new DynamicArgs<Level>(objOld as Level, objNew as Level));
                    }
                } else if (objOld is List<DateTime> || objNew is List<DateTime>) {
                    if (OnHolidaysDynamic != null) {
                        OnHolidaysDynamic(this, new DynamicArgs<List<DateTime>>(objOld as List<DateTime>, objNew as List<DateTime>));
                    }
                } else if (objOld is Department || objNew is Department) {
                    if (OnDepartmentDynamic != null) {
                        OnDepartmentDynamic(this, new DynamicArgs<Department>(objOld as Department, objNew as Department));
                    }
                } else if (objOld is CustomIdentifier || objNew is CustomIdentifier) {
                    if (OnIdentifierDynamic != null) {
                        OnIdentifierDynamic(this, new DynamicArgs<CustomIdentifier>(objOld as CustomIdentifier, objNew as CustomIdentifier));
                    }
                }
            }
        }

        /// <summary>
        /// Both objtype and objid are required; if either is blank the message is dropped, for add
        /// and remove alike.
        /// </summary>
        private void processCIIDynamicMessage(DRAREREX.Misc.Msg message, bool remove) {
            string objType = message.GetParam("objtype");
            string objId   = message.GetParam("objid");
            if (string.IsNullOrWhiteSpace(objType) || string.IsNullOrWhiteSpace(objId)) {
                return;
            }
            if (remove) {
                CustomIdentifier ci;
                // The removal key is CII_TYPE_ID_FMT filled with objtype then objid, so objtype T
                // and objid 7 give "T|7"; an unknown key raises no event.
                if (CustomIdentifiers.TryRemove(string.Format(SprParser.CII_TYPE_ID_FMT, objType, objId), out ci)) {
                    onNeedDynamicEvent<CustomIdentifier>(ci, null);
                }
            } else {
                string typePart;
                IReadOnlyList<string> paramNames;
                // The prefix must parse into a type and parameter names, and that type must equal
                // objtype, so a message whose prefix names another type is ignored.
                if (!CustomIdentifier.TryParseTypeAndParamNames(message.GetParam("prefix"), out typePart, out paramNames) ||
                    typePart != objType) {
                    return;
                }
                CustomIdentifier newValue = CustomIdentifier.Parse(message, paramNames);
                if (newValue != null) {
                    CustomIdentifier existing;
                    // existing stays null for a new key, so the event reports an addition;
                    // otherwise it carries the replaced identifier.
                    CustomIdentifiers.TryGetValue(newValue.TypeIDKey, out existing);
                    CustomIdentifiers[newValue.TypeIDKey] = newValue;
                    onNeedDynamicEvent<CustomIdentifier>(existing, newValue);
                }
            }
        }

        /// <summary>
        /// Returns true for every recognised action, even when its payload fails to parse or names
        /// an unknown object, and false only for other actions.
        /// </summary>
        internal bool OnDynamic(DRAREREX.Misc.Msg message, IMessageSender coreSender) {
            switch (message.Action) {
                case "SETUP_LEVEL": {
                        Level level;
                        if (Level.TryParse(message, _readerTypes, out level)) {
                            Level existing;
                            // The old level is read before it is overwritten so the event gets
                            // both objects; a level not seen before yields existing null.
                            IntellectLevels.TryGetValue(level.Number, out existing);
                            IntellectLevels[level.Number] = level;
                            onNeedDynamicEvent(existing, level);
                        }
                        break;
                    }
                case "SETUP_DELLEVEL": {
                        Level level;
                        if (IntellectLevels.TryRemove(message.GetParamAsInt32("level"), out level)) {
                            // The cast fixes T for the generic call; the non-null old object then
                            // selects OnLevelDynamic.
                            onNeedDynamicEvent(level, (Level)null);
                        }
                        break;
                    }
                case "SETUP_PERSON": {
                        User user;
                        // Dynamic updates parse users with _extUserParamsForDynamic, while the
                        // full configuration in parsePersons uses the overload without it.
                        if (User.TryParse(ref message, _cardTransformFunc, _extUserParamsForDynamic, out user)) {
                            User existing;
                            IntellectUsers.TryGetValue(user.Id, out existing);
                            // The post-parse hook runs before the user is stored and the event
                            // raised, so handlers see the adjusted user.
                            if (_userPostParseFunc != null) {
                                _userPostParseFunc(user);
                            }
                            IntellectUsers[user.Id] = user;
                            onNeedDynamicEvent(existing, user);
                        }
                        break;
                    }
                case "SETUP_DELPERSON": {
                        // With core_reassign present, the user is removed at once, but only when
                        // that value is 0. Without it, nothing is removed here; an IS_USER_REMOVED
                        // query for person_id is sent back to the message source, and removal is
                        // left to a USER_REMOVED message.
                        if (message.ContainsParam("core_reassign")) {
                            User user;
                            if (message.GetParamAsInt32("core_reassign") == 0 && IntellectUsers.TryRemove(message.GetParam("person_id"), out user)) {
                                onNeedDynamicEvent(user, (User)null);
                            }
                        } else {
                            // The query carries the parameter as person_id<id>, with the id read
                            // as an integer.
                            DRAREREX.Misc.Msg checkerMsg = new DRAREREX.Misc.Msg(message.SourceType, message.SourceId, "IS_USER_REMOVED", string.Format("{0}<{1}>", "person_id", message.GetParamAsInt32("person_id")));
                            coreSender.SendMsg(ref checkerMsg);
                        }
                        break;
                    }
                case "USER_REMOVED": {
                        User user;
                        if (IntellectUsers.TryRemove(message.GetParam("person_id"), out user)) {
                            onNeedDynamicEvent(user, (User)null);
                        }
                        break;
                    }
                case "SETUP_TIMEZONE": {
                        Timezone timeZone;
                        if (Timezone.TryParse(message, out timeZone)) {
                            Timezone existing;
                            IntellectTimeZones.TryGetValue(timeZone.Number, out existing);
                            IntellectTimeZones[timeZone.Number] = timeZone;
                            onNeedDynamicEvent(existing, timeZone);
                        }
                        break;
                    }
                case "SETUP_DELTIMEZONE": {
                        Timezone timeZone;
                        if (IntellectTimeZones.TryRemove(message.GetParamAsInt32("time_zone"), out timeZone)) {
                            onNeedDynamicEvent(timeZone, (Timezone)null);
                        }
                        break;
                    }
                case "SETUP_HOLIDAY": {
                        List<DateTime> oldVal = IntellectHolidays;
                        // The whole holiday list is rebuilt from day0, day1, ... and swapped in,
                        // and the old list goes out as objOld.
                        IntellectHolidays = parseHolidays(message);
                        onNeedDynamicEvent(oldVal, IntellectHolidays);
                        break;
                    }
                case "PERSON_CHANGE_AREA": {
                        User user;
                        // An unknown person_id is ignored. A known user is changed in place rather
                        // than replaced, and only OnUserAreaIDChanged fires, not OnUserDynamic.
                        if (IntellectUsers.TryGetValue(message.GetParam("person_id"), out user)) {
                            string oldAreaID = user.AreaID;
                            user.AreaID = message.GetParam("area_id");
                            if (OnUserAreaIDChanged != null) {
                                OnUserAreaIDChanged(this, new ChangeAreaIDArgs(user, oldAreaID));
                            }
                        }
                        break;
                    }
                case "SETUP_DEPARTMENT": {
                        Department newValue, oldValue;
                        if (Department.TryParse(message, out newValue)) {
                            IntellectDepartments.TryGetValue(newValue.Id, out oldValue);
                            // Inherited user levels are rewritten only when core_reassign is
                            // present, obj_action is update and levels_changed is 1. This happens
                            // before the department is stored, so any per-user events come before
                            // the department event.
                            if (message.ContainsParam("core_reassign")) {
                                string action       = message.GetParam("obj_action");
                                bool levelsChanged  = message.GetParam("levels_changed") == "1";
                                if (action == "update" && levelsChanged) {
                                    changeInheritedUsersByDepatment(newValue);
                                }
                            }
                            IntellectDepartments[newValue.Id] = newValue;
                            onNeedDynamicEvent(oldValue, newValue);
                        }
                        break;
                    }
                case "SETUP_DELDEPARTMENT": {
                        Department removedOne;
                        if (IntellectDepartments.TryRemove(message.GetParam("department"), out removedOne)) {
                            onNeedDynamicEvent(removedOne, (Department)null);
                        }
                        break;
                    }
                case "SETUP_CII": {
                        processCIIDynamicMessage(message, false);
                        break;
                    }
                case "SETUP_DELCII": {
                        processCIIDynamicMessage(message, true);
                        break;
                    }
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Обновляет наследуемые уровни пользователей отдела после изменения уровней отдела
        /// </summary>
        /// <param name="actual">Изменённый отдел</param>
        private void changeInheritedUsersByDepatment(Department actual) {
            // Pairs each matching user with the new object from ChangeInheritedLevels; only users
            // of this department holding at least one inherited level are touched. The list is
            // filled completely before IntellectUsers is written, so Pack mode can report every
            // pair in one event.
            var userInheritedList = new List<Tuple<User, User>>();
            IntellectUsers.Values
                          .Where(u => u.DepId == actual.Id && u.Levels.Any(l => l.Inherited))
                          .ForEach(u => userInheritedList.Add(Tuple.Create(u, u.ChangeInheritedLevels(actual))));
            if (userInheritedList.Count > 0) {
                // The new user objects replace the old ones under the same Id in every mode,
                // including Ignore.
                userInheritedList.ForEach(t => IntellectUsers[t.Item1.Id] = t.Item2);
                switch (_usersBulkMode) {
                    case BulkModes.Single:
                        // Single mode routes each pair through onNeedDynamicEvent, which also
                        // marks each old user with SetOld when OnUserDynamic has handlers.
                        userInheritedList.ForEach(t => onNeedDynamicEvent(t.Item1, t.Item2));
                        break;
                    case BulkModes.Pack:
                        if (OnUsersLevelsChanged != null) {
                            OnUsersLevelsChanged(this, new BulkDynamicArgs<User>(userInheritedList));
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Lazily yields the levels a user refers to: ALWAYS and NEVER markers are skipped,
        /// activeOnly also drops inactive references, and ids missing from IntellectLevels are
        /// skipped silently. A null user yields an empty sequence, and because evaluation is
        /// deferred, the lookups see the dictionary as it is when the sequence is enumerated.
        /// </summary>
        internal IEnumerable<Level> GetLevels(User user, bool activeOnly = true) {
            if (user != null) {
                foreach (var l in activeOnly ? user.Levels.Where(l => l.Id != ALWAYS && l.Id != NEVER && l.IsActive) : user.Levels.Where(l => l.Id != ALWAYS && l.Id != NEVER)) {
                    Level level;
                    if (IntellectLevels.TryGetValue(l.Id, out level)) {
                        yield return level;
                    }
                }
           }
       }

        /// <summary>
        /// Flattens the access points of the same levels GetLevels would resolve; a point reachable
        /// through two levels is yielded twice.
        /// </summary>
        internal IEnumerable<Level.AccessPoint> GetAccessPoints(User user, bool activeOnly = true) {
            if (user != null) {
                foreach (var l in activeOnly ? user.Levels.Where(l => l.Id != ALWAYS && l.Id != NEVER && l.IsActive) : user.Levels.Where(l => l.Id != ALWAYS && l.Id != NEVER)) {
                    Level level;
                    if (IntellectLevels.TryGetValue(l.Id, out level)) {
                        foreach (var ap in level.AccessPoints) {
                            yield return ap;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holiday formats tried by TryParseExact: day-month-year separated by hyphens or dots with
        /// two- or four-digit years, plus a hyphenated form with a time; the null provider means
        /// the current culture.
        /// </summary>
        readonly string[] _dtFormats = new[] { "dd-MM-yyyy", "dd-MM-yy", "dd-MM-yyyy HH:mm:ss", "dd.MM.yyyy", "dd.MM.yy" };

        private SprParser() {
        }

        /// <summary>
        /// Creates a fresh instance and discards any previous one with all its data, event handlers
        /// and Init* settings, so the other Init* calls must follow it. Without a dynamic list, the
        /// dynamic user parameters default to a new list of the full-config map's values, taken at
        /// this point.
        /// </summary>
        internal static void Init(Dictionary<int, string> extUserParamsForFullCfg = null,  Dictionary<int, string> extDepParams = null,  List<string> extUserParamsForDynamic = null) {
            _instance = new SprParser();
            _instance.IntellectDepartments   = new ConcurrentDictionary<string, Department>();
            _instance.IntellectTimeZones     = new ConcurrentDictionary<int, Timezone>();
            _instance.IntellectLevels        = new ConcurrentDictionary<int, Level>();
            _instance.IntellectUsers         = new ConcurrentDictionary<string, User>();
            _instance.CustomIdentifiers      = new ConcurrentDictionary<string, CustomIdentifier>();
            _instance.IntellectHolidays      = new List<DateTime>();
            _instance._extUserParamsForFullCfg = extUserParamsForFullCfg ?? new Dictionary<int, string>();
            _instance._extDepParams            = extDepParams ?? new Dictionary<int, string>();
            _instance._extUserParamsForDynamic = extUserParamsForDynamic ?? _instance._extUserParamsForFullCfg.Values.ToList();
            _instance._extTimeZoneParams       = new Dictionary<int, string>();
            _instance._extLevelParams          = new Dictionary<int, string>();
            _instance._readerTypes 			    = null;
        }

        internal static void InitUsersBulkMode(BulkModes mode) {
            _instance._usersBulkMode = mode;
        }

        internal static void InitReaderTypes(params string[] types) {
            _instance._readerTypes = types.ToList();
        }

        internal static void InitTimeZoneExParams(Dictionary<int, string> extTimeZoneParams) {
            _instance._extTimeZoneParams = extTimeZoneParams ?? new Dictionary<int, string>();
        }

        internal static void InitAccessLevelExParams(Dictionary<int, string> extLevelParams) {
            _instance._extLevelParams = extLevelParams ?? new Dictionary<int, string>();
        }

        /// <summary>
        /// Null is rejected with ArgumentNullException, so this call cannot clear a transform set
        /// earlier; only a new Init does that.
        /// </summary>
        internal static void InitCardTransform(CardTransformFunc transformFunc) {
            _instance._cardTransformFunc = transformFunc ?? throw new ArgumentNullException("Delegate transformFunc cann`t be null");
        }

        internal static void InitUserPostParseFunc(UserPostParseFunc postParseFunc) {
            _instance._userPostParseFunc = postParseFunc ?? throw new ArgumentNullException("Delegate postParseFunc cann`t be null");
        }

        internal static SprParser Get() {
            return _instance;
        }

        /// <summary>
        /// Rebuilds users, departments, levels, time zones and holidays from one full message;
        /// CustomIdentifiers is left alone and is loaded by ParseCustomIdentifiers.
        /// </summary>
        internal void ParseSPRConfig(DRAREREX.Misc.Msg fullMessage,
                                     string timeZonesParamName   = "time_zones",
                                     string levelsParamName      = "access_levels",
                                     string usersParamName       = "accounts",
                                     string departmentsParamName = "departments",
                                     string holidaysParamName    = "holidays") {
            if (fullMessage.ContainsParam(usersParamName)) {
                UserDataInfo = FixedParamsDataInfo.GetInfoFromMessage(fullMessage, usersParamName);
            }
            if (fullMessage.ContainsParam(departmentsParamName)) {
                DepartmentDataInfo = FixedParamsDataInfo.GetInfoFromMessage(fullMessage, departmentsParamName);
            }
            if (fullMessage.ContainsParam(timeZonesParamName)) {
                TimeZoneDataInfo = ExtendedParamsDataInfo.GetInfoFromMessage(fullMessage, timeZonesParamName);
            }
            if (fullMessage.ContainsParam(levelsParamName)) {
                AccessLevelDataInfo = ExtendedParamsDataInfo.GetInfoFromMessage(fullMessage, levelsParamName);
            }
            // Tables are cleared first, so entries from an earlier configuration never survive a
            // reparse.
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
            
            // After parsing, the section parameters are dropped from the caller's message and a
            // collection of all generations is forced.
            fullMessage.RemoveParam(timeZonesParamName);
            fullMessage.RemoveParam(levelsParamName);
            fullMessage.RemoveParam(departmentsParamName);
            fullMessage.RemoveParam(usersParamName);
            fullMessage.RemoveParam(holidaysParamName);
            GC.Collect();
        }

        internal void ParseCustomIdentifiers(DRAREREX.Misc.Msg fullMessage, params string[] ciiDataParamNames) {
            // Clears first, then adds identifiers from each named parameter in turn; a key already
            // added by an earlier parameter is kept, because parseCustomIdentifiers uses TryAdd.
            CustomIdentifiers.Clear();
            ciiDataParamNames.ToList().ForEach((string pn) => {
                parseCustomIdentifiers(fullMessage.GetParam(pn));
            });
        }

        private void parseTimeZones(string str) {
            if (!string.IsNullOrEmpty(str)) {
                // A foreach over the ParallelQuery runs the loop body on the calling thread, but
                // without AsOrdered the parts may arrive out of string order; with TryAdd, which
                // of two time zones sharing a Number is kept is therefore not tied to their
                // position.
                foreach (string part in str.Split(SeparatorConfig.SEPARATOR1).AsParallel()) {
                    Timezone timeZone;
                    if (Timezone.TryParse(part, out timeZone)) {
                        IntellectTimeZones.TryAdd(timeZone.Number, timeZone);
                    }
                }
            }
        }

        private void parseLevels(string str) {
            if (!string.IsNullOrEmpty(str)) {
                // Same pattern as parseTimeZones, keyed by level Number; parsing uses the reader
                // types set by InitReaderTypes, so that call must come before this one to have an
                // effect.
                foreach (string part in str.Split(SeparatorConfig.SEPARATOR1).AsParallel()) {
                    Level level;
                    if (Level.TryParse(part, _readerTypes, out level)) {
                        IntellectLevels.TryAdd(level.Number, level);
                    }
                }
            }
        }

        private void parseDepartments(string str) {
            if (!string.IsNullOrEmpty(str)) {
                // Same pattern, keyed by department Id.
                foreach (string part in str.Split(SeparatorConfig.SEPARATOR1).AsParallel()) {
                    Department department;
                    if (Department.TryParse(part, out department)) {
                        IntellectDepartments.TryAdd(department.Id, department);
                    }
                }
            }
        }

        /// <summary>
        /// Scans with IndexOf instead of Split, cutting one user record per separator. With
        /// separator S, "aSbS" yields "a" and "b" and no empty trailing record, while "aSSb" passes
        /// an empty record to User.TryParse. The first user stored per Id is kept.
        /// </summary>
        private void parsePersons(string str) {
            if (string.IsNullOrEmpty(str)) {
                return;
            }
            int start = 0;
            while (start < str.Length) {
                int end = str.IndexOf(SeparatorConfig.SEPARATOR1, start);
                if (end == -1) {
                    if (start < str.Length) {
                        end = str.Length;
                    } else {
                        break;
                    }
                }
                string part = str.Substring(start, end - start);
                // Moves start past the separator; when the last record ends the string, start
                // reaches Length and the loop stops.
                start = end + 1;
                User user;
                if (User.TryParse(part, _cardTransformFunc, out user)) {
                    if (_userPostParseFunc != null) {
                        _userPostParseFunc(user);
                    }
                    IntellectUsers.TryAdd(user.Id, user);
                }
            }
        }

        /// <summary>
        /// Reads day0, day1, ... and stops at the first missing index, so with day0, day1 and day3
        /// present, day3 is never read; an entry that fails every format is skipped without
        /// stopping the loop.
        /// </summary>
        private List<DateTime> parseHolidays(DRAREREX.Misc.Msg sprMessage) {
            var result = new List<DateTime>();
            for (int i = 0; sprMessage.ContainsParam(string.Format("day{0}", i)); ++i) {
                DateTime val;
                if (DateTime.TryParseExact(sprMessage.GetParam(string.Format("day{0}", i)), _dtFormats, null, System.Globalization.DateTimeStyles.None, out val)) {
                    result.Add(val);
                }
            }
            return result;
        }

        /// <summary>
        /// Appends to IntellectHolidays, which ParseSPRConfig has already cleared; as with the
        /// other parallel splits, the list order may differ from the string order, and duplicate
        /// days are all kept.
        /// </summary>
        private void parseHolidays(string str) {
            if (!string.IsNullOrEmpty(str)) {
                DateTime val;
                foreach (string part in str.Split(SeparatorConfig.SEPARATOR1).AsParallel()) {
                    if (DateTime.TryParseExact(part, _dtFormats, null, System.Globalization.DateTimeStyles.None, out val)) {
                        IntellectHolidays.Add(val);
                    }
                }
            }
        }

        /// <summary>
        /// Expects exactly one CII_PARAM_NAMES_DELIM, splitting a header of type and parameter
        /// names from the instances; any other piece count, or a header that does not parse, drops
        /// the whole parameter.
        /// </summary>
        private void parseCustomIdentifiers(string str) {
            if (string.IsNullOrEmpty(str)) {
                return;
            }
            string[] typePart_instancesPart = str.Split(SeparatorConfig.CII_PARAM_NAMES_DELIM);
            if (typePart_instancesPart.Length != 2) {
                return;
            }
            string customType;
            IReadOnlyList<string> paramNames;
            if (!CustomIdentifier.TryParseTypeAndParamNames(typePart_instancesPart[0], out customType, out paramNames)) {
                return;
            }
            // Each instance is parsed with the shared type and parameter names; null results are
            // skipped, and the first identifier per TypeIDKey is kept.
            foreach (string instance in typePart_instancesPart[1].Split(SeparatorConfig.CII_INSTANCE_DELIM).AsParallel()) {
                CustomIdentifier newVal = CustomIdentifier.Parse(customType, paramNames, instance);
                if (newVal != null) {
                    CustomIdentifiers.TryAdd(newVal.TypeIDKey, newVal);
                }
            }
        }
    }
}
