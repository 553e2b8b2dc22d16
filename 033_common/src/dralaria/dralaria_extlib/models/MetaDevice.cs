namespace dralaria.dralaria_extlib.models
{
    /// <summary>
    /// Схема устройства
    /// </summary>
    public class MetaDevice
    {
        /// <summary>
        /// Версия прошивки
        /// </summary>
        public string Firmware { get; set; }
        /// <summary>
        /// Бренд
        /// </summary>
        public string Brand { get; set; }
        /// <summary>
        /// Модель устройства
        /// </summary>
        public string Model { get; set; }
        /// <summary>
        /// Список поддерживаемых языков
        /// </summary>
        public string[] Culture { get; set; }
        /// <summary>
        /// Корневой юнит
        /// </summary>
        public Unit Root { get; set; }
    }
}
