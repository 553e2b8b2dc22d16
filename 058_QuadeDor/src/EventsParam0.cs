using QuadeDor.paradox_run.Properties;
using System.Collections.Generic;

namespace QuadeDor
{
    /// <summary>
    /// Содержит информацию о событиях для перевода их в текст.
    /// </summary>
    abstract class EventsParam0
    {
        #region Events

        /// <summary>
        /// Each table maps an event code within its group to a localized description taken from
        /// Resources. The static constructor fills every table once, on first access to the class,
        /// so readers never see a half-filled table unless they write to it.
        /// </summary>
        internal static Dictionary<int, string> NonReportable = new Dictionary<int, string>();
        /// <summary>
        /// Codes 0x000..0x009 name the way the system was armed. A code that is missing here makes
        /// the indexer throw KeyNotFoundException, so callers that read an unknown code should use
        /// TryGetValue.
        /// </summary>
        internal static Dictionary<int, string> SpecialArming = new Dictionary<int, string>();
        /// <summary>
        /// Codes 0x000..0x008 name the way the system was disarmed.
        /// </summary>
        internal static Dictionary<int, string> SpecialDisarming = new Dictionary<int, string>();
        /// <summary>
        /// Codes 0x000..0x005 cover alarms that belong to no zone.
        /// </summary>
        internal static Dictionary<int, string> SpecialAlarm = new Dictionary<int, string>();
        /// <summary>
        /// Codes 0x000..0x007 cover trouble events. Status2 and Status3 use the same subcodes for
        /// the same kinds of trouble.
        /// </summary>
        internal static Dictionary<int, string> TroubleEvent = new Dictionary<int, string>();
        /// <summary>
        /// Keys here are grouped by their high byte: 0x0xx holds system module faults, 0x1xx holds
        /// RS-232 faults and 0x2xx holds restores. For example, 0x203 is the restore of RS-232 port
        /// 3. Port 1 is 0x100 and no 0x101 entry exists, so a lookup of 0x101 fails.
        /// </summary>
        internal static Dictionary<int, string> ModuleTrouble = new Dictionary<int, string>();
        /// <summary>
        /// Holds only 0x000. Every other tamper code has no entry.
        /// </summary>
        internal static Dictionary<int, string> SpecialTamper = new Dictionary<int, string>();
        /// <summary>
        /// Codes 0x000..0x007.
        /// </summary>
        internal static Dictionary<int, string> SpecialEvent = new Dictionary<int, string>();

        /// <summary>
        /// Holds only 0x000.
        /// </summary>
        internal static Dictionary<int, string> NonSaved = new Dictionary<int, string>();
        /// <summary>
        /// Codes 0x000..0x007 are produced by the checks for the monitoring station.
        /// </summary>
        internal static Dictionary<int, string> Status1 = new Dictionary<int, string>();
        /// <summary>
        /// Codes 0x000..0x007 are read from the expansion status.
        /// </summary>
        internal static Dictionary<int, string> Status2 = new Dictionary<int, string>();
        /// <summary>
        /// Codes 0x000..0x007 hold the same kinds of trouble as Status2, but for the other status
        /// source, so their texts are separate resource entries.
        /// </summary>
        internal static Dictionary<int, string> Status3 = new Dictionary<int, string>();


