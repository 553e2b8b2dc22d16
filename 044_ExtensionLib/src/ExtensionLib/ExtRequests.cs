namespace ExtensionLib
{
    /// <summary>
    /// Определения пользовательских запросов бэк-плагина от клиента
    /// </summary>
    static class ExtRequests
    {
        /// <summary>
        /// GET_PERSON_FINGERS
        /// </summary>
        internal const string GET_PERSON_FINGERS = "GET_PERSON_FINGERS";
    }
}
