namespace QuadeDor.modbuswrapper_run.Configuration
{
    /// <summary>
    /// Конфигурация отдельного регистра.
    /// </summary>
    public class Register
    {
        /// <summary>
        /// Имя.
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// Адрес регистра.
        /// </summary>
        public int address { get; set; }
        /// <summary>
        /// Флаг необходимости обновлять данные в модуле.
        /// </summary>
        public bool update { get; set; }
    }
}
