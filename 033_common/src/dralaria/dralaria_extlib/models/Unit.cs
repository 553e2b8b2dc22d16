namespace dralaria.dralaria_extlib.models
{
    /// <summary>
    /// Общая схема устройства
    /// </summary>
    public class Unit
    {
        /// <summary>
        /// Идентификатор юнита
        /// </summary>
        public string Uid { get; set; }

        /// <summary>
        /// Внутренний тип юнита
        /// </summary>
        public string InternalType { get; set; }

        /// <summary>
        /// Локализованный тип юнита
        /// </summary>
        public string LocalizedInternalType { get; set; }

        /// <summary>
        /// Отображаемое имя юнита
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Тип юнита
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Статус юнита
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// Список свойств юнита
        /// </summary>
        public Param[] Properties { get; set; }

        /// <summary>
        /// Список дочерних юнитов
        /// </summary>
        public Unit[] Units { get; set; }
    }
}
