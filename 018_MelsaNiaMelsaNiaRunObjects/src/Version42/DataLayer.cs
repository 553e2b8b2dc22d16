/*
 * Holds compile-time constants for column names, name-length limits and two string-valued PIC
 * variants, plus the ReaderState codes, all in the Version42 namespace. Code that builds queries
 * or reads rows by passing these strings must match the stored column text exactly, so editing a
 * string changes which column is addressed.
 */
using System.Data.SQLite;

namespace MelsaNia.MelsaNiaRun.Objects.Version42
{
    /// <summary>
    /// Both values are strings, not integers, so they compare as text and "1" never equals the
    /// number 1.
    /// </summary>
    static class PicVersion
    {
        internal const string SYVOLOR = "1";
        internal const string EWE4 = "2";
    }

    static class ZonesInputsTable
    {
        internal const string ID = "id";
        internal const string ID_STREFY = "id_strefy";
        internal const string ID_URZADZENIA = "id_urzadzenia";
        internal const string NUMER_WEJSCIA = "numerWejscia";
        internal const string AKTYWNY = "aktywny";
        internal const string NAZWA = "nazwa";
        /// <summary>
        /// This is a length limit, not a column name: 128 here and in ZonesOutputsTable, while
        /// ZonesTable allows 64.
        /// </summary>
        internal const int NAME_MAX_LENGTH = 128;
    }

    static class ZonesOutputsTable
    {
        internal const string ID = "id";
        internal const string ID_STREFY = "id_strefy";
        internal const string ID_DEV = "id_dev";
        internal const string ID_OUT = "id_out";
        internal const string TIME_SEC = "time_sec";
        internal const string TYP = "typ";
        internal const string NAZWA = "nazwa";
        internal const string NUMER_WYJSCIA = "numerWyjscia";
        internal const int NAME_MAX_LENGTH = 128;
    }

    static class ZonesTable
    {
        internal const string ID = "id";
        internal const string NAZWA = "nazwa";
        internal const int ZONE_NAME_MAX_LENGTH = 64;
    }

    static class SensorsNasTable
    {
        internal const string ID = "id";
        internal const string NUMER_WEJ = "numerWej";
        internal const string KONF_WEJ = "konfWej";
        internal const string BLOCK_RDR_BITS = "blockRdrBits";
        internal const string ACTION = "action";

        /// <summary>
        /// These three column texts use snake_case, unlike numerWej, konfWej and blockRdrBits
        /// above, so each must be typed exactly as declared.
        /// </summary>
        internal const string ENTRY_DELAY = "entry_delay";
        internal const string EXIT_DELAY = "exit_delay";
        internal const string SENSITIVITY = "sensitivity";
    }

    /// <summary>
    /// The enum is backed by int with explicit values 0 through 14 and no gaps. Casting a stored 7
    /// gives DOOR_CRACKED, while a stored 15 casts without error but matches no named member.
    /// </summary>
    enum ReaderState : int
    {
        LINK_LOST = 0,
        LINK_SET = 1,
        ALARM = 2,
        RELAY_UNLOCK = 3,
        DOOR_OPEN = 4,
        EXIT_BUTTON = 5,
        DOOR_HOLD = 6,
        DOOR_CRACKED = 7,
        DOOR_LOCKED = 8,
        SLUICE_LOCKED = 9,
        READER_TAMPER = 10,
        EMERGENCY_BUTTON = 11,
        UNLOCKED_TO_LONG = 12,
        ZONE_ARMED = 13,
        DURESS = 14
    }
}
