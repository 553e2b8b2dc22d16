namespace abc_2_run.Communication
{
    /// <summary>
    /// Состояние АБС
    /// </summary>
    internal class AbcStatus
    {
        /// <summary>
        /// Режим работы
        /// </summary>
        internal bool Mode { get; set; }

        /// <summary>
        /// Режим корректировки сезонного времени
        /// </summary>
        internal bool AutoCorrectSeasonTime { get; set; }

        /// <summary>
        /// Пожарная тревога
        /// </summary>
        internal bool FireAlarm { get; set; }

        /// <summary>
        /// Зона пожарной сигнализации
        /// </summary>
        internal bool FireSensorZone { get; set; }

        /// <summary>
        /// Трэбл сетевого питания
        /// </summary>
        internal bool AcTrouble { get; set; }

        /// <summary>
        /// Резервное питание
        /// </summary>
        internal bool DcTrouble { get; set; }

        /// <summary>
        /// Охранная зона
        /// </summary>
        internal bool TamperZone { get; set; }

        /// <summary>
        /// Размер буффера
        /// </summary>
        internal byte RamMap { get; set; }

        /// <summary>
        /// Порт событий?
        /// </summary>
        internal ushort UdpPort { get; set; }

        /// <summary>
        /// Id сетевой карты
        /// </summary>
        internal ushort Id { get; set; }

        /// <summary>
        /// Создание объекта
        /// </summary>
        public AbcStatus()
        {
            // RamMap is not set here and keeps its default of zero, like the other numeric fields.
            Mode = false;
            AutoCorrectSeasonTime = false;
            FireAlarm = false;
            FireSensorZone = false;
            AcTrouble = false;
            DcTrouble = false;
            TamperZone = false;
            UdpPort = 0;
            Id = 0;
        }

        /// <summary>
        /// Получение строкового представления
        /// </summary>
        public override string ToString()
        {
            // One-line log form. RamMap is left out of it, so a change to the buffer map cannot be
            // seen in this output.
            System.Text.StringBuilder result = new System.Text.StringBuilder();

            result.Append("{");
            result.AppendFormat("Mode:{0} ", Mode);
            result.AppendFormat("AutoCorrectSeasonTime:{0} ", AutoCorrectSeasonTime);
            result.AppendFormat("FireAlarm:{0} ", FireAlarm);
            result.AppendFormat("FireSensorZone:{0} ", FireSensorZone);
            result.AppendFormat("AcTrouble:{0} ", AcTrouble);
            result.AppendFormat("DcTrouble:{0} ", DcTrouble);
            result.AppendFormat("TamperZone:{0} ", TamperZone);
            // UdpPort and Id print as plain decimal numbers.
            result.AppendFormat("UdpPort:{0} ", UdpPort);
            result.AppendFormat("Id:{0} ", Id);
            result.Append("}");

            return result.ToString();
        }
    }
}
