using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using DRAREREX.Misc;

using SharpHandlers;

namespace JaldeRen
{
    /// <summary>
    /// Singleton cache of the platform directory. Init must run before Get or any other Init* call,
    /// since every static Init* method dereferences _instance and would throw a
    /// NullReferenceException otherwise.
    /// </summary>
    internal partial class SprParser
    {
        private static SprParser _instance = null;

        /// <summary>
        /// Reserved level ids for the fixed "never" and "always" entries. GetLevels and
        /// GetAccessPoints skip them because they are not keys in IntellectLevels.
        /// </summary>
        internal const int NEVER = -2;
        internal const int ALWAYS = -1;

        internal FixedParamsDataInfo UserDataInfo { get; private set; }
        internal FixedParamsDataInfo DepartmentDataInfo { get; private set; }

        internal ExtendedParamsDataInfo TimeZoneDataInfo { get; private set; }
        internal ExtendedParamsDataInfo AccessLevelDataInfo { get; private set; }

        /// <summary>
        /// Each extra-parameter map is replaced with an empty collection when null is passed, so
        /// readers can enumerate it without a null check.
        /// </summary>
        private IReadOnlyDictionary<int, string> _extUserParamsForFullCfg = null;
        private IReadOnlyList<string> _extUserParamsForDynamic = null;
        private IReadOnlyDictionary<int, string> _extDepParams = null;
        private IReadOnlyDictionary<int, string> _extTimeZoneParams = null;
        private IReadOnlyDictionary<int, string> _extLevelParams = null;
        private CardTransformFunc _cardTransformFunc = null;
        private UserPostParseFunc _userPostParseFunc = null;
        private IReadOnlyList<string> _readerTypes = null;
        private BulkModes _usersBulkMode;

        // Ключ разных типов идентификаторов состоит из [типа объекта][|][id объекта]
        internal static readonly string CII_TYPE_ID_FMT = "{0}|{1}"; // {0} - тип объекта, {1} - id

        /// <summary>
        /// Controls how users whose inherited levels changed are reported after a department
        /// update. Single raises one OnUserDynamic per user, Pack raises one OnUsersLevelsChanged
        /// with all pairs, and Ignore raises nothing.
        /// </summary>
        internal enum BulkModes { Single, Pack, Ignore }

        internal IEnumerable<KeyValuePair<int, string>> ExtUserParamsForFullCfg => _extUserParamsForFullCfg;
        internal IEnumerable<string> ExtUserParamsForDynamic => _extUserParamsForDynamic;
        internal IEnumerable<KeyValuePair<int, string>> ExtDepParams => _extDepParams;
        internal IEnumerable<KeyValuePair<int, string>> ExtTimeZoneParams => _extTimeZoneParams;
        internal IEnumerable<KeyValuePair<int, string>> ExtLevelParams => _extLevelParams;

        internal delegate User.Card CardTransformFunc(User.Card source);

        internal delegate void UserPostParseFunc(User source);

        internal event EventHandler<DynamicArgs<User>> OnUserDynamic;
        internal event EventHandler<DynamicArgs<Level>> OnLevelDynamic;
        internal event EventHandler<DynamicArgs<Timezone>> OnTimeZoneDynamic;
        internal event EventHandler<DynamicArgs<List<DateTime>>> OnHolidaysDynamic;
        internal event EventHandler<DynamicArgs<Department>> OnDepartmentDynamic;
        internal event EventHandler<DynamicArgs<CustomIdentifier>> OnIdentifierDynamic;
        internal event EventHandler<ChangeAreaIDArgs> OnUserAreaIDChanged;
        internal event EventHandler<BulkDynamicArgs<User>> OnUsersLevelsChanged;

        //конструктор
        private SprParser()
        {
            _usersBulkMode = BulkModes.Single;
        }

