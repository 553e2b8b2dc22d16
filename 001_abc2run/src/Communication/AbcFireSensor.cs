namespace abc_2_run.Communication
{
    /// <summary>
    /// Описание пожарного детектора
    /// </summary>
    internal class AbcFireSensor
    {
        /// <summary>
        /// 0 - не использовать, 1 - использовать
        /// </summary>
        internal bool Use { get; set; }

        /// <summary>
        /// 0 - сухой контакт нормально закрытый, 1 - нормально разомкнутый
        /// </summary>
        internal bool NormalyOpen { get; set; }

        /// <summary>
        /// 0 - нельзя снимать с пожарной тревоги вручную, 1 - можно
        /// </summary>
        internal bool DeactivateByOperator { get; set; }

        /// <summary>
        /// 0 - разблокировка выполняется все подчиненными системами, 
        /// 1 - может быть разблокрорована только одна подчиненная система за такт
        /// </summary>
        internal bool UnlockIndividually { get; set; }

        /// <summary>
        /// Создание объекта
        /// </summary>
        public AbcFireSensor()
        {
            // Every flag starts false, so a sensor object sent unchanged leaves the fire detector
            // unused, normally closed, locked against operator reset and unlocking all subsystems
            // at once.
            Use = false;
            NormalyOpen = false;
            DeactivateByOperator = false;
            UnlockIndividually = false;
        }
    }
}
