/*
 * Keeps an in-memory copy of the access-control configuration (time zones, access levels,
 * departments, users, holidays and custom identifiers) and keeps it current from incoming
 * messages. One process-wide instance is created by Init, can be tuned by the other static Init
 * methods, and is obtained through Get. Every other static setter works on that instance, so Init
 * must run first. ParseSPRConfig and ParseCustomIdentifiers clear the concurrent stores and refill
 * them from one full configuration message; OnDynamic then applies single add, update and delete
 * messages to the same stores. Each change goes through onNeedDynamicEvent, which picks the event
 * matching the object's runtime type and passes the old and new values, while GetLevels and
 * GetAccessPoints read levels back for a user.
 */
using DRAREREX.Misc;
using SharpHandlers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace JaldeRen
{
    /// <summary>
    /// Представляет SPR -> Internal parser
    /// </summary>
    internal class SprParser
    {
        /// <summary>
        /// Режимы передачи массовых изменений пользователей
        /// </summary>
        internal enum BulkModes { Single, Pack, Ignore };

        #region Static
        /// <summary>
        /// GetLevels and GetAccessPoints skip level ids NEVER and ALWAYS before any lookup in
        /// IntellectLevels, so neither method ever yields a Level for these two values.
        /// </summary>
        internal const int NEVER = -2;
        internal const int ALWAYS = -1;

        /// <summary>
        /// Hook passed to User.TryParse in both full-config and dynamic parsing; it is set through
        /// InitCardTransform, which rejects null.
        /// </summary>
        internal delegate User.Card CardTransformFunc(User.Card source);
        /// <summary>
        /// Runs on each parsed user before it is stored, both in parsePersons and in the
        /// SETUP_PERSON branch of OnDynamic; it may stay null, and then that step is skipped.
        /// </summary>
        internal delegate void UserPostParseFunc(User source);

        /// <summary>
        /// Replaced on every Init call and null until the first one; before that, Get returns null
        /// and the other static Init methods throw NullReferenceException.
        /// </summary>
        private static SprParser _instance;
        /// <summary>
        /// Key format for CustomIdentifiers, with the type and the id joined by a bar: type "A" and
        /// id "7" give "A|7". processCIIDynamicMessage builds removal keys with it.
        /// </summary>
        internal static readonly string CII_TYPE_ID_FMT = "{0}|{1}";

        /// <summary>
        /// Extra user and department parameter names; Init replaces null arguments with empty
        /// dictionaries, so these fields are not null after Init.
        /// </summary>
        private IReadOnlyDictionary<int, string> _extUserParamsForFullCfg, _extDepParams;
        /// <summary>
        /// _extUserParamsForDynamic is handed to User.TryParse for SETUP_PERSON. _readerTypes is
        /// handed to Level.TryParse and stays null until InitReaderTypes is called.
        /// </summary>
        private IReadOnlyList<string> _extUserParamsForDynamic, _readerTypes;
        /// <summary>
        /// Time zone and level extra parameters both start as empty dictionaries in Init; only
        /// InitTimeZoneExParams and InitAccessLevelExParams fill them.
        /// </summary>
        private IReadOnlyDictionary<int, string> _extTimeZoneParams;
        private IReadOnlyDictionary<int, string> _extLevelParams;
        private CardTransformFunc _cardTransformFunc;
        private UserPostParseFunc _userPostParseFunc;
        /// <summary>
        /// Chooses how changeInheritedUsersByDepatment reports replaced users. Single raises one
        /// user event per user, Pack raises one OnUsersLevelsChanged with all pairs, and Ignore
        /// updates the store without any event.
        /// </summary>
        private BulkModes _usersBulkMode;
        #endregion

        #region Properties

        /// <summary>
        /// Layout descriptions of the users and departments parameters. ParseSPRConfig sets them
        /// only when the message contains those parameters; otherwise the values from an earlier
        /// parse, or null, remain.
        /// </summary>
        internal FixedParamsDataInfo UserDataInfo { get; private set; }
        internal FixedParamsDataInfo DepartmentDataInfo { get; private set; }
        /// <summary>
        /// Same rule as for users and departments, but built with ExtendedParamsDataInfo.
        /// </summary>
        internal ExtendedParamsDataInfo TimeZoneDataInfo { get; private set; }
        internal ExtendedParamsDataInfo AccessLevelDataInfo { get; private set; }
        /// <summary>
        /// Read-only views of the parameter-name settings; they expose the same dictionaries and
        /// lists the Init methods stored.
        /// </summary>
        internal IEnumerable<KeyValuePair<int, string>> ExtUserParamsForFullCfg => _extUserParamsForFullCfg;
        internal IEnumerable<string> ExtUserParamsForDynamic => _extUserParamsForDynamic;
        internal IEnumerable<KeyValuePair<int, string>> ExtDepParams => _extDepParams;
        internal IEnumerable<KeyValuePair<int, string>> ExtTimeZoneParams => _extTimeZoneParams;
        internal IEnumerable<KeyValuePair<int, string>> ExtLevelParams => _extLevelParams;

        /// <summary>
        /// Holiday date layouts for DateTime.TryParseExact; a value is accepted when it matches any
        /// one of them. There are dashed and dotted forms, two- and four-digit years, and one
        /// dashed form that includes a time.
        /// </summary>
        private readonly string[] _dtFormats =
            new string[] { "dd-MM-yyyy", "dd-MM-yy", "dd-MM-yyyy HH:mm:ss", "dd.MM.yyyy", "dd.MM.yy" };

        /// <summary>
        /// Конструктор закрыт
        /// </summary>
        private SprParser()
        {
            // Single is the bulk mode until InitUsersBulkMode changes it.
            _usersBulkMode = BulkModes.Single;            
        }

        /// <summary>
        /// Обязательный метод для работы парсера. Перед тем как его вызвать нужно определить экземпляры всех делегатов
        /// </summary>
        /// <param name="extUserParamsForFullCfg">Список доп. свойств пользователя для полного конфига СПРа</param>
        /// <param name="extDepParams">Список доп. свойств отделов</param>
        /// <param name="extUserParamsForDynamic">Список ключей доп. свойств пользователя, участвующих в передаче динамики (<see cref="SprParser.OnDynamic(Msg, IMessageSender)"/>)</param>
        internal static void Init(Dictionary<int, string> extUserParamsForFullCfg = null, Dictionary<int, string> extDepParams = null,
            List<string> extUserParamsForDynamic = null)
        {
            // A new instance drops every earlier setting. Bulk mode returns to Single, the
            // delegates and reader types become null, and handlers subscribed to the previous
            // instance stop receiving events.
            _instance = new SprParser();
            // All stores start empty and are filled by ParseSPRConfig, ParseCustomIdentifiers and
            // OnDynamic.
            _instance.IntellectDepartments = new ConcurrentDictionary<string, Department>();
            _instance.IntellectTimeZones = new ConcurrentDictionary<int, Timezone>();
            _instance.IntellectLevels = new ConcurrentDictionary<int, Level>();
            _instance.IntellectUsers = new ConcurrentDictionary<string, User>();
            _instance.CustomIdentifiers = new ConcurrentDictionary<string, CustomIdentifier>();
            _instance.IntellectHolidays = new List<DateTime>();

            _instance._extUserParamsForFullCfg = extUserParamsForFullCfg ?? new Dictionary<int, string>();
            _instance._extDepParams = extDepParams ?? new Dictionary<int, string>();
            // Without an explicit list, dynamic parsing uses the values of the full-config
            // dictionary. They are copied into a new list here, so later changes to that
            // dictionary are not seen.
            _instance._extUserParamsForDynamic = extUserParamsForDynamic ?? _instance._extUserParamsForFullCfg.Values.ToList();
            _instance._extTimeZoneParams = new Dictionary<int, string>();
            _instance._extLevelParams = new Dictionary<int, string>();
            // Null reader types are passed unchanged to Level.TryParse until InitReaderTypes sets
            // a list.
            _instance._readerTypes = null;
        }

        /// <summary>
        /// Определяем режим работы с динамикой пользователей
        /// </summary>
        /// <param name="mode">BulkModes режим</param>
        internal static void InitUsersBulkMode(BulkModes mode)
        {
            // Affects only later department updates handled by the current instance, so it must
            // run after Init.
            _instance._usersBulkMode = mode;
        }

        /// <summary>
        /// Определяем типы считывателей от которых ожидается динамика
        /// </summary>
        /// <param name="types"></param>
        internal static void InitReaderTypes(params string[] types)
        {
            // Copies the arguments into a new list. A call with no arguments stores an empty list,
            // which is not the same as the null left by Init, and a null array makes ToList throw.
            _instance._readerTypes = types.ToList();
        }

        /// <summary>
        /// Определяем список дополнительных параметров для часовых интервалов, которые необходимо получать
        /// </summary>
        /// <param name="extTimeZoneParams"></param>
        internal static void InitTimeZoneExParams(Dictionary<int, string> extTimeZoneParams)
        {
            // Null resets the setting to an empty dictionary instead of leaving the field null.
            _instance._extTimeZoneParams = extTimeZoneParams ?? new Dictionary<int, string>();
        }

        /// <summary>
        /// Определяем список дополнительных параметров для уровней доступа, которые необходимо получать
        /// </summary>
        /// <param name="extLevelParams"></param>
        internal static void InitAccessLevelExParams(Dictionary<int, string> extLevelParams)
        {
            _instance._extLevelParams = extLevelParams ?? new Dictionary<int, string>();
        }

        /// <summary>
        /// Определяем метод трансформации кареток
        /// </summary>
        /// <param name="transformFunc"></param>
        internal static void InitCardTransform(CardTransformFunc transformFunc)
        {
            // The next parse uses the stored delegate; a null argument throws and leaves the
            // previous delegate in place.
            _instance._cardTransformFunc = transformFunc ?? throw new ArgumentNullException("Delegate transformFunc cann`t be null");
        }

        /// <summary>
        /// Определяем метод пост-обработки разбора доп. свойств пользователя
        /// </summary>
        /// <param name="postParseFunc"></param>
        internal static void InitUserPostParseFunc(UserPostParseFunc postParseFunc)
        {
            // Same rule as InitCardTransform: null throws and the previous hook stays.
            _instance._userPostParseFunc = postParseFunc ?? throw new ArgumentNullException("Delegate postParseFunc cann`t be null");
        }

        /// <summary>
        /// Возвращает инстанс класса
        /// </summary>
        /// <returns>Возвращает <see cref="SprParser"/></returns>
        internal static SprParser Get()
        {
            // Returns null before the first Init. After a later Init it returns the new instance,
            // while callers holding an older reference keep using that instance's stores.
            return _instance;
        }

        #endregion

        #region Dynamic Event Module

        /// <summary>
        /// Событие поступления динамики по пользователю
        /// </summary>
        internal event EventHandler<DynamicArgs<User>> OnUserDynamic;

        /// <summary>
        /// Событие поступления динамики по уровням доступа
        /// </summary>
        internal event EventHandler<DynamicArgs<Level>> OnLevelDynamic;

        /// <summary>
        /// Событие поступления динамики по временным интервалам
        /// </summary>
        internal event EventHandler<DynamicArgs<Timezone>> OnTimeZoneDynamic;

        /// <summary>
        /// Событие поступления динамики по праздничным дням
        /// </summary>
        internal event EventHandler<DynamicArgs<List<DateTime>>> OnHolidaysDynamic;

        /// <summary>
        /// Событие поступления динамики по отделам
        /// </summary>
        internal event EventHandler<DynamicArgs<Department>> OnDepartmentDynamic;

        /// <summary>
        /// Событие поступления динамики по кастомным идентификаторам
        /// </summary>
        internal event EventHandler<DynamicArgs<CustomIdentifier>> OnIdentifierDynamic;

        /// <summary>
        /// Событие поступления динамики по смене отдела, в котором находится пользователь
        /// </summary>
        internal event EventHandler<ChangeAreaIDArgs> OnUserAreaIDChanged;

        /// <summary>
        /// Событие реагирует на массовые изменения уровней доступа для пользователей
        /// </summary>
        internal event EventHandler<BulkDynamicArgs<User>> OnUsersLevelsChanged;

        /// <summary>
        /// Вызывает событие динамики, соответствующее типу переданного объекта
        /// </summary>
        private void onNeedDynamicEvent<T>(T objOld, T objNew, bool isRemoving = false)
        {
            // Nothing is raised when both sides are null.
            if (objOld != null || objNew != null)
            {
                // Dispatch goes by runtime type, checked in the order User, Timezone, Level,
                // holiday list, Department, CustomIdentifier. At most one event fires because each
                // raising branch returns. A type whose event has no subscribers raises nothing,
                // since the later checks cannot match it.
                if ((objOld as User) != null || (objNew as User) != null)
                {
                    if (OnUserDynamic != null)
                    {
                        // The old user is marked with SetOld before handlers see it; this happens
                        // only on this path and not when users are reported in Pack mode.
                        if (objOld != null)
                            (objOld as User).SetOld();

                        OnUserDynamic(this, new DynamicArgs<User>(objOld as User, objNew as User));
                        return;
                    }
                }

                if ((objOld as Timezone) != null || (objNew as Timezone) != null)
                {
                    if (OnTimeZoneDynamic != null)
                    {
                        OnTimeZoneDynamic(this, new DynamicArgs<Timezone>(objOld as Timezone, objNew as Timezone));
                        return;
                    }
                }

                if ((objOld as Level) != null || (objNew as Level) != null)
                {
                    if (OnLevelDynamic != null)
                    {
                        OnLevelDynamic(this, new DynamicArgs<Level>(objOld as Level, objNew as Level));
                        return;
                    }
                }

                if ((objOld as List<DateTime>) != null || (objNew as List<DateTime>) != null)
                {
                    if (OnHolidaysDynamic != null)
                    {
                        OnHolidaysDynamic(this, new DynamicArgs<List<DateTime>>(objOld as List<DateTime>, objNew as List<DateTime>));
                        return;
                    }
                }

                if ((objOld as Department) != null || (objNew as Department) != null)
                {
                    if (OnDepartmentDynamic != null)
                    {
                        OnDepartmentDynamic(this, new DynamicArgs<Department>(objOld as Department, objNew as Department));
                        return;
                    }
                }

                if ((objOld as CustomIdentifier) != null || (objNew as CustomIdentifier) != null)
                {
                    if (OnIdentifierDynamic != null)
                    {
                        OnIdentifierDynamic(this, new DynamicArgs<CustomIdentifier>(objOld as CustomIdentifier, objNew as CustomIdentifier));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Обрабатывает динамическое сообщение SETUP_CII / SETUP_DELCII
        /// </summary>
        /// <param name="message">Сообщение типа <see cref="Msg"/></param>
        /// <param name="remove">True если сообщение типа удаления - SETUP_DELCII</param>
        private void processCIIDynamicMessage(Msg message, bool remove)
        {
            // Both objtype and objid are required; a missing or blank value means the message is
            // ignored.
            string type = message.GetParam("objtype");
            string id = message.GetParam("objid");

            if (string.IsNullOrWhiteSpace(type) || string.IsNullOrWhiteSpace(id))
                return;

            if (remove)
            {
                // Removal finds the entry by its CII_TYPE_ID_FMT key; an unknown key raises
                // nothing.
                if (CustomIdentifiers.TryRemove(string.Format(CII_TYPE_ID_FMT, type, id), out CustomIdentifier ident)) {
                    onNeedDynamicEvent(ident, null);
                }
                return;
            }

            string prefix = message.GetParam("prefix");
            string typeFromPrefix;

            // The prefix carries the type and parameter names. If it cannot be parsed, or it names
            // a type other than objtype, the message is dropped and the store is not changed.
            if (!CustomIdentifier.TryParseTypeAndParamNames(prefix, out typeFromPrefix, out IReadOnlyList<string> paramNames))
                return;

            if (typeFromPrefix != type)
                return;

            // Nothing is stored when Parse returns null.
            CustomIdentifier obj = CustomIdentifier.Parse(message, paramNames);

            if (obj != null)
            {
                // The previous entry is read before it is overwritten so the event carries both
                // versions; objOld stays null for a new key, which marks the event as an addition.
                CustomIdentifiers.TryGetValue(obj.TypeIDKey, out CustomIdentifier objOld);

                CustomIdentifiers[obj.TypeIDKey] = obj;
                onNeedDynamicEvent(objOld, obj);
            }
        }

        /// <summary>
        /// Обрабатывает входящие динамические сообщения события 
        /// </summary>
        /// <param name="message">Объект типа <see cref="Msg"/></param>
        /// <param name="coreSender">Отправитель сообщений в ядро</param>
        internal bool OnDynamic(Msg message, IMessageSender coreSender)
        {
	        // Returns true for every action it recognises, even when parsing fails and nothing
	        // changes, and false for any other action so that the caller can handle it elsewhere.
	        switch (message.Action)
            {
                // динамика уровня доступа
                case "SETUP_LEVEL":
                    // Users, time zones and departments follow the same add-or-update steps:
                    // parse, fetch the current entry, overwrite it by key, then raise an event
                    // with the old and new values. An existing number is replaced as a whole, not
                    // merged.
                    if (Level.TryParse(message, _readerTypes, out Level level))
                    {
                        IntellectLevels.TryGetValue(level.Number, out Level levelOld);

                        IntellectLevels[level.Number] = level;
                        onNeedDynamicEvent(levelOld, level);
                    }
                    return true;

                case "SETUP_DELLEVEL":                    
                    // Deletes by the integer level parameter; an unknown number is ignored and
                    // raises no event.
                    if (IntellectLevels.TryRemove(message.GetParamAsInt32("level"), out Level levelRemoved)) {
                        onNeedDynamicEvent(levelRemoved, null, true);
                    }
                    return true;

                // динамика пользователя
                case "SETUP_PERSON":
                    // The message is passed by reference, so User.TryParse can reassign the
                    // caller's message variable.
                    if (User.TryParse(ref message, _cardTransformFunc, _extUserParamsForDynamic, out User user))
                    {
                        IntellectUsers.TryGetValue(user.Id, out User userOld);

                        // The post-parse hook runs before the user is stored, so both the store
                        // and the event get the processed user.
                        if (_userPostParseFunc != null)
                            _userPostParseFunc(user);

                        IntellectUsers[user.Id] = user;
                        onNeedDynamicEvent(userOld, user);
                    }
                    return true;

                case "SETUP_DELPERSON":
                    // When core_reassign is present, the user is removed only if its value is 0,
                    // and any other value leaves the user stored. Without it, an IS_USER_REMOVED
                    // query is sent instead; the USER_REMOVED action is handled separately below.
                    if (message.ContainsParam("core_reassign"))
                    {
                        if (message.GetParamAsInt32("core_reassign") == 0 
                            && IntellectUsers.TryRemove(message.GetParam("person_id"), out User removedUser))
                        {
                            onNeedDynamicEvent(removedUser, null, true);
                        }
                    }
                    else
                    {
                        // The query goes back to the same source type and id, with person_id
                        // rewritten through its integer value.
                        Msg removeUserMsg = new Msg(message.SourceType, message.SourceId, "IS_USER_REMOVED", $"person_id<{message.GetParamAsInt32("person_id")}>");
                        coreSender.SendMsg(ref removeUserMsg);
                    }
                    return true;

                case "USER_REMOVED":
                    // Removes by the person_id string key; nothing is raised when that user is not
                    // stored.
                    if (IntellectUsers.TryRemove(message.GetParam("person_id"), out User removedUserExtra))
                    {
                        onNeedDynamicEvent(removedUserExtra, null, true);
                    }
                    return true;

                // динамика временного интервала
                case "SETUP_TIMEZONE":
                    if (Timezone.TryParse(message, out Timezone timeZone))
                    {
                        IntellectTimeZones.TryGetValue(timeZone.Number, out Timezone timeZoneOld);

                        IntellectTimeZones[timeZone.Number] = timeZone;
                        onNeedDynamicEvent(timeZoneOld, timeZone);
                    }
                    return true;

                case "SETUP_DELTIMEZONE":                    
                    if (IntellectTimeZones.TryRemove(message.GetParamAsInt32("time_zone"), out Timezone timeZoneRemoved)) {
                        onNeedDynamicEvent(timeZoneRemoved, null, true);
                    }
                    return true;

                // динамика временного интервала на праздники
                case "SETUP_HOLIDAY":
                    // The whole holiday list is replaced, not merged; the previous list object is
                    // kept only to report it as the old value.
                    List<DateTime> holidaysOld = IntellectHolidays;
                    IntellectHolidays = parseHolidays(message);
                    onNeedDynamicEvent(holidaysOld, IntellectHolidays);
                    return true;

                // динамика по смене отдела, в котором находится пользователь
                case "PERSON_CHANGE_AREA":
                    // An unknown person_id is ignored. The stored user is changed in place, so
                    // OnUserDynamic is not raised; only OnUserAreaIDChanged reports the previous
                    // area id.
                    if (IntellectUsers.TryGetValue(message.GetParam("person_id"), out User userExtra))
                    {
                        string areaIdOld = userExtra.AreaID;
                        userExtra.AreaID = message.GetParam("area_id");

                        if (OnUserAreaIDChanged != null)
                            OnUserAreaIDChanged(this, new ChangeAreaIDArgs(userExtra, areaIdOld));
                    }
                    return true;

                // динамика по отделам
                case "SETUP_DEPARTMENT":
                    if (Department.TryParse(message, out Department dep))
                    {
                        IntellectDepartments.TryGetValue(dep.Id, out Department depOld);

                        // Inherited user levels are recalculated only when core_reassign is
                        // present, obj_action is "update" and levels_changed is "1". The new
                        // department is passed in directly, so this step runs before the
                        // department is stored and the user events come before the department
                        // event.
                        if (message.ContainsParam("core_reassign"))
                        {
                            string actualDepRes = message.GetParam("obj_action");
                            bool isActualExtDepLevels = (message.GetParam("levels_changed") == "1");
                            if (actualDepRes == "update" && isActualExtDepLevels)
                            {
                                changeInheritedUsersByDepatment(dep);
                            }
                        }

                        IntellectDepartments[dep.Id] = dep;
                        onNeedDynamicEvent(depOld, dep);
                    }
                    return true;

                case "SETUP_DELDEPARTMENT":
                    // The department parameter is used as the string key; an unknown key raises no
                    // event.
                    if (IntellectDepartments.TryRemove(message.GetParam("department"), out Department depRemoved)) {
                        onNeedDynamicEvent(depRemoved, null, true);
                    }
                    return true;

                // динамика кастомных идентификаторов
                case "SETUP_CII":
                    // Both CII actions share one handler, and the flag chooses between delete and
                    // add-or-update.
                    processCIIDynamicMessage(message, false);
                    return true;

                case "SETUP_DELCII":
                    processCIIDynamicMessage(message, true);
                    return true;
            }

            return false;
        }

        #endregion

        #region Access Module

        /// <summary>
        /// Возвращает уровни доступа пользователя
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <param name="activeOnly">Только активные уровни доступа</param>
        internal IEnumerable<Level> GetLevels(User user, bool activeOnly = true)
        {
            // As this is an iterator, the null check and every lookup run only when the result is
            // enumerated, against the store contents at that moment.
            if (user == null)
                yield break;

            // The sentinel ids are filtered out; with activeOnly, inactive entries in the user's
            // list are dropped as well.
            var levelInfos = activeOnly
                ? user.Levels.Where(l => l.Id != ALWAYS && l.Id != NEVER && l.IsActive)
                : user.Levels.Where(l => l.Id != ALWAYS && l.Id != NEVER);

            foreach (var levelInfo in levelInfos)
            {
                // Level ids that are missing from IntellectLevels are skipped silently.
                if (IntellectLevels.TryGetValue(levelInfo.Id, out Level level))
                    yield return level;
            }
        }

        /// <summary>
        /// Возвращает точки доступа из уровней доступа пользователя
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <param name="activeOnly">Только активные уровни доступа</param>
        internal IEnumerable<Level.AccessPoint> GetAccessPoints(User user, bool activeOnly = true)
        {
            if (user == null)
                yield break;

            var levelInfos = activeOnly
                ? user.Levels.Where(l => l.Id != ALWAYS && l.Id != NEVER && l.IsActive)
                : user.Levels.Where(l => l.Id != ALWAYS && l.Id != NEVER);

            foreach (var levelInfo in levelInfos)
            {
                // Points are yielded level by level without removing duplicates, so a point shared
                // by two of the user's levels appears twice.
                if (IntellectLevels.TryGetValue(levelInfo.Id, out Level level))
                {
                    foreach (Level.AccessPoint point in level.AccessPoints)
                        yield return point;
                }
            }
        }

        #endregion

        #region Parse Module

        /// <summary>
        /// Хранит уровни доступа
        /// </summary>
        internal ConcurrentDictionary<int, Level> IntellectLevels { get; private set; }

        /// <summary>
        /// Хранит пользователей
        /// </summary>
        internal ConcurrentDictionary<string, User> IntellectUsers { get; private set; }

        /// <summary>
        /// Хранит временные интервалы
        /// </summary>
        internal ConcurrentDictionary<int, Timezone> IntellectTimeZones { get; private set; }

        /// <summary>
        /// Хранит подразделения
        /// </summary>
        internal ConcurrentDictionary<string, Department> IntellectDepartments { get; private set; }

        /// <summary>
        /// Хранит кастомные идентификаторы
        /// </summary>
        internal ConcurrentDictionary<string, CustomIdentifier> CustomIdentifiers { get; private set; }

        /// <summary>
        /// Хранит в себе даты праздничных дней
        /// </summary>
        internal List<DateTime> IntellectHolidays { get; private set; }

        /// <summary>
        /// Пытается распарсить полный конфиг СПРа
        /// </summary>
        /// <param name="fullMessage">Полное сообщение со всеми параметрами для полного конфига СПР</param>
        /// <param name="timeZonesParamName">Название параметра содержащего часовые интервалы</param>
        /// <param name="levelsParamName">Название параметра содержащего уровни доступа</param>
        /// <param name="usersParamName">Название параметра содержащего пользователей</param>
        /// <param name="departmentsParamName">Название параметра содержащего отделы</param>
        /// <param name="holidaysParamName">Название параметра содержащего выходные дни</param>
        internal void ParseSPRConfig(Msg fullMessage,
                                     string timeZonesParamName = "time_zones",
                                     string levelsParamName = "access_levels",
                                     string usersParamName = "accounts",
                                     string departmentsParamName = "departments",
                                     string holidaysParamName = "holidays")
        {
            // Each layout is refreshed only when its parameter is present in the message.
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

            // All stores except CustomIdentifiers are emptied before refilling; custom identifiers
            // are reset only by ParseCustomIdentifiers.
            IntellectDepartments.Clear();
            IntellectTimeZones.Clear();
            IntellectLevels.Clear();
            IntellectUsers.Clear();
            IntellectHolidays.Clear();

            // Each parse method does nothing for null or empty text, so a missing section leaves
            // its store empty.
            parseTimeZones(fullMessage.GetParam(timeZonesParamName));
            parseLevels(fullMessage.GetParam(levelsParamName));
            parseDepartments(fullMessage.GetParam(departmentsParamName));
            parsePersons(fullMessage.GetParam(usersParamName));
            parseHolidays(fullMessage.GetParam(holidaysParamName));

            // The five parameters are removed from the caller's message after parsing, so the same
            // message no longer carries those sections.
            fullMessage.RemoveParam(timeZonesParamName);
            fullMessage.RemoveParam(levelsParamName);
            fullMessage.RemoveParam(departmentsParamName);
            fullMessage.RemoveParam(usersParamName);
            fullMessage.RemoveParam(holidaysParamName);

            // Forces a garbage collection right after the large section strings are dropped from
            // the message.
            GC.Collect();
        }

        /// <summary>
        /// Пытается распарсить кастомные идентификаторы
        /// </summary>
        /// <param name="fullMessage"></param>
        /// <param name="ciiDataParamNames"></param>
        internal void ParseCustomIdentifiers(Msg fullMessage, params string[] ciiDataParamNames)
        {
            // Identifiers from all named parameters are merged into one emptied store; with no
            // names, the store is only cleared.
            CustomIdentifiers.Clear();
            ciiDataParamNames.ToList().ForEach(pn => parseCustomIdentifiers(fullMessage.GetParam(pn)));
        }

        /// <summary>
        /// Парсит часовые интервалы
        /// </summary>
        private void parseTimeZones(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                // Parts are enumerated through PLINQ, but the loop body runs on the calling thread
                // as results are merged. Source order is not guaranteed, so when two parts share a
                // Number, TryAdd keeps the one reached first and drops the other.
                var arr = str.Split(SeparatorConfig.SEPARATOR1);
                foreach (var part in arr.AsParallel())
                {
                    if (Timezone.TryParse(part, out Timezone timezone)) {
                        IntellectTimeZones.TryAdd((int)timezone.Number, timezone);
                    }
                }
            }
        }

        /// <summary>
        /// Парсит уровни дотсупа
        /// </summary>
        private void parseLevels(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                // Works the same way as parseTimeZones, with the configured reader types passed to
                // Level.TryParse.
                var arr = str.Split(SeparatorConfig.SEPARATOR1);
                foreach (var part in arr.AsParallel())
                {
                    if (Level.TryParse(part, _readerTypes, out Level level)) {
                        IntellectLevels.TryAdd((int)level.Number, level);
                    }
                }
            }
        }

        /// <summary>
        /// Парсит отделы
        /// </summary>
        private void parseDepartments(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                // Departments are keyed by Id, and a duplicate Id keeps the part reached first.
                var arr = str.Split(SeparatorConfig.SEPARATOR1);
                foreach (string part in arr.AsParallel())
                {
                    if (Department.TryParse(part, out Department dep)) {
                        IntellectDepartments.TryAdd(dep.Id, dep);
                    }
                }
            }
        }

        /// <summary>
        /// Парсит пользователей
        /// </summary>
        private void parsePersons(string str)
        {
            if (string.IsNullOrEmpty(str))
                return;

            // Scans with IndexOf instead of Split, taking one part at a time. With separator S,
            // "aSb" gives part "a" (start 0, end 1); then start is 2, no further separator is
            // found, end becomes 3 and the part is "b"; start becomes 4 and the loop ends. A
            // trailing separator yields no empty part, but two adjacent separators pass an empty
            // string to User.TryParse.
            int start = 0;
            while (start < str.Length)
            {
                int end = str.IndexOf(SeparatorConfig.SEPARATOR1, start);

                if (end == -1)
                    if (start < str.Length)
                        end = str.Length;
                    else
                        return;

                string part = str.Substring(start, end - start);                
                // Moves one character past the separator, so the separator is treated as a single
                // character.
                start = end + 1;

                if (User.TryParse(part, _cardTransformFunc, out User user))
                {
                    if (_userPostParseFunc != null)
                        _userPostParseFunc(user);

                    // The first user with a given Id is kept and later duplicates are dropped.
                    IntellectUsers.TryAdd(user.Id, user);
                }
            }
        }

        /// <summary>
        /// Парсит выходные интервалы из динамического сообщения
        /// </summary>
        /// <param name="sprMessage">Объект типа <see cref="Msg"/></param>
        private List<DateTime> parseHolidays(Msg sprMessage)
        {
            List<DateTime> holidays = new List<DateTime>();
            // Reads day0, day1 and so on until the first missing index: if day0, day1 and day3 are
            // present, only day0 and day1 are read. Values that match none of the _dtFormats
            // layouts are skipped without ending the loop, and the null format provider means the
            // current culture.
            for (int i = 0; sprMessage.ContainsParam($"day{i}"); i++)
            {
                if (DateTime.TryParseExact(sprMessage.GetParam($"day{i}"), _dtFormats,
                    null, System.Globalization.DateTimeStyles.None, out DateTime dt))
                {
                    holidays.Add(dt);
                }
            }
            return holidays;
        }

        /// <summary>
        /// Парсит выходные интервалы
        /// </summary>
        private void parseHolidays(string str)
        {
            // Adds to IntellectHolidays, which ParseSPRConfig clears first; duplicate dates are
            // kept.
            if (!string.IsNullOrEmpty(str))
            {
                var arr = str.Split(SeparatorConfig.SEPARATOR1);
                foreach (string part in arr.AsParallel())
                {
                    if (DateTime.TryParseExact(part, _dtFormats, null,
                        System.Globalization.DateTimeStyles.None, out DateTime date)) {
                        IntellectHolidays.Add(date);
                    }
                }
            }
        }

        private void parseCustomIdentifiers(string str)
        {
            if (string.IsNullOrEmpty(str))
                return;

            // The text must split into exactly two parts, a header with the type and parameter
            // names and the instance data; any other count drops the whole parameter.
            string[] data = str.Split(SeparatorConfig.CII_PARAM_NAMES_DELIM);
            if (data.Length != 2)
                return;

            if (!CustomIdentifier.TryParseTypeAndParamNames(data[0], out string type, out IReadOnlyList<string> paramNames))
                return;

            // Each instance is parsed with the header's names. A null result from Parse is
            // skipped, and a key seen twice keeps the instance reached first.
            string[] paramValues = data[1].Split(SeparatorConfig.CII_INSTANCE_DELIM);
            foreach (string paramValue in paramValues.AsParallel())
            {
                var obj = CustomIdentifier.Parse(type, paramNames, paramValue);
                if (obj != null)
                {
                    CustomIdentifiers.TryAdd(obj.TypeIDKey, obj);
                }
            }
        }

        /// <summary>
        /// При изменении уровней пользователей непосредственно в отделе, нужно заменить лист уровней доступа
        /// </summary>
        /// <param name="actual">Отдел с которым ассоциируемся</param>
        private void changeInheritedUsersByDepatment(Department actual)
        {
            // мы не можем выполнить объявленное событие OnUserDynamic во время перебора коллекции (exception), поэтому сначала формируем новый список изменений
            var lstUser = new List<Tuple<User, User>>();

            User oldInTable, actualInTable;
            // Only users of this department who hold at least one inherited level are changed. The
            // result of ChangeInheritedLevels becomes the new entry, and the original user is kept
            // as the old value.
            foreach (var u in IntellectUsers.Values.Where(u => u.DepId == actual.Id && u.Levels.Any(l => l.Inherited)))
            {
                oldInTable = u;
                actualInTable = u.ChangeInheritedLevels(actual);

                lstUser.Add(new Tuple<User, User>(oldInTable, actualInTable));
            }

            // заменяем существующие объекты на новые
            if (lstUser.Count > 0)
            {
                // The store is updated before any event, so handlers already find the new users in
                // IntellectUsers.
                lstUser.ForEach(t => IntellectUsers[t.Item1.Id] = t.Item2);

                // и дергаем событие согласно настройкам
                switch (_usersBulkMode)
                {
                    // In Single mode each pair goes through onNeedDynamicEvent, which marks the
                    // old user with SetOld. Pack hands all pairs to a single OnUsersLevelsChanged
                    // call without SetOld, and Ignore raises nothing.
                    case BulkModes.Single:
                        lstUser.ForEach(t => onNeedDynamicEvent(t.Item1, t.Item2));
                        break;

                    case BulkModes.Pack:
                        OnUsersLevelsChanged?.Invoke(this, new BulkDynamicArgs<User>(lstUser));
                        break;
                }
            }
        }

        #endregion
    }
}