        /// <summary>
        /// Static Constructor EventsParam.cs
        /// </summary>
        static EventsParam0()
        {
            #region Non Reportable

            // Зона ошибочна
            NonReportable.Add(0x000, Resources.NonRep000);

            // System reset
            NonReportable.Add(0x001, Resources.NonRep001);

            // Дата была изменена
            NonReportable.Add(0x002, Resources.NonRep002);

            // Время было изменено
            NonReportable.Add(0x003, Resources.NonRep003);

            // Ошибка телефонной линии
            NonReportable.Add(0x004, Resources.NonRep004);

            // Напоминание о необходимости обслуживания
            NonReportable.Add(0x005, Resources.NonRep005);

            // Потеря данных в RAM-memory из-за low battery
            NonReportable.Add(0x006, Resources.NonRep006);

            // Плохие данные в RAM памяти
            NonReportable.Add(0x007, Resources.NonRep007);

            // Неудачный тест
            NonReportable.Add(0x008, Resources.NonRep008);

            // Ошибка конфигурации EPROM
            NonReportable.Add(0x009, Resources.NonRep009);

            // Ошибка конфигурации EPROM
            NonReportable.Add(0x00A, Resources.NonRep010);

            // Ошибка хранения событий в памяти (PC900 INTF)
            NonReportable.Add(0x00B, Resources.NonRep011);

            // Ошибка конфигурации EPROM
            NonReportable.Add(0x00C, Resources.NonRep012);

            // Ошибка конфигурации
            NonReportable.Add(0x00D, Resources.NonRep013);

            // Контроллер был перезагружен
            NonReportable.Add(0x00E, Resources.NonRep014);

            // Определенные пользователем события
            NonReportable.Add(0x00F, Resources.NonRep015);

            // Изменения доступа
            NonReportable.Add(0x010, Resources.NonRep016);

            // Изменения с ключом
            NonReportable.Add(0x011, Resources.NonRep017);

            // Изменения кодов
            NonReportable.Add(0x012, Resources.NonRep018);

            // Изменения конфигурации
            NonReportable.Add(0x013, Resources.NonRep019);

            // Изменения в Разделах
            NonReportable.Add(0x014, Resources.NonRep020);

            // Было интегрированное arming/disarming
            NonReportable.Add(0x015, Resources.NonRep021);

            // Неудачный вход
            NonReportable.Add(0x016, Resources.NonRep022);

            // Несанкционированный вход в программу
            NonReportable.Add(0x017, Resources.NonRep023);

            // Потеря состояния системы
            NonReportable.Add(0x018, Resources.NonRep024);
            #endregion


            #region Special Armings

            // Автовзятие
            SpecialArming.Add(0x000, Resources.SpcArm000);

            // Вооружение с клавиатуры
            SpecialArming.Add(0x001, Resources.SpcArm001);

            // Вооружение с удаленных ключей
            SpecialArming.Add(0x002, Resources.SpcArm002);

            // Ранняя постановка
            SpecialArming.Add(0x003, Resources.SpcArm003);

            // Поздняя постановка
            SpecialArming.Add(0x004, Resources.SpcArm004);

            // Постановка без выхода
            SpecialArming.Add(0x005, Resources.SpcArm005);

            // Принудительное взятие
            SpecialArming.Add(0x006, Resources.SpcArm006);

            // От ПК
            SpecialArming.Add(0x007, Resources.SpcArm007);

            // Взятие с помощью 1- touch
            SpecialArming.Add(0x008, Resources.SpcArm008);

            // Постановка без введения пин-кода (Low security)
            SpecialArming.Add(0x009, Resources.SpcArm009);

            #endregion

            #region Special Disarmings

            // Недействительный код в возможности выключения
            SpecialDisarming.Add(0x000, Resources.SpcDsm000);

            // Выключение с помощью клавиатуры
            SpecialDisarming.Add(0x001, Resources.SpcDsm001);

            // Выключение с помощью ключей
            SpecialDisarming.Add(0x002, Resources.SpcDsm002);

            // Снятие под принуждением
            SpecialDisarming.Add(0x003, Resources.SpcDsm003);

            // ПО запрашивает выключение
            SpecialDisarming.Add(0x004, Resources.SpcDsm004);

            // Выключение ключом (кросс зоной)
            SpecialDisarming.Add(0x005, Resources.SpcDsm005);

            // Снятие с охраны после тревоги
            SpecialDisarming.Add(0x006, Resources.SpcDsm006);

            // Выключению препятствует постановка
            SpecialDisarming.Add(0x007, Resources.SpcDsm007);

            // Выключение с помощью RF-Transmitter
            SpecialDisarming.Add(0x008, Resources.SpcDsm008);

            #endregion


            #region Special Alarms

            // Тревоги прекращены оператором
            SpecialAlarm.Add(0x000, Resources.SpcAlm000);

            // Тревога подтверждена оператором
            SpecialAlarm.Add(0x001, Resources.SpcAlm001);

            // Сработал контроллер
            SpecialAlarm.Add(0x002, Resources.SpcAlm002);

            // Контроллер перезагружен
            SpecialAlarm.Add(0x003, Resources.SpcAlm003);

            // Внутренняя ошибка (Ademco Partition Alarm)
            SpecialAlarm.Add(0x004, Resources.SpcAlm004);

            // Внутренняя ошибка (Ademco Common Alarm)
            SpecialAlarm.Add(0x005, Resources.SpcAlm005);


            #endregion

            #region Special Events

            // Часы выказывают проблемы
            SpecialEvent.Add(0x000, Resources.SpcEvt000);

            // Доступ разрешен
            SpecialEvent.Add(0x001, Resources.SpcEvt001);

            // Доступ запрещен
            SpecialEvent.Add(0x002, Resources.SpcEvt002);

            // Доступ запрещен из-за ошибочного кода пользователя
            SpecialEvent.Add(0x003, Resources.SpcEvt003);

            // Ошибка RF jamming
            SpecialEvent.Add(0x004, Resources.SpcEvt004);

            // 2-Way Test Transmission
            SpecialEvent.Add(0x005, Resources.SpcEvt005);

            // Автоматизированная передача сообщения
            SpecialEvent.Add(0x006, Resources.SpcEvt006);

            // Отправ сообщения через Modem4
            SpecialEvent.Add(0x007, Resources.SpcEvt007);

            #endregion


            #region Trouble Events

            // Общая ошибка
            TroubleEvent.Add(0x000, Resources.TrbEvt000);

            // Trouble Restore
            TroubleEvent.Add(0x001, Resources.TrbEvt001);

            // Ошибка AC питания
            TroubleEvent.Add(0x002, Resources.TrbEvt002);

            // Низкий заряд батареи
            TroubleEvent.Add(0x003, Resources.TrbEvt003);

            // Нет батареи
            TroubleEvent.Add(0x004, Resources.TrbEvt004);

            // Низкая нагрузка
            TroubleEvent.Add(0x005, Resources.TrbEvt005);

            // Линия RF RX jam
            TroubleEvent.Add(0x006, Resources.TrbEvt006);

            // Ошибка аккумулятора
            TroubleEvent.Add(0x007, Resources.TrbEvt007);

            #endregion


            #region Module Trouble / Clear


            #region Системная ошибка (модуля)
            // Модуль сбоев, 0x00
            ModuleTrouble.Add(0x000, Resources.MdlTrb000);
            // Модуль сбоев, 0x01
            ModuleTrouble.Add(0x001, Resources.MdlTrb001);
            // Модуль сбоев, 0x02
            ModuleTrouble.Add(0x002, Resources.MdlTrb002);
            // Модуль сбоев, 0x03
            ModuleTrouble.Add(0x003, Resources.MdlTrb003);
            // Модуль сбоев, 0x04
            ModuleTrouble.Add(0x004, Resources.MdlTrb004);
            // Модуль сбоев, 0x05
            ModuleTrouble.Add(0x005, Resources.MdlTrb005);
            // Модуль сбоев, 0x06
            ModuleTrouble.Add(0x006, Resources.MdlTrb006);
            // Модуль сбоев, 0x07
            ModuleTrouble.Add(0x007, Resources.MdlTrb007);
            // Модуль сбоев, 0x08
            ModuleTrouble.Add(0x008, Resources.MdlTrb008);
            #endregion
            #region RS-232 ошибка (модуля)
            // Порт 1, 0x10
            ModuleTrouble.Add(0x100, Resources.MdlTrb256);
            // Порт 2, 0x02
            ModuleTrouble.Add(0x102, Resources.MdlTrb258);
            // Порт 3, 0x03
            ModuleTrouble.Add(0x103, Resources.MdlTrb259);
            // Порт 4, 0x04
            ModuleTrouble.Add(0x104, Resources.MdlTrb260);
            // Порт 5, 0x05
            ModuleTrouble.Add(0x105, Resources.MdlTrb261);
            // Порт 6, 0x06
            ModuleTrouble.Add(0x106, Resources.MdlTrb262);
            // Порт 7, 0x07
            ModuleTrouble.Add(0x107, Resources.MdlTrb263);
            // CRC ошибка, 0x20
            ModuleTrouble.Add(0x120, Resources.MdlTrb288);
            #endregion
            #region Ошибки восстановления (модуля)
            // Системная ошибка
            ModuleTrouble.Add(0x200, Resources.MdlTrb512);
            // Порт RS-232 1
            ModuleTrouble.Add(0x201, Resources.MdlTrb513);
            // Порт RS-232 2
            ModuleTrouble.Add(0x202, Resources.MdlTrb514);
            // Порт RS-232 3
            ModuleTrouble.Add(0x203, Resources.MdlTrb515);
            // Порт RS-232 4
            ModuleTrouble.Add(0x204, Resources.MdlTrb516);
            // Порт RS-232 5
            ModuleTrouble.Add(0x205, Resources.MdlTrb517);
            #endregion

            #endregion


            #region Special Tamper / Restore
            // Сигнал из-за проблемы вскрытия
            SpecialTamper.Add(0x000, Resources.SpcTmp000);

            #endregion

            #region Maybe 3.10.X Events
            // Вход в режим заводских настроек
            NonSaved.Add(0x000, Resources.NonSvd000);

            #endregion

            #region IP-module / Станция мониторинга | Если не проходят проверки для станции мониторнга, то генерируется код ошибки

            // В системе идет тревога
            Status1.Add(0x000, Resources.Status1000);

            // Если точка c типом "Confirmed CallBack" уже имеет ошибку ("Зона не в норме" или "Тревожное состояние"), но не в нарушении
            Status1.Add(0x001, Resources.Status1001);

            // Нет ответа на зонды о проверке состояния в течении двух и более интервалов ("Expected Roll Call Interval")
            Status1.Add(0x002, Resources.Status1002);

            // Нет ответа первого "911 роll call" в течение 45 секунд
            Status1.Add(0x003, Resources.Status1003);

            // Нет ответа второго "911 roll call" в течение 45 секунд
            Status1.Add(0x004, Resources.Status1004);

            // Нет ответа на "911 roll call" в течение максимально-допустимого времени ожидания ("Application Response Timeout)
            Status1.Add(0x005, Resources.Status1005);

            // У пользователя установлен префикс "#"
            Status1.Add(0x006, Resources.Status1006);

            // Заряд батареи меньше или равен 20% (если "Enable Low Battery Check" = true)
            Status1.Add(0x007, Resources.Status1007);

            #endregion

            #region Status Codes


            #region status - Expansion 2
            // Общая ошибка
            Status2.Add(0x000, Resources.Status2000);
            // Обрыв AC питания
            Status2.Add(0x001, Resources.Status2001);
            // Батарея разряжена
            Status2.Add(0x002, Resources.Status2002);
            // Батарея отключена
            Status2.Add(0x003, Resources.Status2003);
            // Низкая нагрузка
            Status2.Add(0x004, Resources.Status2004);
            // Неисправность RF линии
            Status2.Add(0x005, Resources.Status2005);
            // Ошибка бата
            Status2.Add(0x006, Resources.Status2006);
            // Subcode 0x007 has no note of its own, and its text comes only from
            // Resources.Status2007.
            Status2.Add(0x007, Resources.Status2007);
            #endregion
            #region status - PC5032
            // Общая ошибка
            Status3.Add(0x000, Resources.Status3000);
            // Обрыв AC питания
            Status3.Add(0x001, Resources.Status3001);
            // Батарея разряжена
            Status3.Add(0x002, Resources.Status3002);
            // Батарея отключена
            Status3.Add(0x003, Resources.Status3003);
            // Низкая нагрузка
            Status3.Add(0x004, Resources.Status3004);
            // Неисправность RF линии
            Status3.Add(0x005, Resources.Status3005);
            // Ошибка бата
            Status3.Add(0x006, Resources.Status3006);
            // Subcode 0x007 has no note of its own, and its text comes only from
            // Resources.Status3007.
            Status3.Add(0x007, Resources.Status3007);
            #endregion

            #endregion
        }

        #endregion
    }
}
