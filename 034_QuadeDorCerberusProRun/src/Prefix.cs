namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// префиксы идентификаторов
    /// </summary>
    internal static class Prefix
    {
        /// <summary>
        /// префикс для объекта панели
        /// </summary>
        internal const string SV_PANEL = "SV_PANEL";

        /// <summary>
        /// префикс для объекта панели
        /// </summary>
        internal const string LZ_PANEL = "LZ_PANEL";

        /// <summary>
        /// префикс для объекта области
        /// </summary>
        internal const string SV_AREA_FIRE_DETECTION = "SV_AREA_FIRE_DETECTION";

        /// <summary>
        /// префикс для объекта области
        /// </summary>
        internal const string LZ_AREA_FIRE_DETECTION = "LZ_AREA_FIRE_DETECTION";

        /// <summary>
        /// префикс для объекта шлейфа
        /// </summary>
        internal const string SV_SECTION = "SV_SECTION";

        /// <summary>
        /// префикс для объекта шлейфа
        /// </summary>
        internal const string LZ_SECTION = "LZ_SECTION";

        /// <summary>
        /// префикс для объекта зоны
        /// </summary>
        internal const string SV_ZONE = "SV_ZONE";

        /// <summary>
        /// префикс для объекта зоны
        /// </summary>
        internal const string LZ_ZONE = "LZ_ZONE";

        /// <summary>
        /// префикс для объекта датчика
        /// </summary>
        internal const string SV_SENSOR = "SV_SENSOR";

        /// <summary>
        /// префикс для объекта датчика
        /// </summary>
        internal const string LP_SENSOR = "LP_SENSOR";

        /// <summary>
        /// префикс для объекта команд
        /// </summary>
        internal const string SV_BACNET_BLOCK_CMD = "SV_BACNET_BLOCK_CMD";
    }
}
