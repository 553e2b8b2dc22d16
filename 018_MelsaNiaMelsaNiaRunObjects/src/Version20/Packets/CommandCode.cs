namespace MelsaNia.MelsaNiaRun.Objects.Version20.Packets
{
    #region Enums

    /// <summary>
    /// Dostepne dla oprogramowania i karty czytnika wew. komendy
    /// </summary>
    internal enum CommandCode
    {
        /// <summary>
        /// The values are wire command numbers, and SET_DATE_TIME equals 27 despite its position in
        /// the list.
        /// </summary>
        GET_FIRMWARE_VERSION = 17,
        GET_INPUT_STATES = 28,
        SET_DATE_TIME = 27,
        DEC = 29,
        GET_READER_STATES = 30,
        CHANGE_ONLINE_MODE = 31,
        GET_INFO = 32,
        RESTART = 33,
        READER_UPDATE = 34,
        MANAGE_OUTPUT = 35
    }

    #endregion Enums
}
