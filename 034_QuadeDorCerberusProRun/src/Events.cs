namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// события интеллекта
    /// </summary>
    internal static class Events
    {
        /// <summary>
        /// начало поиска устройств
        /// </summary>
        internal const string SEARCH_DEVICES_START = "SEARCH_DEVICES_START";

        /// <summary>
        /// окончание поиска устройств
        /// </summary>
        internal const string SEARCH_DEVICES_FINISH = "SEARCH_DEVICES_FINISH";

        /// <summary>
        /// поиск устройств
        /// </summary>
        internal const string SEARCH_DEVICES = "SEARCH_DEVICES";

        /// <summary>
        /// процесс поиска устройств
        /// </summary>
        internal const string SEARCH_DEVICES_IN_PROCESS = "SEARCH_DEVICES_IN_PROCESS";

        /// <summary>
        /// подписка состоялась
        /// </summary>
        internal const string SUBSCRIBE_SUCCESS = "SUBSCRIBE_SUCCESS";

        /// <summary>
        /// подписка не состоялась
        /// </summary>
        internal const string SUBSCRIBE_FAIL = "SUBSCRIBE_FAIL";

        /// <summary>
        /// отписка состоялась
        /// </summary>
        internal const string UNSUBSCRIBE_SUCCESS = "UNSUBSCRIBE_SUCCESS";

        /// <summary>
        /// отписка не состоялась
        /// </summary>
        internal const string UNSUBSCRIBE_FAIL = "UNSUBSCRIBE_FAIL";

        /// <summary>
        /// проперти считаны
        /// </summary>
        internal const string READ_PROPERTIES_SUCCESS = "READ_PROPERTIES_SUCCESS";

        /// <summary>
        /// проперти не считаны
        /// </summary>
        internal const string READ_PROPERTIES_FAIL = "READ_PROPERTIES_FAIL";

        /// <summary>
        /// значение установлено
        /// </summary>
        internal const string SET_VALUE_SUCCESS = "SET_VALUE_SUCCESS";

        /// <summary>
        /// значение не установлено
        /// </summary>
        internal const string SET_VALUE_FAIL = "SET_VALUE_FAIL";
    }
}