        /// <summary>
        /// Инициализация
        /// </summary>
        /// <param name="extUserParamsForFullCfg">пары [индекс параметра - имя параметра] дополнительных полей общего параметра пользователей</param>
        /// <param name="extUserParamsForDynamic">имена параметров для динамики справочника пользователей</param>
        /// <param name="extDepParams">пары [индекс параметра - имя параметра] дополнительных полей общего параметра отделов</param>
        internal static void Init(Dictionary<int, string> extUserParamsForFullCfg = null, Dictionary<int, string> extDepParams = null,
            List<string> extUserParamsForDynamic = null)
        {
            // Calling Init again replaces the instance and every cache. Handlers attached to the
            // previous instance's events stop receiving changes, and earlier Init* settings are
            // lost.
            _instance = new SprParser();
            _instance.IntellectDepartments = new ConcurrentDictionary<string, Department>();
            _instance.IntellectTimeZones = new ConcurrentDictionary<int, Timezone>();
            _instance.IntellectLevels = new ConcurrentDictionary<int, Level>();
            _instance.IntellectUsers = new ConcurrentDictionary<string, User>();
            _instance.CustomIdentifiers = new ConcurrentDictionary<string, CustomIdentifier>();
            _instance.IntellectHolidays = new List<DateTime>();
            _instance._extUserParamsForFullCfg = extUserParamsForFullCfg ?? new Dictionary<int, string>();
            _instance._extDepParams = extDepParams ?? new Dictionary<int, string>();
            // When no dynamic list is given, it falls back to the full-config parameter names. For
            // example, {3:"tab", 5:"post"} yields ["tab","post"], in dictionary enumeration order.
            _instance._extUserParamsForDynamic = extUserParamsForDynamic ?? _instance._extUserParamsForFullCfg.Values.ToList();
            _instance._extTimeZoneParams = new Dictionary<int, string>();
            _instance._extLevelParams = new Dictionary<int, string>();
            _instance._readerTypes = null;
        }

        /// <summary>
        /// Must be called after Init, because Init resets the mode to Single through the
        /// constructor.
        /// </summary>
        internal static void InitUsersBulkMode(BulkModes mode)
        {
            _instance._usersBulkMode = mode;
        }

        internal static void InitReaderTypes(params string[] types)
        {
            // Passing no arguments stores an empty list, which is different from the null that
            // Init sets. Level.TryParse receives whichever one is current.
            _instance._readerTypes = types.ToList();
        }

        /// <param name="extTimeZoneParams">пары [индекс параметра - имя параметра] дополнительных полей общего параметра таймзон</param>
        internal static void InitTimeZoneExParams(Dictionary<int, string> extTimeZoneParams)
        {
            _instance._extTimeZoneParams = extTimeZoneParams ?? new Dictionary<int, string>();
        }

        /// <param name="extLevelParams">пары [индекс параметра - имя параметра] дополнительных полей общего параметра уровней доступа</param>
        internal static void InitAccessLevelExParams(Dictionary<int, string> extLevelParams)
        {
            _instance._extLevelParams = extLevelParams ?? new Dictionary<int, string>();
        }

        internal static void InitCardTransform(CardTransformFunc transformFunc)
        {
            // A null delegate is refused here, but the field itself stays null until this is
            // called. User.TryParse may therefore receive null.
            _instance._cardTransformFunc = transformFunc ?? throw new ArgumentNullException("Delegate transformFunc cann`t be null");
        }

        internal static void InitUserPostParseFunc(UserPostParseFunc postParseFunc)
        {
            _instance._userPostParseFunc = postParseFunc ?? throw new ArgumentNullException("Delegate postParseFunc cann`t be null");
        }

        internal static SprParser Get()
        {
            return _instance;
        }

