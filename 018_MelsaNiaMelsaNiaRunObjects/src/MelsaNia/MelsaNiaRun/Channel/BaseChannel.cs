namespace MelsaNia.MelsaNiaRun.Channel
{
    /// <summary>
    /// Transport abstraction; implementations wrap their errors in ChannelException.
    /// </summary>
    internal abstract class BaseChannel
    {
        internal abstract class ChannelSettings
        {
        }

        /// <summary>
        /// Each implementation requires its own settings subtype.
        /// </summary>
        internal abstract ChannelSettings Settings { get; set; }

        /// <summary>
        /// Флаг того, что что-то для чтения уже сейчас есть.
        /// </summary>
        internal abstract bool SomethingToRead { get; }

        /// <summary>
        /// Флаг того, что канал связи открыт.
        /// </summary>
        internal abstract bool Connected { get; }

        /// <summary>
        /// Открытие канала на прием и передачу.
        /// </summary>
        /// <param name="connectionTimeout">Таймаут подключения в секундах</param>
        /// <exception cref="ChannelException">
        /// Туту происходит когда что-то пошло не так.
        /// </exception>
        internal abstract void Open(int connectionTimeout);

        /// <summary>
        /// Закрываем канал от приема и передачи данных.
        /// </summary>
        internal abstract void Close();

        /// <summary>
        /// Запись данных в канал связи.
        /// </summary>
        /// <param name="buffer">Где брать данные для отправки.</param>
        /// <param name="start">С какой позиции берем.</param>
        /// <param name="count">Сколько берем.</param>
        /// <exception cref="ChannelException">
        /// Туту происходит когда что-то пошло не так (канал закрыт и т.п.).
        /// </exception>
        internal abstract void Write(byte[] buffer, int start, int count);

        /// <summary>
        /// Чтение данных из порта.
        /// </summary>
        /// <param name="buffer">В какой буфер записывать данные.</param>
        /// <param name="start">С какой позиции в буфере.</param>
        /// <param name="count">Сколько прочитать.</param>
        /// <exception cref="ChannelException">
        /// Туту происходит когда что-то пошло не так (канал закрыт и т.п.).
        /// </exception>
        internal abstract void Read(byte[] buffer, int start, int count);

        /// <summary>
        /// Чтение одного байта из порта.
        /// </summary>
        /// <returns>-1 если данных больше нет.</returns>
        /// <exception cref="ChannelException">
        /// Туту происходит когда что-то пошло не так (канал закрыт и т.п.).
        /// </exception>
        internal abstract int ReadByte();
    }
}
