namespace QuadeDor
{
    /// <summary>
    /// Представляет библиотеку событий для формирования списка в журнале событий.
    /// </summary>
    static class NoticeEventExt
    {
        /// <summary>
        /// Метод добавления события в список.
        /// </summary>
        /// <param name="handler">принимает тип класса NoticeEventHandler</param>
        /// <param name="sender">принимает источник сообщения</param>
        /// <param name="message">содержит данные о входящем событии</param>
        internal static void Raise(this NoticeEventHandler handler, object sender, string message)
        {
            // A NoticeEventArgs object is only created when at least one handler is attached.
            if (handler != null)
                handler(sender, new NoticeEventArgs(message));
        }
    }
}
