namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// типы объектов
    /// </summary>
    internal static class ObjectType
    {
        /// <summary>
        /// интеллект система
        /// </summary>
        internal const string CERBERUSPRO = "CERBERUSPRO";

        /// <summary>
        /// интеллект устройство
        /// </summary>
        internal const string DEVICE = "CERBERUSPRO_DEVICE";

        /// <summary>
        /// панель
        /// </summary>
        internal const string PANEL = "CERBERUSPRO_PANEL";

        /// <summary>
        /// область
        /// </summary>
        internal const string AREA_FIRE_DETECTION = "CERBERUSPRO_AREA_FIRE_DETECTION";

        /// <summary>
        /// section
        /// </summary>
        internal const string SECTION = "CERBERUSPRO_SECTION";

        /// <summary>
        /// zone
        /// </summary>
        internal const string ZONE = "CERBERUSPRO_ZONE";

        /// <summary>
        /// sensor
        /// </summary>
        internal const string SENSOR = "CERBERUSPRO_SENSOR";
    }
}
