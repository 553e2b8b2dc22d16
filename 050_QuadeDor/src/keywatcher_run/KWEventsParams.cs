namespace QuadeDor.keywatcher_run
{
    internal static class KWEventsParams
    {
        // Параметры событий (no.1)
        internal const string TRANSACTION_ID = "transaction_id"; //ид. транзакции
        /// <summary>
        /// These names match the reaction parameter names, so one value set can serve both.
        /// </summary>
        internal const string USER_ID = "user_id";               //ид. пользователя
        internal const string USER_NAME = "user_name";                 //имя пользователя
        internal const string USER_SURNAME = "user_surname";           //фамилия пользователя
        internal const string USER_PATRONYMIC = "user_patronymic";     //отчество пользователя
        internal const string USER_DEPARTMENT = "user_department";     //подразделениепользователя
        internal const string USER_POST = "user_post";                 //должность пользователя
        internal const string USER_IS_LOCKED = "user_is_locked";       //заблокирован
        internal const string USER_EXPIRED = "user_expired";           //день окончания блокировки
        internal const string USER_IS_EXPIRED = "user_is_expired";     //истекло действие пользователя
        /// <summary>
        /// Holds how many numbered KEYS entries follow.
        /// </summary>
        internal const string KEYS_COUNT = "KEYS.count";
        /// <summary>
        /// Per-key parameter names are built with string.Format, n being the key number on the
        /// board, 1 or 2; for example key 2 gives "KEYS.id.2".
        /// </summary>
        internal const string KEYS_ID_N = "KEYS.id.{0}";             //ид. ключа (n - номер ключа на плате 1 или 2)
        internal const string KEYS_NAME_N = "KEYS.name.{0}";         //название (n - номер ключа на плате 1 или 2)
        internal const string KEYS_INVENTORY_N = "KEYS.inventory.{0}";//инвентарный номер (n - номер ключа на плате 1 или 2)
        internal const string KEYS_ACCESS_N = "KEYS.access.{0}";     //разрешен (n - номер ключа на плате 1 или 2)
        /// <summary>
        /// Names the key-removal transaction whose earlier event should be deleted.
        /// </summary>
        internal const string DELETE_PREVIOUS = "delete_previous";   //ид. транзакции выемки ключа для удаления

        // Аналоговые датчики (no.2)
        internal const string ANALOG_COUNT = "ANALOG.count";         //количество датчиков
        /// <summary>
        /// Formatted like the KEYS names; for example sensor 3 gives "ANALOG.name.3".
        /// </summary>
        internal const string ANALOG_NAME_N = "ANALOG.name.{0}";     //наименование датчика (n - номер датчика)
        internal const string ANALOG_VALUE_N = "ANALOG.value.{0}";   //значение (n - номер датчика)

    }
}
