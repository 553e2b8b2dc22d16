namespace abc_2_run.Communication
{
    /// <summary>
    /// Описание тамбура
    /// </summary>
    internal class AbcTambour
    {
        /// <summary>
        /// 0 - линия 0, 1 - линия 1
        /// </summary>
        internal bool Line1 { get; set; }

        /// <summary>
        /// 0 - реагирует на пожарный детектор, 1 - игнорирует пожарный детектор
        /// </summary>
        internal bool IgnoreFireSensor { get; set; }

        /// <summary>
        /// 0 - не используется, 1 - используется
        /// </summary>
        internal bool Use { get; set; }

        /// <summary>
        /// Создание объекта
        /// </summary>
        public AbcTambour()
        {
            // Defaults describe an unused airlock on line 0 that obeys the fire detector.
            Line1 = false;
            IgnoreFireSensor = false;
            Use = false;
        }
    }
}
