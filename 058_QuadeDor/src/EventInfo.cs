namespace QuadeDor
{
    /// <summary>
    /// Представляет описание событий из памяти контроллера.
    /// </summary>
    class EventInfo
    {
        /// <summary>
        /// Получает получатель записиID события.
        /// </summary>
        internal EventDestinations Destination { get; private set; }

        /// <summary>
        /// Получает тип записи ID события.
        /// </summary>
        internal ExDataTypes NumberType { get; private set; }

        /// <summary>
        /// Конструктор класс EventInfo
        /// </summary>
        /// <param name="dest">получает получатель записи ID события</param>
        /// <param name="exType">получает тип записи ID события</param>
        internal EventInfo(EventDestinations dest, ExDataTypes exType)
        {
            // Both values are fixed when the object is built, because the setters are private.
            Destination = dest;
            NumberType = exType;
        }
    }
}
