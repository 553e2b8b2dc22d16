namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    /// <summary>
    /// Kody komend na porcie upd w wątku Receiver
    /// </summary>
    internal enum CommandCode
    {
        /// <summary>
        /// Pozyskanie stanów wejść sterownika
        /// </summary>
        GET_INPUT_STATES = 28,

        /// <summary>
        /// Ustawienie daty i czasu
        /// </summary>
        SET_DATE_TIME = 27,

        /// <summary>
        /// Funkcja deprecjonowana nieużywana
        /// </summary>
        DEC = 29,

        /// <summary>
        /// Komenda zwracajaca informacje na temat stanu czytników
        /// </summary>
        GET_READER_STATES = 30,

        /// <summary>
        /// Włączenie trybu online, czyli sterownik cyklicznie nagłasza stan czytników
        /// </summary>
        ONLINE_MODE = 31,

        /// <summary>
        /// Komenda, dzieki ktorej mozemy wymusic restart sterownika
        /// </summary>
        RESTART = 33,

        /// <summary>
        /// Komenda, ktora pozwala na zasymulowanie zbliżenia karty wartością przesłaną
        /// </summary>
        EMULATE_PASS = 34,

        /// <summary>
        /// Wysterowanie wyjścia
        /// </summary>
        MANAGE_OUTPUT = 35,

        /// <summary>
        /// Odczyt bajta statusu sterownika
        /// </summary>
        READ_STATUS_BYTE = 36,

        /// <summary>
        /// Skasowanie bajta statusu sterownika
        /// </summary>
        CLEAR_STATUS_BYTE = 37,

        /// <summary>
        /// Skasowanie alarmu na czytniku
        /// </summary>
        CLEAR_ALARMS = 38,

        /// <summary>
        /// Otrzymanie informacji na temat wersji kompilacji oraz daty kompilacji
        /// </summary>
        GET_PC_INFO = 39,

        /// <summary>
        /// Komenda ktora zwraca informacje na temat temperatury panujacej we wnetrzu urzadzenia oraz wewnatrz procesora
        /// </summary>
        GET_ENVIRONMENTAL_INFO = 40,

        /// <summary>
        /// Code 41 is listed without a description.
        /// </summary>
        GET_IAS_STATUS = 41,

        /// <summary>
        /// Komenda zwracajaca informacje na temat stanu elewatora (czytnika konone)
        /// </summary>
        GET_KONE_CONTR_STATES = 43,

        /// <summary>
        /// Rozłaczenie sterownika z kontrolerami
        /// </summary>
        DISCONNECT_WITH_CONTROLLERS = 44,

        /// <summary>
        /// Odlaczenie sterownika na przestrzeni kilku minut
        /// </summary>
        DELAY_DISCONNECT = 46,

        /// <summary>
        /// Code 48. Values are sent on the wire, so they must stay as listed.
        /// </summary>
        READER_UPDATE = 48,
    }
}