        /// <summary>
        /// Распарсинг конфигурации
        /// </summary>
        /// <param name="fullMessage">сообщение, в котором указанны параметры общего параметра пользователей и отделов</param>
        /// <param name="timeZonesParamName">Имя параметра с таймзонами</param>
        /// <param name="levelsParamName">Имя параметра с уровнями доступа</param>
        /// <param name="usersParamName">Имя параметра с пользователями</param>
        /// <param name="departmentsParamName">Имя параметра с отделами</param>
        /// <param name="holidaysParamName">Имя параметра с нерабочими днями</param>
        internal void ParseSPRConfig(Msg fullMessage, string timeZonesParamName = "time_zones", string levelsParamName = "access_levels",
            string usersParamName = "accounts", string departmentsParamName = "departments", string holidaysParamName = "holidays")
        {
            // Each DataInfo is only replaced when its parameter is present. A message without it
            // keeps the layout from an earlier config.
            if (fullMessage.ContainsParam(usersParamName))
                UserDataInfo = FixedParamsDataInfo.GetInfoFromMessage(fullMessage, usersParamName);

            if (fullMessage.ContainsParam(departmentsParamName))
                DepartmentDataInfo = FixedParamsDataInfo.GetInfoFromMessage(fullMessage, departmentsParamName);

            if (fullMessage.ContainsParam(timeZonesParamName))
                TimeZoneDataInfo = ExtendedParamsDataInfo.GetInfoFromMessage(fullMessage, timeZonesParamName);

            if (fullMessage.ContainsParam(levelsParamName))
                AccessLevelDataInfo = ExtendedParamsDataInfo.GetInfoFromMessage(fullMessage, levelsParamName);

            // The caches are cleared before parsing, so a full config replaces the directory
            // completely rather than merging into it. Readers on other threads can briefly see
            // empty collections.
            IntellectDepartments.Clear();
            IntellectTimeZones.Clear();
            IntellectLevels.Clear();
            IntellectUsers.Clear();
            IntellectHolidays.Clear();

            // Time zones and levels are parsed before departments and users, so lookups made
            // during user post-processing find the reference data already loaded.
            parseTimeZones(fullMessage.GetParam(timeZonesParamName));
            parseLevels(fullMessage.GetParam(levelsParamName));
            parseDepartments(fullMessage.GetParam(departmentsParamName));
            parsePersons(fullMessage.GetParam(usersParamName));
            parseHolidays(fullMessage.GetParam(holidaysParamName));

            //пришли распарсили оставили там где-нибудь в другом месте, незачем и трафиком заниматься и памятью
            fullMessage.RemoveParam(timeZonesParamName);
            fullMessage.RemoveParam(levelsParamName);
            fullMessage.RemoveParam(departmentsParamName);
            fullMessage.RemoveParam(usersParamName);
            fullMessage.RemoveParam(holidaysParamName);

            // Forces a collection to release the large config strings that were just dropped.
            GC.Collect();
        }

        internal void ParseCustomIdentifiers(Msg fullMessage, params string[] ciiDataParamNames)
        {
            // All custom identifiers are cleared first, then each listed parameter is merged in
            // turn. If the same key appears in two parameters, the first one wins because TryAdd
            // ignores duplicates.
            CustomIdentifiers.Clear();
            ciiDataParamNames.ToList().ForEach(pn => parseCustomIdentifiers(fullMessage.GetParam(pn)));
        }

        internal ConcurrentDictionary<int, Level> IntellectLevels { get; private set; }
        internal ConcurrentDictionary<string, User> IntellectUsers { get; private set; }
        internal ConcurrentDictionary<int, Timezone> IntellectTimeZones { get; private set; }
        internal ConcurrentDictionary<string, Department> IntellectDepartments { get; private set; }
        internal ConcurrentDictionary<string, CustomIdentifier> CustomIdentifiers { get; private set; }
        internal List<DateTime> IntellectHolidays { get; private set; }

        private void parseTimeZones(string str)
        {
            if (!String.IsNullOrEmpty(str))
            {
                // AsParallel does not parallelize a foreach loop; items are still consumed
                // sequentially. TryAdd keeps the first entry for a duplicate number, and
                // unparsable items are skipped silently.
                foreach (string tmp in str.Split(SeparatorConfig.SEPARATOR1).AsParallel())
                {
                    Timezone tz;
                    if (Timezone.TryParse(tmp, out tz))
                        IntellectTimeZones.TryAdd(tz.Number, tz);
                }
            }
        }

