using System.Collections.Generic;

namespace abc_2_run.Communication
{
    /// <summary>
    /// Конфигурация АБС
    /// </summary>
    internal class AbcConfig
    {
        /// <summary>
        /// Описание пожарного детектора
        /// </summary>
        internal AbcFireSensor FireSensorMode { get; set; }

        /// <summary>
        /// Выбор линии связи
        /// </summary>
        internal AbcUsartLine UsartLine { get; set; }

        /// <summary>
        /// Описание считывателей
        /// </summary>
        internal List<AbcReader> ReaderList { get; set; }

        /// <summary>
        /// Описание лифтов
        /// </summary>
        internal List<AbcLift> LiftList { get; set; }

        /// <summary>
        /// Описание тамбуров
        /// </summary>
        internal List<AbcTambour> TambourList { get; set; }

        /// <summary>
        /// Описание ГРЦ
        /// </summary>
        internal List<AbcGrc> GrcList { get; set; }

        /// <summary>
        /// Описание группы аппаратов прохода
        /// </summary>
        internal AbcGip Gip { get; set; }

        /// <summary>
        /// Описание зоны доступа
        /// </summary>
        internal List<AbcAccessZone> AccessZoneModeList { get; set; }

        /// <summary>
        /// Описание мастер-карт
        /// </summary>
        internal List<AbcMaster> MasterList { get; set; }

        /// <summary>
        /// Описание работы охранных зон на входе в считыватель
        /// </summary>
        internal List<AbcGuardLevel> GuardLevelList { get; set; }

        /// <summary>
        /// Режим корректировки сезонного времени
        /// </summary>
        internal bool? AutoCorrectSeasonTime { get; set; }

        /// <summary>
        /// Создание объекта
        /// </summary>
        public AbcConfig()
        {
            // Every part starts null, so SetConfig sends only what the caller fills in.
            FireSensorMode = null;
            UsartLine = null;
            ReaderList = null;
            LiftList = null;
            TambourList = null;
            GrcList = null;
            Gip = null;
            AccessZoneModeList = null;
            MasterList = null;
            GuardLevelList = null;
            // This is nullable so that "do not change" can be told apart from "turn off".
            AutoCorrectSeasonTime = null;
        }
    }
}
