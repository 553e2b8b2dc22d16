namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
    /// <summary>
    /// Reader states with fixed numbers that travel between the tool and the controller. Don't
    /// renumber them.
    /// </summary>
    internal enum ReaderState
    {
        /// <summary>
        /// Brak łączności z czytnikiem
        /// </summary>
        LINK_LOST = 0,

        /// <summary>
        /// Połączenie z czytnikiem ustanowione (tylko w funkcji getReadersStates)
        /// </summary>
        LINK_SET = 1,

        /// <summary>
        /// Alarm na czytniku (sabotaż lub ktoś chwyta za klamkę bez prawa dostępu)
        /// </summary>
        ALARM = 2,

        /// <summary>
        /// Zamek otwarty przez za uprawnioną osobę
        /// </summary>
        RELAY_UNLOCK = 3,

        /// <summary>
        /// Drzwi otwarte
        /// </summary>
        DOOR_OPEN = 4,

        /// <summary>
        /// Wyjście
        /// </summary>
        EXIT_BUTTON = 5,

        /// <summary>
        /// Drzwi przystawione
        /// </summary>
        DOOR_HOLD = 6,

        /// <summary>
        /// Drzwi dawnoane (uchylone)
        /// </summary>
        DOOR_CRACKED = 7,

        /// <summary>
        /// Zamek zamknięty
        /// </summary>
        DOOR_LOCKED = 8,

        /// <summary>
        /// Śluza zamknięta
        /// </summary>
        SLUICE_LOCKED = 9,

        /// <summary>
        /// Sabotaż na czytniku
        /// </summary>
        READER_TAMPER = 10,

        /// <summary>
        /// Awaryjne wyjście
        /// </summary>
        EMERGENCY_BUTTON = 11,

        /// <summary>
        /// zamek otwarty do długo, przy zbliżeniu uprawnionej karty
        /// </summary>
        UNLOCKED_TO_LONG = 12,
    }
}