        private void parseLevels(string str)
        {
            if (!String.IsNullOrEmpty(str))
            {
                foreach (string tmp in str.Split(SeparatorConfig.SEPARATOR1).AsParallel())
                {
                    Level level;
                    if (Level.TryParse(tmp, _readerTypes, out level))
                        IntellectLevels.TryAdd(level.Number, level);
                }
            }
        }

        private void parseDepartments(string str)
        {
            if (!String.IsNullOrEmpty(str))
            {
                foreach (string tmp in str.Split(SeparatorConfig.SEPARATOR1).AsParallel())
                {
                    Department dep;
                    if (Department.TryParse(tmp, out dep))
                        IntellectDepartments.TryAdd(dep.Id, dep);
                }
            }
        }

        private void parsePersons(string str)
        {
            if (String.IsNullOrEmpty(str))
                return;

            // Users are split by scanning with IndexOf instead of Split, so no array of every user
            // string is built at once. Entries are handled one at a time from the same large
            // string.
            int indexStart = 0;
            while (indexStart < str.Length)
            {
                var indexEnd = str.IndexOf(SeparatorConfig.SEPARATOR1, indexStart);
                if (indexEnd == -1)
                {
                    // The final entry has no trailing separator, so it runs to the end of the
                    // string. For example, with "a;b" the second pass reads "b" from index 2 to 3.
                    if (indexStart < str.Length) indexEnd = str.Length;
                    else break;
                }
                var userString = str.Substring(indexStart, indexEnd - indexStart);
                // Advancing past the separator makes the loop end exactly after a trailing
                // separator. With "a;" indexStart becomes 2, which equals Length, so no empty
                // entry is parsed.
                indexStart = indexEnd + 1;
                User user;
                if (User.TryParse(userString, _cardTransformFunc, out user))
                {
                    // The post-parse hook runs before the user is stored, so the cache only ever
                    // holds the processed object.
                    _userPostParseFunc?.Invoke(user);
                    IntellectUsers.TryAdd(user.Id, user);
                }
            }
        }

        private List<DateTime> parseHolidays(Msg sprMessage)
        {
            var holidays = new List<DateTime>();

            DateTime date;
            // Holidays are read from consecutive day0, day1, … parameters and stop at the first
            // missing index. A gap such as day0 and day2 drops day2 and everything after it.
            for (int i = 0; sprMessage.ContainsParam($"day{i}"); i++)
                if (DateTime.TryParseExact(sprMessage.GetParam($"day{i}"), _dtFormats, null, System.Globalization.DateTimeStyles.None, out date))
                    holidays.Add(date);

            return holidays;
        }

        /// <summary>
        /// Appends to the current list, so it relies on ParseSPRConfig clearing IntellectHolidays
        /// beforehand.
        /// </summary>
        private void parseHolidays(string str)
        {
            if (!String.IsNullOrEmpty(str))
            {
                DateTime date;
                foreach (string tmp in str.Split(SeparatorConfig.SEPARATOR1).AsParallel())
                    if (DateTime.TryParseExact(tmp, _dtFormats, null, System.Globalization.DateTimeStyles.None, out date))
                        IntellectHolidays.Add(date);
            }
        }

