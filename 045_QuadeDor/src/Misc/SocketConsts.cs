namespace QuadeDor.Misc
{
    /// <summary>
    /// Negative return codes of SocketWorker.Send, kept apart from any byte count, which is never
    /// negative.
    /// </summary>
    class SocketConsts
    {
        /// <summary>
        /// Отсутствие соединения с сервером.
        /// </summary>
        internal const int NO_CONNECTION = -2;
        /// <summary>
        /// Ошибка отправки сообщения.
        /// </summary>
        internal const int ERROR = -1;
    }
}
