namespace abc_2_run.Communication
{
    /// <summary>
    /// Описание лифта
    /// </summary>
    internal class AbcLift
    {
        /// <summary>
        /// 0 - лифт не используется, 1 - используется
        /// </summary>
        internal bool Use { get; set; }

        /// <summary>
        /// 0 - линия 0, 1 - линия 1
        /// </summary>
        internal bool Line1 { get; set; }

        /// <summary>
        /// 0 - реагирует на пожарный детектор, 1 - игнорирует пожарный детектор
        /// </summary>
        internal bool IgnoreFireSensor { get; set; }

        /// <summary>
        /// Безопасное время блокировки аппаратов прохода
        /// </summary>
        internal byte UnlockTime { get; set; }

        /// <summary>
        /// Создание объекта
        /// </summary>
        public AbcLift()
        {
            // Defaults describe an unused lift on line 0 that obeys the fire detector and has an
            // unlock time of zero.
            Use = false;
            Line1 = false;
            IgnoreFireSensor = false;
            UnlockTime = 0;
        }
    }
}