        /*  NAME               |ID_T ПАРАМ   ID1_T ЗНАЧ1_1 ЗНАЧ1_2 ... &ID2_T ЗНАЧ2_1 ЗНАЧ2_2 ... &ID3_T ЗНАЧ3_1 ЗНАЧ3_2 ...
        /*  PULT               _времен_|_ — |_1_|_
        /*  NAME               |ID_TIME zone|ID_LEVEL ACS|ID1_T ЗНАЧ1_1   &ID2_T ЗНАЧ2_1   &ID3_T ЗНАЧ3_1 */
        /*  Восьмой из 5-123_! PULT       _| 3 |_ 1 |_ 1 |_'000000123|FALSE&1_False|TRUE&'12341234|FALSE&
        /*  NAME                                   |ID_TIME zone1,2,3                        |ID_LEVEL ACS1,2 */
        /*  TESTCARD                               | 2 |_ 2 |_ 3 |_ 0 |_ 1 |_'0010a1a40600'|_ 1 |_ 2 |
        */
        private void parseCustomIdentifiers(string str)
        {
            if (String.IsNullOrEmpty(str)) return;

            var sa = str.Split(SeparatorConfig.CII_PARAM_NAMES_DELIM);
            // Exactly one type/parameter-names header and one instance block are required;
            // anything else drops the whole parameter.
            if (sa.Length != 2) return;

            string typeName;
            IReadOnlyList<string> paramNames;
            if (!CustomIdentifier.TryParseTypeAndParamNames(sa[0], out typeName, out paramNames)) return;

            foreach (string instStr in sa[1].Split(SeparatorConfig.CII_INSTANCE_DELIM).AsParallel())
            {
                // Parse returns null for an instance it cannot read, and that instance is skipped.
                // Duplicate TypeIDKey values keep the first entry.
                var ci = CustomIdentifier.Parse(typeName, paramNames, instStr);
                if (ci != null) CustomIdentifiers.TryAdd(ci.TypeIDKey, ci);
            }
        }

        /// <summary>
        /// Formats are tried in order. A date-time string only matches the third format, so time
        /// parts are kept only in that form.
        /// </summary>
        private readonly string[] _dtFormats = new string[]
        {
            "dd-MM-yyyy",
            "dd-MM-yy",
            "dd-MM-yyyy HH:mm:ss",
            "dd.MM.yyyy",
            "dd.MM.yy"
        };

