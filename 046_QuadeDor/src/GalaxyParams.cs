namespace QuadeDor
{
    /// <summary>
    /// Системные параметры ОРБИТЕР
    /// </summary>
    internal static class GalaxyParams
    {
        /// <summary>
        /// Начальное состояние объекта
        /// </summary>
        internal const string INITIAL_STATE = "initial_state";

        /// <summary>
        /// Язык событий
        /// </summary>
        internal const string LANGUAGE = "language";

        /// <summary>
        /// Режим работы контроллера
        /// </summary>
        internal const string ACS_DYNAMIC = "acs_dynamic";

        /// <summary>
        /// Время на прохождение границы
        /// </summary>
        internal const string SWITCH_TIME = "switch_time";

        /// <summary>
        /// Инициировано пользователем
        /// </summary>
        internal const string OPERATOR = "operator";

        /// <summary>
        /// Реакция на обратную связь
        /// </summary>
        internal const string REACT_DESCRIPTION = "react_description";

        /// <summary>
        /// Модель оборудования
        /// </summary>
        internal const string GALAXY_TYPE = "galaxy_type";

        /// <summary>
        /// Снятие сигнализации
        /// </summary>
        internal const string CANCEL_ALARM = "cancel_alarm";

        /// <summary>
        /// Тип соединения
        /// </summary>
        internal const string CNNECTION_TYPE = "connection_type";

        /// <summary>
        /// COM-порт для RS232
        /// </summary>
        internal const string PORT = "port";

        /// <summary>
        /// Скорость передачи данных
        /// </summary>
        internal const string BAUDRATE = "baudrate";

        /// <summary>
        /// Количество бит посылки
        /// </summary>
        internal const string DATA_BITS = "data_bits";

        /// <summary>
        /// Количество стоп-бит
        /// </summary>
        internal const string STOP_BIT = "stop_bit";

        /// <summary>
        /// Контроль четности
        /// </summary>
        internal const string PARITY = "parity";

        /// <summary>
        /// Таймаут обмена данными
        /// </summary>
        internal const string TIMEOUT = "timeout";

        /// <summary>
        /// Сетевой адрес PC-L
        /// </summary>
        internal const string EVENT_ADDRESS = "event_address";

        /// <summary>
        /// Сетевой порт PC-L
        /// </summary>
        internal const string EVENT_PORT = "event_port";

        /// <summary>
        /// Сетевой адрес ОРБИТЕРа
        /// </summary>
        internal const string GALAXY_ADDRESS = "galaxy_address";

        /// <summary>
        /// Необходимость ввода кода клавиатуры для снятия и постановки на охрану (для "ОРБИТЕР" с обновлением до версии 3.5)
        /// </summary>
        internal const string PIN_CONFIRMATION = "pin_confirmation";

        /// <summary>
        /// Код ОРБИТЕРа
        /// </summary>
        internal const string PIN = "pin";

        /// <summary>
        /// Код ОРБИТЕРа для постановки/снятия с помощью пульта управления или удаленно
        /// </summary>
        internal const string REMOTE_CODE = "remote_code";

        /// <summary>
        /// Уровень защищенности SIA
        /// </summary>
        internal const string SIA_LEVEL = "sia_level";

        /// <summary>
        /// Положение переключателей DIP-8 главной панели ОРБИТЕРА: on - 0, off - 1
        /// </summary>
        internal const string DIP8 = "dip8";

        /// <summary>
        /// Версия ОРБИТЕР
        /// </summary>
        internal const string VERSION = "version";

        /// <summary>
        /// Адрес RIO на шине
        /// </summary>
        internal const string ADDRESS = "address";

        /// <summary>
        /// Тип RIO
        /// </summary>
        internal const string TYPE = "type";

        /// <summary>
        /// Номер зоны/выхода
        /// </summary>
        internal const string NUMBER = "number";

        /// <summary>
        /// Время активации ключа
        /// </summary>
        internal const string TIME = "time";

        /// <summary>
        /// Группа находится в тревоге
        /// </summary>
        internal const string ALARM = "alarm";

        /// <summary>
        /// В группе заблокирована постановка/снятие
        /// </summary>
        internal const string LOCK = "lock";

        /// <summary>
        /// Путь к файлу лога событий
        /// </summary>
        internal const string FILENAME = "filename";

        /// <summary>
        /// Память тревоги ОРБИТЕРа
        /// </summary>
        internal const string ALARM_MEMORY = "alarm_memory";

        /// <summary>
        /// Номер группы, по которой было измененено состояние
        /// </summary>
        internal const string GROUP_ID = "group_id";

        /// <summary>
        /// Смена кода (изменение PIN кода)
        /// </summary>
        internal const string PIN_CHANGE = "galaxy_pin_change";

        /// <summary>
        /// Временный код доступа (Set/Unset через код доступа)
        /// </summary>
        internal const string TEMP_CODE = "galaxy_temp_code";

        /// <summary>
        /// Временные параметры постановки/снятия с охраны по расписанию
        /// </summary>
        internal const string TIMER_SCHEDULE = "galaxy_timer_schedule";

        /// <summary>
        /// Уровень меню на клавиатуре
        /// </summary>
        internal const string MENU_LEVEL = "galaxy_menu_level";

        /// <summary>
        /// Шаблон управления охранными группами (без кода)
        /// </summary>
        internal const string TEMPLATE = "galaxy_template";

        /// <summary>
        /// Признак подачи тихой тревоги
        /// </summary>
        internal const string DURESS = "galaxy_duress";

        /// <summary>
        /// Тип действия пользователя на клавиатуре
        /// </summary>
        internal const string MENU_CHOICE = "galaxy_menu_choice";

        /// <summary>
        /// 2 звуковых сигнала о предстоящей постановке на охрану (через 3 сек.)
        /// </summary>
        internal const string DUAL = "galaxy_dual";

        /// <summary>
        /// Способ управления из меню
        /// </summary>
        internal const string GROUP_CHOICE = "galaxy_group_choice";

        /// <summary>
        /// Последний выбранный пользователем пункт меню
        /// </summary>
        internal const string MENU_OPTION = "galaxy_menu_option";

        /// <summary>
        /// Name of a keypad parameter in the same family as the other galaxy_ names.
        /// </summary>
        internal const string KEYPAD = "galaxy_keypad";

        /// <summary>
        /// 2 звука о предстоящей постановке/снятии (снятие через таймер)
        /// </summary>
        internal const string DUAL_FOCUS = "galaxy_dual_focus";

        /// <summary>
        /// Доступ по коду или карте
        /// </summary>
        internal const string DUAL_ACCESS = "galaxy_dual_access";

        /// <summary>
        /// Комментарии к пользователю
        /// </summary>
        internal const string PERSON_COMMENT = "comment";

        /// <summary>
        /// Parameter name for the person id, the same key that SprParser reads from user messages.
        /// </summary>
        internal const string UID_PERSON_ID = "person_id";
        
        /// <summary>
        /// Parameter name for the user id, paired with person_id.
        /// </summary>
        internal const string UID_USER_ID = "user_id";

        #region Парсинг запросов от драйвера ACS

        /// <summary>
        /// для парсинга сообщения ADD_TABLE (формат сообщения: {1.2.3}, где 1 - имя параметра, 2 - ID таблицы, 3 - ID элемента)
        /// количество элементов
        /// </summary>
        internal const string ADD_TABLE_COUNT = "{0}.{1}.count";

        /// <summary>
        /// элемент
        /// </summary>
        internal const string ADD_TABLE_ITEM = "{0}.{1}.{2}";

        #endregion
    }
}
