namespace abc_2_run.Communication
{
    /// <summary>
    /// Описание считывателя
    /// </summary>
    internal class AbcReader
    {
        /// <summary>
        /// Адрес считывателя? 0 - 8  
        /// </summary>
        internal byte Address { get; set; }

        /// <summary>
        /// 0 - не используется, 1 - используется
        /// </summary>
        internal bool Use { get; set; }

        /// <summary>
        /// 0 - не деактивировать гостевые карты, 1 - деактивировать
        /// </summary>
        internal bool DeactivateCardGuest { get; set; }

        /// <summary>
        /// 0 - контролировать двойной проход, 1 - не контролировать двойной проход
        /// </summary>
        internal bool AntipassbackIgnore { get; set; }

        /// <summary>
        /// 0 - линия 0, 1 - линия 1
        /// </summary>
        internal bool Line1 { get; set; }

        /// <summary>
        /// 0 - реагирует на пожарный детектор, 1 - игнорирует пожарный детектор
        /// </summary>
        internal bool IgnoreFireSensor { get; set; }

        /// <summary>
        /// 0 - обычный считыватель, 1 - считыватель режима "тамбур"
        /// </summary>
        internal bool Tambour { get; set; }

        /// <summary>
        /// Зона входа
        /// </summary>
        internal byte InsideZone { get; set; }

        /// <summary>
        /// Зона выхода
        /// </summary>
        internal byte OutsideZone { get; set; }

        /// <summary>
        /// Количество секунд открытого состояния аппарата прохода после считывания карты
        /// </summary>
        internal byte UnlockTime { get; set; }

        /// <summary>
        /// Время с момента разблокировки аппарата прохода до обнаружения прохода
        /// </summary>
        internal byte PassageTime { get; set; }

        /// <summary>
        /// Создание объекта
        /// </summary>
        public AbcReader()
        {
            // All fields start at zero or false: address 0, reader unused, line 0, zones 0 and
            // both timers 0 seconds, so each field that matters must be set before upload.
            Address = 0;
            Use = false;
            DeactivateCardGuest = false;
            AntipassbackIgnore = false;
            Line1 = false;
            IgnoreFireSensor = false;
            Tambour = false;
            InsideZone = 0;
            OutsideZone = 0;
            // UnlockTime and PassageTime are bytes, so neither can exceed 255 seconds.
            UnlockTime = 0;
            PassageTime = 0;
        }
    }
}