        /// <summary>
        /// Парсинг динамики
        /// </summary>
        internal bool OnDynamic(Msg message, IMessageSender coreSender)
        {
            switch (message.Action)
            {
                case "SETUP_LEVEL":
                    Level nl;
                    if (Level.TryParse(message, _readerTypes, out nl))
                    {
                        Level ol;
                        // The old value is read before it is overwritten so the event carries both
                        // versions. It is null when the entry is new.
                        IntellectLevels.TryGetValue(nl.Number, out ol);
                        IntellectLevels[nl.Number] = nl;
                        onNeedDynamicEvent(ol, nl, false);
                    }
                    break;

                case "SETUP_DELLEVEL":
                    Level del;
                    if (IntellectLevels.TryRemove(message.GetParamAsInt32("level"), out del))
                        onNeedDynamicEvent(del, null, false);
                    break;

                case "SETUP_PERSON":
                    User newUser;
                    // The message is passed by ref, so the parse may replace the caller's message
                    // object.
                    if (User.TryParse(ref message, _cardTransformFunc, _extUserParamsForDynamic, out newUser))
                    {
                        User oldUser;
                        IntellectUsers.TryGetValue(newUser.Id, out oldUser);

                        _userPostParseFunc?.Invoke(newUser);
                        IntellectUsers[newUser.Id] = newUser;
                        onNeedDynamicEvent<User>(oldUser, newUser, false);
                    }
                    break;

                case "SETUP_DELPERSON":
                    // With core_reassign present, the user is only removed when it equals 0.
                    // Without it, the core is asked through IS_USER_REMOVED, and removal waits for
                    // USER_REMOVED.
                    if (message.ContainsParam("core_reassign"))
                    {
                        User tmpU;
                        if (message.GetParamAsInt32("core_reassign") == 0 && IntellectUsers.TryRemove(message.GetParam("person_id"), out tmpU))
                            onNeedDynamicEvent<User>(tmpU, null, false);
                    }
                    else
                    {
                        var command = new Msg(message.SourceType, message.SourceId, "IS_USER_REMOVED", $"{"person_id"}<{message.GetParam("person_id")}>");
                        coreSender.SendMsg(ref command);
                    }
                    break;

                case "USER_REMOVED":
                    User tmp;
                    if (IntellectUsers.TryRemove(message.GetParam("person_id"), out tmp))
                        onNeedDynamicEvent<User>(tmp, null, false);
                    break;

                case "SETUP_TIMEZONE":
                    Timezone tzNew;
                    if (Timezone.TryParse(message, out tzNew))
                    {
                        Timezone tzOld;
                        IntellectTimeZones.TryGetValue(tzNew.Number, out tzOld);
                        IntellectTimeZones[tzNew.Number] = tzNew;
                        onNeedDynamicEvent(tzOld, tzNew, false);
                    }
                    break;

                case "SETUP_DELTIMEZONE":
                    Timezone tz;
                    if (IntellectTimeZones.TryRemove(message.GetParamAsInt32("time_zone"), out tz))
                        onNeedDynamicEvent(tz, null, false);
                    break;

                case "SETUP_HOLIDAY":
                    // The whole list is replaced rather than mutated, so a handler holding
                    // oldHolidays still sees the previous dates.
                    var oldHolidays = IntellectHolidays;
                    IntellectHolidays = parseHolidays(message);
                    onNeedDynamicEvent(oldHolidays, IntellectHolidays, false);
                    break;

                case "PERSON_CHANGE_AREA":
                    User user;
                    if (IntellectUsers.TryGetValue(message.GetParam("person_id"), out user))
                    {
                        // The user object is changed in place and no new cache entry is made. The
                        // args carry the previous area id separately.
                        string changeAreaId = user.AreaID;
                        user.AreaID = message.GetParam("area_id");
                        OnUserAreaIDChanged?.Invoke(this, new ChangeAreaIDArgs(user, changeAreaId));
                    }
                    break;

                case "SETUP_DEPARTMENT":
                    Department depNew, depOld;
                    if (Department.TryParse(message, out depNew))
                    {
                        IntellectDepartments.TryGetValue(depNew.Id, out depOld);

                        // Inherited user levels are rewritten only for a core-reassigned update
                        // that reports changed levels. This happens before the department is
                        // replaced, so user events fire before the department event.
                        if (message.ContainsParam("core_reassign"))
                        {
                            string oa = message.GetParam("obj_action");
                            bool lc = message.GetParam("levels_changed") == "1";
                            if (oa == "update" && lc) changeInheritedUsersByDepatment(depNew);
                        }

                        IntellectDepartments[depNew.Id] = depNew;
                        onNeedDynamicEvent(depOld, depNew, false);
                    }
                    break;

                case "SETUP_DELDEPARTMENT":
                    Department dep;
                    if (IntellectDepartments.TryRemove(message.GetParam("department"), out dep))
                        onNeedDynamicEvent(dep, null, false);
                    break;

                case "SETUP_CII":
                    processCIIDynamicMessage(message, false);
                    break;

                case "SETUP_DELCII":
                    processCIIDynamicMessage(message, true);
                    break;

                default: return false;
            }
            return true;
        }

