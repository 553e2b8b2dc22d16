/*
 * Declares the Version44 entity, zone, sensor and PIC constants plus ReaderState. These types
 * share their names with the Version42 types imported above. C# resolves a type declared in the
 * enclosing namespace before one brought in by a using directive, so inside Version44 these names
 * mean the declarations here. The two sets remain distinct types, and turning a
 * Version42.ReaderState into this ReaderState needs an explicit cast.
 */
using MelsaNia.MelsaNiaRun.Objects.Version42;
using System.Data.SQLite;

namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    static class EntityTable
    {
        /// <summary>
        /// Id starts with a capital letter, unlike the lower-case id of every other table in this
        /// file, and the text must match as written.
        /// </summary>
        internal const string ID = "Id";
        internal const string TAG = "tag";
    }

    static class PicVersion
    {
        /// <summary>
        /// These are string values, so a variant is compared as "1" or "2" text.
        /// </summary>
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
        /// This is a length limit of 128, not a column name; ZonesTable below uses 64 for its name.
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
        /// These three columns use snake_case, unlike the camelCase columns above them.
        /// </summary>
        internal const string ENTRY_DELAY = "entry_delay";
        internal const string EXIT_DELAY = "exit_delay";
        internal const string SENSITIVITY = "sensitivity";
    }

    /// <summary>
    /// Values 0 through 14 are explicit and contiguous; any other int still casts to this type but
    /// matches no named member.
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
