namespace QuadeDor.keywatcher_run
{
    internal static class KWParams
    {
        // Общие параметры объекта
        internal const string COM_PORT = "_com_port";  // ком-порт
        internal const string USER = "_user";          // пользователь 
        internal const string PIN = "_pin";            // пинкод
        internal const string TIMEOUT = "_timeout";    // таймаут
        /// <summary>
        /// Unlike the other general parameters this name has no leading underscore.
        /// </summary>
        internal const string IS_BLOCKED = "is_blocked";// блокировка
        internal const string NUMBER = "_number";       // последовательный номер подключения платы KeyWatcher
        // Параметры ключей
        internal const string KEY_USER = "user";        // пользователь ключа

    }
}