        /// <summary>
        /// Only one event fires per call, chosen by the runtime type. A type whose handler is not
        /// attached falls through to later branches, none of which match, so nothing fires.
        /// isRemoving is not used.
        /// </summary>
        private void onNeedDynamicEvent<T>(T objOld, T objNew, bool isRemoving = false)
        {
            if (objOld != null || objNew != null)
            {
                if ((objOld is User || objNew is User) && OnUserDynamic != null)
                {
                    (objOld as User)?.SetOld();
                    OnUserDynamic(this, new DynamicArgs<User>(objOld as User, objNew as User));
                }
                else if ((objOld is Timezone || objNew is Timezone) && OnTimeZoneDynamic != null)
                    OnTimeZoneDynamic(this, new DynamicArgs<Timezone>(objOld as Timezone, objNew as Timezone));
                else if ((objOld is Level || objNew is Level) && OnLevelDynamic != null)
                    OnLevelDynamic(this, new DynamicArgs<Level>(objOld as Level, objNew as Level));
                else if ((objOld is List<DateTime> || objNew is List<DateTime>) && OnHolidaysDynamic != null)
                    OnHolidaysDynamic(this, new DynamicArgs<List<DateTime>>(objOld as List<DateTime>, objNew as List<DateTime>));
                else if ((objOld is Department || objNew is Department) && OnDepartmentDynamic != null)
                    OnDepartmentDynamic(this, new DynamicArgs<Department>(objOld as Department, objNew as Department));
                else if ((objOld is CustomIdentifier || objNew is CustomIdentifier) && OnIdentifierDynamic != null)
                    OnIdentifierDynamic(this, new DynamicArgs<CustomIdentifier>(objOld as CustomIdentifier, objNew as CustomIdentifier));
            }
        }

        private void processCIIDynamicMessage(Msg message, bool remove)
        {
            string typeName = message.GetParam("objtype"), id = message.GetParam("objid");
            if (String.IsNullOrWhiteSpace(typeName) || String.IsNullOrWhiteSpace(id)) return;

            if (remove)
            {
                CustomIdentifier oci;
                if (CustomIdentifiers.TryRemove(String.Format(CII_TYPE_ID_FMT, typeName, id), out oci))
                    onNeedDynamicEvent(oci, null);
            }
            else
            {
                string tn;
                IReadOnlyList<string> pns;
                // The prefix must name the same type as objtype, otherwise the message is ignored,
                // so an update cannot land under a different type's key.
                if (!CustomIdentifier.TryParseTypeAndParamNames(message.GetParam("prefix"), out tn, out pns) || tn != typeName) return;
                var nci = CustomIdentifier.Parse(message, pns);
                if (nci == null) return;

                CustomIdentifier oci;
                CustomIdentifiers.TryGetValue(nci.TypeIDKey, out oci);
                CustomIdentifiers[nci.TypeIDKey] = nci;
                onNeedDynamicEvent(oci, nci);
            }
        }

        //Если нам нужна более подробная информация о пользователе (сам уровень, к которому он привязан напрямую или через отдел, указан ли для него в
        //уровне отдельный режим контроля или это наследования от таймзоны или отдела, дополнительные данные), то вызывать лучше эту функцию в обработчике
        //динамики справочника пользователей (метод, подцепленный к OnUserDynamic)
        /// <summary>
        /// получение списка уровней пользователя
        /// </summary>
        /// <param name="activeOnly">True - вернуть коллекцию уровней, к которым привязан пользователь и они активны, False - вернуть коллекцию уровней, к которым привязан пользователь </param>
        /// <param name="user">Пользователь, для которого ищутся уровни</param>
        /// <returns>коллекцию уровней доступа.</returns>
        /// ВНИМАНИЕ!!! Функция возвращает коллекцию уровней, привязанных к пользователю. Пользователю может быть привязан деактивированный уровень,
        /// что мы не получим доступа согласно этому уровню, но получим согласно таймзонам этих уровней, поэтому во избежание неразберихи решение о доступе
        /// пользователя лучше вычислять не прикладывая правила, а через утнкцию acs_get_mode_module и в параметр ACS_MODE передавать идентификатор текущего
        /// пользовательского режима ACS - соответствующий идентификатор можно забрать через функцию GetUserMode
        /// Кроме того, дл? составления списка уровней доступа мы не учитываем пересечения по полям установки времени, которые могут быть установлены как у пользователя,
        /// так и у уровня доступа: типа, если начало доступа по уровню еще не пришло, но для пользователя указан более поздний момент начала доступа
        internal IEnumerable<Level> GetLevels(User user, bool activeOnly = true)
        {
            if (user != null)
                foreach (var info in activeOnly ? user.Levels.Where(l => l.Id != ALWAYS && l.Id != NEVER && l.IsActive) : user.Levels.Where(l => l.Id != ALWAYS && l.Id != NEVER))
                {
                    Level tmp;
                    IntellectLevels.TryGetValue(info.Id, out tmp);
                    if (tmp != null)
                        yield return tmp; //параметры выдачи менять не надо, ссылка на объект из памяти отдастся сразу, а не через копию, так что не будем ничего чайнтить
                }
        }

