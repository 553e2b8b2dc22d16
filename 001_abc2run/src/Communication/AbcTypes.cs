using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace abc_2_run.Communication
{
    /// <summary>
    /// Состояние zone-ы зоны
    /// </summary>
    internal class AbcAccessZoneStatus
    {
        /// <summary>
        /// Статус состояния зоны
        /// false - off
        /// true - on</summary>
        internal List<bool> Status { get; private set; }

        /// <summary>
        /// The list starts empty; its length is set by whoever fills it, usually the status parser.
        /// </summary>
        public AbcAccessZoneStatus()
        {
            this.Status = new List<bool>();
        }
    }

    /// <summary>
    /// Status flags for the ГИП device; all start false until a reply is parsed.
    /// </summary>
    internal class AbcGipStatus
    {
        internal bool InitRequest { get; set; }
        internal bool Connect { get; set; }
        internal bool DC { get; set; }
        internal bool AC { get; set; }
        internal bool Tamper { get; set; }

        public AbcGipStatus()
        {
            this.InitRequest = false;
            this.Connect = false;
            this.DC = false;
            this.AC = false;
            this.Tamper = false;
        }
    }

    /// <summary>
    /// Status of one ГРЦ: group flags plus per-zone and per-relay lists that start empty and are
    /// filled by the parser.
    /// </summary>
    internal class AbcGrcStatus
    {
        internal bool Group { get; set; }
        internal bool AlarmMemory { get; set; }
        internal bool Connect { get; set; }
        internal bool SysopCommandCode { get; set; }
        internal bool SysopCommandWait { get; set; }
        internal List<AbcGrcZoneStatus> ZoneStatus { get; private set; }
        internal List<bool> RelayStatus { get; private set; }

        public AbcGrcStatus()
        {
            this.Group = false;
            this.AlarmMemory = false;
            this.Connect = false;
            this.SysopCommandCode = false;
            this.SysopCommandWait = false;
            this.ZoneStatus = new List<AbcGrcZoneStatus>();
            this.RelayStatus = new List<bool>();
        }
    }

    /// <summary>
    /// Уровень охраны
    /// </summary>
    internal class AbcGuardLevel
    {
        /// <summary>
        /// Номер группы(максимально 31)
        /// true - доступа нет
        /// false - разрешенный доступ</summary>
        internal List<bool> GroupList { get; private set; }

        /// <summary>
        /// Starts empty; the summary allows at most 31 groups, but nothing here enforces that
        /// count.
        /// </summary>
        public AbcGuardLevel()
        {
            this.GroupList = new List<bool>();
        }
    }

    /// <summary>
    /// Класс уровня доступа для лифта
    /// </summary>
    internal class AbcLiftAccessLevel
    {
        /// <summary>
        /// Адрес(Тамбур или Турникет)
        /// </summary>
        internal byte Address { get; set; }
        /// <summary>
        /// Список прав доступов
        /// </summary>
        internal List<AbcLiftAccessLevelRight> RightList { get; private set; }

        public AbcLiftAccessLevel()
        {
            Address = 0;
            RightList = new List<AbcLiftAccessLevelRight>();
        }

        /// <summary>
        /// Builds a level with four rights, each allowing all 32 floors, so the result holds 4 × 32
        /// = 128 allowed floors.
        /// </summary>
        public static AbcLiftAccessLevel createAlways(byte address)
        {
            AbcLiftAccessLevel result = new AbcLiftAccessLevel 
            { 
                Address = address
            };
            result.RightList.AddRange(Enumerable.Range(0, 4).Select(x => { return AbcLiftAccessLevelRight.CreateAlways(); }));

            return result;
        }

        /// <summary>
        /// Same shape as createAlways, four rights of 32 floors, but every floor is denied.
        /// </summary>
        public static AbcLiftAccessLevel createNever(byte address)
        {
            AbcLiftAccessLevel result = new AbcLiftAccessLevel
            {
                Address = address
            };
            result.RightList.AddRange(Enumerable.Range(0, 4).Select(x => { return AbcLiftAccessLevelRight.CreateNever(); }));

            return result;
        }
    }

    /// <summary>
    /// Класс структуры ГИП с частью настроек
    /// </summary>
    internal class AbcGip
    {
        /// <summary>
        /// Использовать(Разрешение доступа по АПС)
        /// </summary>
        internal bool Use { get; set; }
        /// <summary>
        /// Первая линия(Обратная связь)
        /// </summary>
        internal bool Line1 { get; set; }

        /// <summary>
        /// Both settings default to off.
        /// </summary>
        public AbcGip()
        {
            Use = false;
            Line1 = false;
        }
    }

    /// <summary>
    /// Класс структуры ГРЦ с настройками
    /// </summary>
    internal class AbcGrc
    {
        /// <summary>
        /// Адрес
        /// </summary>
        internal protected byte Address { get; set; }
        /// <summary>
        /// Использовать
        /// </summary>
        internal bool Use { get; set; }
        /// <summary>
        /// Использовать глобальное запирание(По пожару)
        /// </summary>
        internal bool UseGlobalAccessBlockade { get; set; }
        /// <summary>
        /// Использовать индивидуальное запирание(MOS-, LOS-)
        /// </summary>
        internal bool UseIndivAccessBlockade { get; set; }
        /// <summary>
        /// Использовать индикацию управления(Успешный проход)
        /// </summary>
        internal bool UseRdrControl { get; set; }
        /// <summary>
        /// Первая линия
        /// </summary>
        internal bool Line1 { get; set; }
        /// <summary>
        /// Задержка в/с(Sec)
        /// </summary>
        internal byte DelayInOut { get; set; }
        /// <summary>
        /// Кнопка A
        /// </summary>
        internal bool ButtonA { get; set; }
        /// <summary>
        /// Блок A
        /// </summary>
        internal bool BlockA { get; set; }
        /// <summary>
        /// Блок B
        /// </summary>
        internal bool BlockB { get; set; }
        /// <summary>
        /// Список зон
        /// </summary>
        internal List<AbcGrcZone> ZoneList { get; private set; }
        /// <summary>
        /// Список реле
        /// </summary>
        internal List<AbcGrcRelay> RelayList { get; private set; }
        /// <summary>
        /// Время тревоги(Sec)
        /// </summary>
        internal byte AlarmTime { get; set; }
        /// <summary>
        /// Время продления(Sec)
        /// </summary>
        internal byte ProlongationTime { get; set; }

        /// <summary>
        /// ButtonA, BlockA and BlockB are not set here and keep the bool default of false.
        /// </summary>
        public AbcGrc()
        {
            Address = 0;
            Use = false;
            UseGlobalAccessBlockade = false;
            UseIndivAccessBlockade = false;
            UseRdrControl = false;
            Line1 = false;
            DelayInOut = 0;
            ZoneList = new List<AbcGrcZone>();
            RelayList = new List<AbcGrcRelay>();
            AlarmTime = 0;
            ProlongationTime = 0;
        }
    }

    /// <summary>
    /// Класс зоны ГРЦ
    /// </summary>
    internal class AbcGrcZone
    {
        /// <summary>
        /// Тип
        /// </summary>
        internal AbcGrcZoneType Type { get; set; }
        /// <summary>
        /// Оконечный резистор
        /// </summary>
        internal bool Eol { get; set; }
        /// <summary>
        /// Нормально открыт
        /// </summary>
        internal bool NormalOpen { get; set; }

        /// <summary>
        /// A new zone is ignored until its type is changed.
        /// </summary>
        public AbcGrcZone()
        {
            Type = AbcGrcZoneType.Ignore;
            Eol = false;
            NormalOpen = false;
        }
    }

    /// <summary>
    /// Состояние лифта
    /// </summary>
    internal class AbcLiftSatatus
    {
        /// <summary>
        /// Правильное подключение
        /// </summary>
        internal bool Connect { get; set; }
        /// <summary>
        /// Кнопка доступа
        /// </summary>
        internal bool ButtonAccess { get; set; }
        /// <summary>
        /// Тампер лифта
        /// </summary>
        internal bool Tamper { get; set; }
        /// <summary>
        /// Авария АКБ
        /// </summary>
        internal bool DC { get; set; }
        /// <summary>
        /// Авария 220Вт
        /// </summary>
        internal bool AC { get; set; }
        /// <summary>
        /// Режим: Перезагрузка
        /// </summary>
        internal bool POR { get; set; }
        /// <summary>
        /// Режим лифта
        /// </summary>
        internal AbcLiftMode Mode { get; set; }

        /// <summary>
        /// Mode starts as Unknown so an unparsed status is not mistaken for a real mode.
        /// </summary>
        public AbcLiftSatatus()
        {
            Connect = false;
            ButtonAccess = false;
            Tamper = false;
            DC = false;
            AC = false;
            POR = false;
            Mode = AbcLiftMode.Unknown;
        }
    }

    /// <summary>
    /// Мастер-картa
    /// </summary>
    internal class AbcMaster
    {
        /// <summary>
        /// Адрес
        /// </summary>
        internal byte Address { get; set; }
        /// <summary>
        /// Список карт
        /// </summary>
        internal List<AbcMasterCard> CardList { get; private set; }
        
        /// <summary>
        /// The card list starts empty; the address defaults to 0.
        /// </summary>
        public AbcMaster()
        {
            Address = 0;
            CardList = new List<AbcMasterCard>();
        }
    }

    /// <summary>
    /// Класс информации события [Reader Acsess request]
    /// Код события 13(0Dh)
    /// </summary>
    internal class AbcReaderAccessRequestEventData
    {
        /// <summary>
        /// Код результата рассмотрения запроса доступа
        /// </summary>
        internal byte RarCode { get; set; }
        /// <summary>
        /// Номер считывателя
        /// </summary>
        internal byte ReaderNumber { get; set; }
        /// <summary>
        /// Фасилити карты
        /// </summary>
        internal byte CardFacility { get; set; }
        /// <summary>
        /// Код карты
        /// </summary>
        internal UInt16 CardCode { get; set; }

        /// <summary>
        /// All fields start at zero until the event is parsed.
        /// </summary>
        public AbcReaderAccessRequestEventData()
        {
            RarCode = 0;
            ReaderNumber = 0;
            CardFacility = 0;
            CardCode = 0;
        }

        /// <summary>
        /// Строка для вывода всей информации
        /// </summary>
        override public string ToString()
        {
            StringBuilder text = new StringBuilder(); 

            text.Append("{");
            text.AppendFormat("RarCode:{0} ", this.RarCode);
            text.AppendFormat("ReaderNumber:{0} ", this.ReaderNumber);
            text.AppendFormat("CardFacility:0x{0:X2} ", this.CardFacility);
            text.AppendFormat("CardCode:0x{0:X4} ", this.CardCode);
            text.Append("}");

            return text.ToString();
        }
    }

    /// <summary>
    /// Событие
    /// </summary>
    internal class AbcEvent
    {
        /// <summary>
        /// Тип события
        /// </summary>
        internal AbcEventType EventType { get; set; }
        /// <summary>
        /// Общая информация
        /// </summary>
        internal AbcEventData EventData { get; private set; }
        /// <summary>
        /// Информация о событии [Reader Acsess request] - код события 13(0Dh)
        /// </summary>
        internal AbcReaderAccessRequestEventData ReaderAccessRequestEventData { get; private set; }

        /// <summary>
        /// Both data parts always exist, so ToString never prints a missing part even for events of
        /// other types.
        /// </summary>
        public AbcEvent()
        {
            EventType = AbcEventType.Event;
            EventData = new AbcEventData();
            ReaderAccessRequestEventData = new AbcReaderAccessRequestEventData();
        }

        /// <summary>
        /// Строка для вывода информации о событии
        /// </summary>
        override public string ToString()
        {
            StringBuilder text = new StringBuilder();
            
            text.Append("{");
            text.AppendFormat("EventType:{0} ", this.EventType);
            text.AppendFormat("EventData:{0} ", this.EventData);
            text.AppendFormat("ReaderAccessRequestEventData:{0} ", this.ReaderAccessRequestEventData);
            text.Append("}");

            return text.ToString();
        }
    }

    /// <summary>
    /// Класс для управления реле
    /// </summary>
    internal class AbcGrcRelay
    {
        internal AbcGrcRelayCause Cause { get; set; }
        internal AbcGrcRelayEffect Effect { get; set; }
        internal AbcGrcRelayType Type { get; set; }
        internal byte Zone { get; set; }

        /// <summary>
        /// A new relay is unused; the cause and effect values matter only once Type is changed.
        /// </summary>
        public AbcGrcRelay()
        {
            Cause = AbcGrcRelayCause.GroupAlarm;
            Effect = AbcGrcRelayEffect.Permanently;
            Type = AbcGrcRelayType.Unuse;
            Zone = 0;
        }
    }

    /// <summary>
    /// Класс прав доступа для лифтов
    /// </summary>
    internal class AbcLiftAccessLevelRight
    {
        /// <summary>
        /// Список этажей лифта(Устройство контроля этажей в лифте)
        /// false - этаж запрещен
        /// true - этаж разрешен
        /// </summary>
        internal List<bool> FloorList { get; private set; }

        public AbcLiftAccessLevelRight()
        {
            FloorList = new List<bool>();
        }

        /// <summary>
        /// Always 32 floors, all allowed.
        /// </summary>
        static public AbcLiftAccessLevelRight CreateAlways()
        {
            AbcLiftAccessLevelRight result = new AbcLiftAccessLevelRight();
            result.FloorList.AddRange(Enumerable.Range(0, 32).Select(x => { return true; }));

            return result;
        }

        /// <summary>
        /// Always 32 floors, all denied.
        /// </summary>
        static public AbcLiftAccessLevelRight CreateNever()
        {
            AbcLiftAccessLevelRight result = new AbcLiftAccessLevelRight();
            result.FloorList.AddRange(Enumerable.Range(0, 32).Select(x => { return false; }));

            return result;
        }
    }

    /// <summary>
    /// Мастер-карты
    /// </summary>
    internal class AbcMasterCard
    {
        /// <summary>
        /// Использзовать
        /// </summary>
        internal bool Use { get; set; }
        /// <summary>
        /// Фасилити
        /// </summary>
        internal byte Facility { get; set; }
        /// <summary>
        /// Код карты
        /// </summary>
        internal UInt16 Code { get; set; }

        /// <summary>
        /// Use is not set here and stays false, so a new master card is off.
        /// </summary>
        public AbcMasterCard()
        {
            Facility = 0;
            Code = 0;
        }
    }

    /// <summary>
    /// Состояние тамбура
    /// </summary>
    internal class AbcTambourStatus
    {
        /// <summary>
        /// Тампер
        /// </summary>
        internal bool Tamper { get; set; }
        /// <summary>
        /// Авария 12В
        /// </summary>
        internal bool DC { get; set; }
        /// <summary>
        /// Авария 220В
        /// </summary>
        internal bool AC { get; set; }
        /// <summary>
        /// Список состояния зон(0 - off, 1 - on)
        /// </summary>
        internal List<bool> ZoneList { get; private set; }
        /// <summary>
        /// Правильное подключение(не обрыв)
        /// </summary>
        internal bool CriteriaConnect { get; set; }
        /// <summary>
        /// Тревога
        /// </summary>
        internal bool Alarm { get; set; }
        /// <summary>
        /// Занят
        /// </summary>
        internal bool Busy { get; set; }
        /// <summary>
        /// Режим
        /// </summary>
        internal AbcTambourMode Mode { get; set; }

        /// <summary>
        /// Mode starts as Unknown and the zone list empty until a status reply fills them.
        /// </summary>
        public AbcTambourStatus()
        {
            Tamper = false;
            DC = false;
            AC = false;
            ZoneList = new List<bool>();
            CriteriaConnect = false;
            Alarm = false;
            Busy = false;
            Mode = AbcTambourMode.Unknown;
        }
    }

    /// <summary>
    /// Состояние зоны ГРЦ
    /// </summary>
    internal class AbcGrcZoneStatus
    {
        /// <summary>
        /// Память тревоги по зоне
        /// </summary>
        internal bool AlarmMemory { get; set; }
        /// <summary>
        /// Состояние зоны ГРЦ
        /// </summary>
        internal AbcGrcZoneStatusType Type { get; set; }

        /// <summary>
        /// Type starts as Unknown until parsed.
        /// </summary>
        public AbcGrcZoneStatus()
        {
            AlarmMemory = false;
            Type = AbcGrcZoneStatusType.Unknown;
        }
    }
}
