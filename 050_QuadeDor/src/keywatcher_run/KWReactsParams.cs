namespace QuadeDor.keywatcher_run
{
    internal static class KWReactsParams
    {
        // Параметры штатных реакций
        internal const string TRANSACTION_ID = "transaction_id"; //транзакция изъятия ключей
        internal const string USER_ID = "user_id";               //ид. пользователь
        internal const string USER_NAME = "user_name";                 //имя пользователя
        internal const string USER_SURNAME = "user_surname";           //фамилия пользователя
        internal const string USER_PATRONYMIC = "user_patronymic";     //отчество пользователя
        internal const string USER_DEPARTMENT = "user_department";     //подразделениепользователя
        internal const string USER_POST = "user_post";                 //должность пользователя
        internal const string USER_IS_LOCKED = "user_is_locked";       //заблокирован
        internal const string USER_EXPIRED = "user_expired";           //день окончания блокировки
        /// <summary>
        /// Holds the number of KEYS.id entries in the request, for example 2 means KEYS.id.1 and
        /// KEYS.id.2 follow.
        /// </summary>
        internal const string KEYS_COUNT = "KEYS.count";       //целое число - количество идентификаторов в запросе
        internal const string KEYS_ID_N = "KEYS.id.{0}";             //ид. ключа

        /// <summary>
        /// Counts only type 1 objects, that is keys, while the next one counts all objects.
        /// </summary>
        internal const string COUNT_KEYS = "count_keys";      //кол-во объектов 1 типа
        internal const string COUNT_OBJECTS = "count_objects"; //кол-во объектов 
    }
}
