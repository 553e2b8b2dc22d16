namespace RalroFen {
    /// <summary>
    /// Значения параметров событий и параметров реакций
    /// </summary>
    internal static class IntellectParam {
        /// <summary>
        /// Object guid 
        /// </summary>
        internal const string GUID = "guid";

        /// <summary>
        /// Признак профиля визитника 
        /// </summary>
        internal const string BIS_PROFILE_IS_VISITOR = "bis_profile_is_visitor";

        /// <summary>
        /// Объект-коллекция параметров процесса BIS  (BIS_USER_ID,  BIS_USER_NAME, BIS_USER_GUID, BIS_USER_FIRST_NAME, BIS_USER_LAST_NAME, BIS_USER_MIDDLE_NAME, BIS_USER_BIRTHDATE, BIS_USER_SEX, BIS_USER_CODE, BIS_CLASS_ID, BIS_CLASS_NAME и т.д. )
        /// </summary>
        internal const string BIS_PARMS = "bis_parms";

        /// <summary>
        /// Имя компьютера инициатора текущей загрузки конфигурации 
        /// </summary>
        internal const string COMPUTER = "computer";

        /// <summary>
        /// Логин пользователя текущей сессии 
        /// </summary>
        internal const string USERNAME = "username";

        /// <summary>
        /// Пароль пользователя текущей сессии 
        /// </summary>
        internal const string PASSWORD = "password";

        /// <summary>
        /// Строка подключения Менеджера Событий  Ixdalin 
        /// </summary>
        internal const string EVENT_HOST = "event_host";

        /// <summary>
        /// Номер порта Менеджера Событий  Ixdalin 
        /// </summary>
        internal const string EVENT_PORT = "event_port";

        /// <summary>
        /// Префикс имени поля, в котором хранится GUID пользователя RALROFEN  
        /// </summary>
        internal const string BIS_GUID_FIELD = "bis_user_guid_field";

        /// <summary>
        /// Признак выполнения динамической синхронизации с RalroFen 
        /// </summary>
        internal const string DYNAMIC_SYNC = "dynamic_sync";

        /// <summary>
        /// Значение параметра событий – идентификатор системы BIS 
        /// </summary>
        internal const string BIS_ID = "bis_id";

        /// <summary>
        /// Значение параметра событий – наименование конфигурации BIS 
        /// </summary>
        internal const string BIS_NAME = "bis_name";

        /// <summary>
        /// Описание системы BIS 
        /// </summary>
        internal const string BIS_DESCRIPTION = "bis_description";

        /// <summary>
        /// Значение параметра событий – тип системы BIS  
        /// </summary>
        internal const string BIS_TYPE = "bis_type";

        /// <summary>
        /// Значение параметра событий – идентификатор DMS  
        /// </summary>
        internal const string DEPARTMENT_ID = "department_id";

        /// <summary>
        /// Значение параметра событий – идентификатор MAC  
        /// </summary>
        internal const string MAC_ID = "mac_id";

        /// <summary>
        /// Параметры реакции DEFAULT.ACCESS_REPLY(GRANT_ACCESS) 
        /// Для типа PERMANENT 
        /// Признак постоянного доступа  
        /// </summary>
        internal const string PERMANENT = "PERMANENT";

        /// <summary>
        /// Параметры реакции DEFAULT.ACCESS_REPLY(GRANT_ACCESS) 
        /// Для типа EXTENDED_OPENING_TIME 
        /// Признак расширенного времени открытия  
        /// </summary>
        internal const string EXTENDED_OPENING_TIME = "EXTENDED_OPENING_TIME";

        /// <summary>
        /// Параметры реакции DEFAULT.ACCESS_REPLY(GRANT_ACCESS) 
        /// Для типа THREAT_LEVEL 
        /// Признак действия уровня угрозы  
        /// </summary>
        internal const string THREAT_LEVEL = "THREAT_LEVEL";

        /// <summary>
        /// Значение параметра события DEFAULT.ACCESS_REPLY(GRANT_ACCESS) 
        /// Тип       TIntellectVariantType 
        /// Диапазон допустимых значений  (0, 1)  
        /// 0 – запрещено, 1 – разрешено 
        /// Доступ через точку разрешен  
        /// </summary>
        internal const string GRANT = "GRANT";

        /// <summary>
        /// Идентификатор карты  
        /// Если IDENT_HEX_ORDER_REVERSED = FALSE – идентификатор указан в формате , например: 0100000012342019, где 0100000012342019 это данные, записанные в считыватель (от первого до последнего байта)  
        /// Если IDENT_HEX_ORDER_REVERSED = TRUE – идентификатор указан, например: 1920341200000001, где 1920341200000001 это данные, записанные в считыватель в обратном порядке (от последнего до первого байта) 
        /// </summary>
        internal const string BIS_CARD_ID = "BIS_CARD_ID";

        /// <summary>
        /// Идентификатор пользователя Autorization service 
        /// </summary>
        internal const string BIS_PERSON_ID = "BIS_PERSON_ID";

        /// <summary>
        /// Текущее состояние объекта  
        /// </summary>
        internal const string OBJ_STATE = "_obj_state";

        /// <summary>
        /// Дополнительная информация об изменениях состояния объекта  
        /// </summary>
        internal const string REACT_DESCRIPTION = "_react_description";
    }

    /// <summary>
    /// Реакции системы IFDDD_RALROFEN
    /// </summary>
    internal static class IntellectReact {
        /// <summary>
        /// Сбросить сохраненное состояние объекта  
        /// </summary>
        internal const string RESET_STATE = "RESET_STATE";

        /// <summary>
        /// Форсированная загрузка конфигурации RalroFen
        /// </summary>
        internal const string READ_CFG = "READ_CFG";

        /// <summary>
        /// Импорт подразделений, точек прохода, профилей доступа и групп визитников  из SPR-файла  
        /// </summary>
        internal const string IMPORT_SPR = "IMPORT_SPR";

        /// <summary>
        /// Событие RalroFen – «холодная перезагрузка» RalroFen
        /// </summary>
        internal const string COLD_START = "COLD_START";

        /// <summary>
        /// Событие RalroFen – Подключение к серверу DAGPS
        /// </summary>
        internal const string WARM_START = "WARM_START";

        /// <summary>
        /// Реакция на событие «Установка уровня угрозы» RalroFen
        /// </summary>
        internal const string ACTIVATE_THREAT_LEVEL = "ACTIVATE_THREAT_LEVEL";

        /// <summary>
        /// Реакция на событие «Отмена уровня угрозы» RalroFen
        /// </summary>
        internal const string DEACTIVATE_THREAT_LEVEL = "DEACTIVATE_THREAT_LEVEL";



        /// <summary>
        /// Reaction names without documentation. The strings stand as they are.
        /// </summary>
        internal const string SWITCH = "SWITCH";
        internal const string SYNCHRONIZE = "SYNCHRONIZE";


        /// <summary>
        /// Реакция 'Открыть', BIS
        /// </summary>
        internal const string OPEN = "OPEN";

        /// <summary>
        /// Реакция 'Открыть на 24ч', BIS
        /// </summary>
        internal const string OPEN_PERMANENT = "OPEN_PERMANENT";

        /// <summary>
        /// Реакция 'Блокировать'
        /// </summary>
        internal const string BLOCK = "BLOCK";

        /// <summary>
        /// Реакция 'Разрешить вход'
        /// </summary>
        internal const string GRANT_ACCESS_IN = "GRANT_ACCESS_IN";

        /// <summary>
        /// Реакция 'Разрешить выход'
        /// </summary>
        internal const string GRANT_ACCESS_OUT = "GRANT_ACCESS_OUT";

        /// <summary>
        /// Реакция 'Включить компенсацию замка'
        /// </summary>
        internal const string ACCSMON_ON = "ACCSMON_ON";

        /// <summary>
        /// Реакция 'Отключить компенсацию замка'
        /// </summary>
        internal const string ACCSMON_OFF = "ACCSMON_OFF";

        /// <summary>
        /// Реакция 'Включить ручной замок'
        /// </summary>
        internal const string ENTRMANL_ON = "ENTRMANL_ON";

        /// <summary>
        /// Реакция 'Отключить ручной замок'
        /// </summary>
        internal const string ENTRMANL_OFF = "ENTRMANL_OFF";

        /// <summary>
        /// Реакция 'Разрешить доступ'
        /// </summary>
        internal const string ENTRBLOK_ON = "ENTRBLOK_ON";

        /// <summary>
        /// Реакция 'Запретить доступ'
        /// </summary>
        internal const string ENTRBLOK_OFF = "ENTRBLOK_OFF";


        /// <summary>
        /// ACCESS_REPLY and GRANT_ACCESS make up the reaction named in the descriptions of
        /// PERMANENT, EXTENDED_OPENING_TIME, THREAT_LEVEL and GRANT.
        /// </summary>
        internal const string ACCESS_REPLY = "ACCESS_REPLY";
        internal const string GRANT_ACCESS = "GRANT_ACCESS";
        internal const string ANTIPASSBACK_ON = "ANTIPASSBACK_ON";
        internal const string ANTIPASSBACK_OFF = "ANTIPASSBACK_OFF"; // недокументированная

        internal const string VIDEO_VERIFICATION_ON = "VIDEO_VERIFICATION_ON"; // недокументированная
        internal const string VIDEO_VERIFICATION_OFF = "VIDEO_VERIFICATION_OFF"; // недокументированная


        /// <summary>
        /// Реакция на верификацию карты
        /// </summary>
        internal const string CARD_VERIFICATION = "CARD_VERIFICATION";

        /// <summary>
        /// Реакция на верификацию пользователя
        /// </summary>
        internal const string PERSON_VERIFICATION = "PERSON_VERIFICATION";
    }

    /// <summary>
    /// Состояния объектов системы IFDDD_RALROFEN
    /// </summary>
    internal static class IntellectState {
        /// <summary>
        /// Устростройство - По умолчанию
        /// </summary>
        internal const string DEFAULT = "DEFAULT";

        /// <summary>
        /// Линия - норма
        /// </summary>
        internal const string LINE_OK = "LINE_OK";

        /// <summary>
        /// Линия - пропадание наблюдения за линией
        /// </summary>
        internal const string LINE_DOWN = "LINE_DOWN";

        /// <summary>
        /// Линия - обнаружение саботажа
        /// </summary>
        internal const string SABOTAGE = "SABOTAGE";

        /// <summary>
        /// Устройство - Тревога питания
        /// </summary>
        internal const string POWER_ALERT = "POWER_ALERT";

        /// <summary>
        /// State names for power, connection and door condition. Two of them match event and
        /// reaction names, so the same string can appear in different classes.
        /// </summary>
        internal const string POWER_DC_ALERT = "POWER_DC_ALERT";
        internal const string POWER_BAT_ALERT = "POWER_BAT_ALERT";
        internal const string CONNECTED = "CONNECTED";
        internal const string DISCONNECTED = "DISCONNECTED";
        internal const string CMOS_BAT_LOW = "CMOS_BAT_LOW";
        internal const string NORMAL = "NORMAL";
        internal const string BLOCKED = "BLOCKED";
        internal const string CLOSED = "CLOSED";
        internal const string OPEN = "OPEN";
        internal const string UNAUTHORIZED_OPEN = "UNAUTHORIZED_OPEN";
        internal const string OPEN_TOO_LONG = "OPEN_TOO_LONG";
    }

    /// <summary>
    /// События системы IFDDD_RALROFEN
    /// </summary>
    internal static class IntellectEvent {
        /// <summary>
        /// Устройство - По умолчанию
        /// </summary>
        internal const string SYSTEM_MESSAGE = "SYSTEM_MESSAGE";

        /// <summary>
        /// Синхронизация - успешна
        /// </summary>
        internal const string DATA_SYNC_MESSAGE = "DATA_SYNC_MESSAGE";

        /// <summary>
        /// BIS
        /// </summary>
        internal const string BIS = "BIS";

        /// <summary>
        /// Подключение к BIS установлено
        /// </summary>
        internal const string CONNECTED = "CONNECTED";

        /// <summary>
        /// Подключение к BIS не установлено
        /// </summary>
        internal const string DISCONNECTED = "DISCONNECTED";

        /// <summary>
        /// Канал событий открыт
        /// </summary>
        internal const string EVENT_CHANNEL_OPEN = "EVENT_CHANNEL_OPEN";

        /// <summary>
        /// Канал событий закрыт
        /// </summary>
        internal const string EVENT_CHANNEL_CLOSED = "EVENT_CHANNEL_CLOSED";

        /// <summary>
        /// Не найден уникальный идентификатор устройства в памяти объекта системного события
        /// </summary>
        internal const string UNKNOWN_BIS_DEVICE = "UNKNOWN_BIS_DEVICE";
    }

    /// <summary>
    /// Object type names. Each child type extends its parent's name with a suffix, so the names
    /// mirror the hierarchy from the root group down to doors and readers.
    /// </summary>
    internal static class IntellectObject {
        /// <summary>
        /// Корневая группа интегратора
        /// </summary>
        internal const string ROOT = "RALROFEN";

        /// <summary>
        /// Сервер авторизации
        /// </summary>
        internal const string AUTHORIZATION = "RALROFEN_AUTHORIZATION";

        /// <summary>
        /// Класс объекта«Пользователь»
        /// </summary>
        internal const string PERSON_CLASS = "RALROFEN_PERSON_CLASS";

        /// <summary>
        /// Сервер доступа
        /// </summary>
        internal const string DMS = "RALROFEN_DMS";

        /// <summary>
        /// Сервер MAC
        /// </summary>
        internal const string MAC = "RALROFEN_DMS_MAC";

        /// <summary>
        /// Контроллер AMC
        /// </summary>
        internal const string AMC = "RALROFEN_DMS_MAC_AMC";

        /// <summary>
        /// Плата IOB контроллера AMC
        /// </summary>
        internal const string AMCIO = "RALROFEN_DMS_MAC_AMC_AMCIO";

        /// <summary>
        /// Точка доступа
        /// </summary>
        internal const string GROUP = "RALROFEN_DMS_MAC_AMC_GROUP";

        /// <summary>
        /// Дверь
        /// </summary>
        internal const string GROUP_DOOR = "RALROFEN_DMS_MAC_AMC_GROUP_DOOR";

        /// <summary>
        /// Считыватель
        /// </summary>
        internal const string GROUP_READER = "RALROFEN_DMS_MAC_AMC_GROUP_READER";
    }

    /// <summary>
    /// Unknown comes first, so a default-initialised value means the state has not been determined
    /// yet.
    /// </summary>
    internal enum ConnectionState {
        Unknown,
        Connected,
        Disconnected
    }

    /// <summary>
    /// Unknown comes first, so a default-initialised value means the channel state has not been
    /// determined yet.
    /// </summary>
    internal enum EventChannelState {
        Unknown,
        Open,
        Closed
    }

    /// <summary>
    /// A generic handler for state-change notifications carrying a value of type T.
    /// </summary>
    internal delegate void StateEventHandler<T>(object sender, StateEventArgs<T> args);

    /// <summary>
    /// Результат синхронизации с RalroFen
    /// </summary>
    [System.Flags]
    internal enum SyncResult {
        /// <summary>
        /// These are flags, so results combine bitwise. For example, Created | NoClass is 9.
        /// Unchanged is 0 and cannot be tested with HasFlag, because HasFlag(0) is always true.
        /// </summary>
        Unchanged = 0,
        Created = 1,
        Updated = 2,
        Deleted = 4,
        NoClass = 8,
        ErrorClass = 16
    }

    // for RegisterAMExternalActions
    internal static class AMExtParms {
        /// <summary>
        /// Parameter names exchanged through the external actions listed in AMExtActions.
        /// </summary>
        internal const string PERSON_ID = "person_id";
        internal const string PERSON_GUID = "person_guid";
        internal const string PERSON_PIN = "person_pin";
        internal const string PERSON_PIN_DATE = "person_pin_date";
        internal const string BIS_GUID = "bis_guid";
        internal const string PIN_LENGTH = "pin_length";
    }

    // for RegisterAMExternalActions
    internal static class AMExtActions {
        /// <summary>
        /// Each request action has a paired _SUCCESS and _ERROR name that reports its result.
        /// </summary>
        internal const string GET_PARMS_AND_SETTINGS = "GET_PARMS_AND_SETTINGS";
        internal const string SET_PIN = "SET_PIN";
        internal const string SET_PIN_SUCCESS = "SET_PIN_SUCCESS";
        internal const string SET_PIN_ERROR = "SET_PIN_ERROR";
        internal const string UNBLOCK_PIN = "UNBLOCK_PIN";
        internal const string UNBLOCK_PIN_SUCCESS = "UNBLOCK_PIN_SUCCESS";
        internal const string UNBLOCK_PIN_ERROR = "UNBLOCK_PIN_ERROR";
    }

}