        /// <summary>
        /// получение точек проверок
        /// </summary>
        /// <param name="activeOnly">True - вернуть точки проверок по всем уровням, к которым привязан пользователь и они активны, False - вернуть точки проверок по всем уровням, к которым привязан пользователь, и активным и нет</param>
        /// <returns>пары [зона проверки- точка прохода из этой зоны], точка проверки может появляться несколько раз, если она указана в нескольких зонах и/или уровнях</returns>
        /// ВНИМАНИЕ!!! Функция возвращает коллекцию точек проверок, привязанных к пользователю. Пользователю может быть привязан деактивированный уровень,
        /// что мы не получим доступа согласно этому уровню, но получим согласно таймзонам этих уровней, поэтому во избежание неразберихи решение о доступе
        /// пользователя лучше вычислять не прикладывая правила, а через утнкцию acs_get_mode_module и в параметр ACS_MODE передавать идентификатор текущего
        /// пользовательского режима ACS - соответствующий идентификатор можно забрать через функцию GetUserMode
        /// Кроме того, при составления списка уровней доступа мы не учитываем пересечения по полям установки времени, которые могут быть установлены как у пользователя,
        /// так и у уровня доступа: типа, если начало доступа по уровню еще не пришло, но для пользователя указан более поздний момент начала доступа
        internal IEnumerable<Level.AccessPoint> GetAccessPoints(User user, bool activeOnly = true)
        {
            // Yielded lazily. An access point is repeated once for each level that lists it.
            if (user != null)
                foreach (var info in activeOnly ? user.Levels.Where(l => l.Id != ALWAYS && l.Id != NEVER && l.IsActive) : user.Levels.Where(l => l.Id != ALWAYS && l.Id != NEVER))
                {
                    Level level;
                    if (IntellectLevels.TryGetValue(info.Id, out level))
                        foreach (var ap in level.AccessPoints) yield return ap;
                }
        }

        // Метод применяется когда в отделе изменили список уровней доступа. Тогда для тех сотрудников, которые имеют наследуемые уровни этого отдела - надо
        // перебить уровни с копии отдела, созданной до этого изменения на актуальную копию
        private void changeInheritedUsersByDepatment(Department actual)
        {
            var changed = new List<Tuple<User, User>>();
            // Only users of this department who have at least one inherited level are selected.
            // Each one gets a new object from ChangeInheritedLevels, and the old one is kept for
            // the event.
            foreach (var userOld in IntellectUsers.Values.Where(u => u.DepId == actual.Id && u.Levels.Any(l => l.Inherited == true)))
                changed.Add(Tuple.Create(userOld, userOld.ChangeInheritedLevels(actual)));

            if (changed.Count <= 0) return;

            // All replacements are stored before any event fires, so handlers see the updated
            // cache. This happens even in Ignore mode.
            changed.ForEach(t => IntellectUsers[t.Item1.Id] = t.Item2);
            switch (_usersBulkMode)
            {
                case BulkModes.Single: 
                    changed.ForEach(t => onNeedDynamicEvent(t.Item1, t.Item2));
                    break;
                case BulkModes.Pack: 
                    OnUsersLevelsChanged?.Invoke(this, new BulkDynamicArgs<User>(changed));
                    break;
                default: break;
            }
        }
    }

    internal class BulkDynamicArgs<T> : EventArgs
    {
        internal readonly IReadOnlyList<Tuple<T, T>> OldToNewList;

        internal BulkDynamicArgs(IReadOnlyList<Tuple<T, T>> oldToNewList)
        {
            OldToNewList = oldToNewList;
        }
    }
}
