namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// параметры бакнета
    /// </summary>
    internal static class BacnetParams
    {
        /// <summary>
        /// тип бакнет объекта
        /// </summary>
        internal const string ID_TYPE = "_object_id_type";

        /// <summary>
        /// идентификатор объекта бакнет
        /// </summary>
        internal const string ID_INSTANCE = "_object_id_instance";

        /// <summary>
        /// описание
        /// </summary>
        internal const string DESCRIPTION = "_object_descr";

        /// <summary>
        /// имя
        /// </summary>
        internal const string NAME = "_object_name";

        /// <summary>
        /// метка устройства бакнета
        /// </summary>
        internal const string DEVICE_ID = "_device_id";

        /// <summary>
        /// флаг, что нужно отслеживать состояние
        /// </summary>
        internal const string SUBSCRIBE = "_subscribe";

        /// <summary>
        /// интеллект не должен обновлять имена
        /// </summary>
        internal const string DO_NOT_UPDATE_NAMES = "_do_not_update_names";

        /// <summary>
        /// ид командного объекта
        /// </summary>
        internal const string COMMAND_ID_INSTANCE = "_command_id_instance";

        /// <summary>
        /// тип командного объекта
        /// </summary>
        internal const string COMMAND_ID_TYPE = "_command_id_type";
    }
}
