using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace abc_2_run.Communication
{
    /// <summary>
    /// Класс уровня доступа для считывателей и тамбуров
    /// </summary>
    internal class AbcAccessLevel
    {
        /// <summary>
        /// Адрес(Считыватель или Тамбур)
        /// </summary>
        internal byte Address { get; set; }
        /// <summary>
        /// Точки доступа
        /// </summary>
        internal List<AbcAccessPoint> AccessPoints { get; private set; }

        public AbcAccessLevel()
        {
            Address = 0;
            AccessPoints = new List<AbcAccessPoint>();
        }

        /// <summary>
        /// Builds 64 access points, each always allowed with time zone 0.
        /// </summary>
        static public AbcAccessLevel CreateEverywhere(byte address)
        {
            AbcAccessLevel result = new AbcAccessLevel { Address = address };
            result.AccessPoints.AddRange(Enumerable.Range(0, 64).Select(x => { return AbcAccessPoint.CreateAlways(); }));

            return result;
        }

        /// <summary>
        /// Builds 64 access points, each never allowed.
        /// </summary>
        static public AbcAccessLevel CreateNowhere(byte address)
        {
            AbcAccessLevel result = new AbcAccessLevel { Address = address };
            result.AccessPoints.AddRange(Enumerable.Range(0, 64).Select(x => { return AbcAccessPoint.CreateNever(); }));

            return result;
        }
    }

    /// <summary>
    /// Cтруктура, содержашая признаки доступа через точку
    /// </summary>
    internal class AbcAccessPoint
    {
        /// <summary>
        /// Всегда или никогда
        /// </summary>
        internal bool AlwaysOrNever { get; set; }
        /// <summary>
        /// Always - Доступ есть всегда
        /// Never - Доступа нет
        /// </summary>
        internal bool Always { get; set; }
        /// <summary>
        /// Временная зона
        /// </summary>
        internal byte TimeZone { get; set; }

        /// <summary>
        /// Defaults match CreateNever: fixed mode with no access.
        /// </summary>
        public AbcAccessPoint()
        {
            AlwaysOrNever = true;
            Always = false;
            TimeZone = 0;
        }

        /// <summary>
        /// When AlwaysOrNever is true, Always selects access; TimeZone is then left at 0.
        /// </summary>
        static public AbcAccessPoint CreateAlways()
        {
            return new AbcAccessPoint
            {
                AlwaysOrNever = true,
                Always = true,
                TimeZone = 0
            };
        }

        static public AbcAccessPoint CreateNever()
        {
            return new AbcAccessPoint
            {
                AlwaysOrNever = true,
                Always = false,
                TimeZone = 0
            };
        }
    }

    /// <summary>
    /// Класс зоны доступа
    /// </summary>
    internal class AbcAccessZone
    {
        /// <summary>
        /// Включить/Выключить
        /// </summary>
        internal bool On { get; set; }
        /// <summary>
        /// Режим присутствия
        /// </summary>
        internal bool PresentMode { get; set; }
        /// <summary>
        /// Номер списка таблицы мастер карт
        /// </summary>
        internal byte NumberMasterList { get; set; }

        public AbcAccessZone()
        {
            On = false;
            PresentMode = false;
            NumberMasterList = 0;
        }
    }

    /// <summary>
    /// Карта
    /// </summary>
    internal class AbcCard
    {
        /// <summary>
        /// Номер фасилити
        /// </summary>
        internal byte Facility { get; set; }
        /// <summary>
        /// Код карты
        /// </summary>
        internal UInt16 Code { get; set; }
        /// <summary>
        /// Признак установки последней даты
        /// при автоматическом обновлении таблицы карт
        /// </summary>
        internal bool UseLastDate { get; set; }
        /// <summary>
        /// Гостевая
        /// </summary>
        internal bool Guest { get; set; }
        /// <summary>
        /// Утеряна
        /// </summary>
        internal bool Lost { get; set; }
        /// <summary>
        /// Признак разрешения пересечения границ зон
        /// </summary>
        internal bool Antipassback { get; set; }
        /// <summary>
        /// Признак доступа всегда
        /// </summary>
        internal bool Always { get; set; }
        /// <summary>
        /// Активная или нет
        /// </summary>
        internal bool Active { get; set; }
        /// <summary>
        /// Признак включения нового режима(Красной/Белой) для ГРЦ
        /// </summary>
        internal bool GrcBriefProcedure { get; set; }
        /// <summary>
        /// Уровень доступа
        /// </summary>
        internal byte AccessLevel { get; set; }
        /// <summary>
        /// Текущая зона
        /// </summary>
        internal byte CurrentZone { get; set; }
        /// <summary>
        /// Код типа Pin-код
        /// </summary>
        internal string PinCode { get; set; }
        /// <summary>
        /// Уровень доступа для лифтов
        /// </summary>
        internal byte LiftAccessLevel { get; set; }
        /// <summary>
        /// Дата
        /// </summary>
        internal DateTime LastDate { get; set; }
        /// <summary>
        /// Уровень охраны
        /// </summary>
        internal byte CardGuardLevel { get; set; }

        /// <summary>
        /// LastDate starts at DateTime.MinValue and PinCode empty; UseLastDate is false so the date
        /// is not marked as set.
        /// </summary>
        public AbcCard()
        {
            Facility = 0;
            Code = 0;
            UseLastDate = false;
            Guest = false;
            Lost = false;
            Antipassback = false;
            Always = false;
            Active = false;
            GrcBriefProcedure = false;
            AccessLevel = 0;
            CurrentZone = 0;
            PinCode = String.Empty;
            LiftAccessLevel = 0;
            LastDate = DateTime.MinValue;
            CardGuardLevel = 0;
        }
    }

    /// <summary>
    /// Расписание
    /// </summary>
    internal class AbcDaySchedule
    {
        ///<summary>Адрес</summary>
        internal byte Address { get; set; }
        /// <summary>
        /// Интервалы
        /// </summary>
        internal List<AbcInterval> Intervals { get; private set; }

        public AbcDaySchedule()
        {
            Address = 0;
            Intervals = new List<AbcInterval>();
        }

        /// <summary>
        /// Intervals are joined with spaces using each interval's own ToString.
        /// </summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            
            text.Append("{");
            text.AppendFormat("Address:{0} ", this.Address);
            text.AppendFormat("Intervals:[{0}]", string.Join(" ", this.Intervals));
            text.Append("}");

            return text.ToString();
        }
    }
}
