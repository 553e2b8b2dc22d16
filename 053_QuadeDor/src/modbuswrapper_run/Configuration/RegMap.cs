namespace QuadeDor.modbuswrapper_run.Configuration
{
    /// <summary>
    /// Конфигурация карты регистров.
    /// </summary>
    public class RegMap
    {
        /// <summary>
        /// Перечень holding-регистров.
        /// </summary>
        public Register[] holdings { get; set; }
        /// <summary>
        /// Перечень input-регистров.
        /// </summary>
        public Register[] inputs { get; set; }
        /// <summary>
        /// Перечень discret-регистров.
        /// </summary>
        public Register[] discrets { get; set; }
        /// <summary>
        /// Перечень coil-регистров.
        /// </summary>
        public Register[] coils { get; set; }
    }
}
