/*
 * Declares ActiveState and the Axx table column names inside Version45. The class names and
 * strings are the same as in Version44, but these are distinct types in their own namespace, and
 * this file imports no other namespace.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45
{
    enum ActiveState
    {
        /// <summary>
        /// UNKNOWN is -1, and the following members count up implicitly, giving INACTIVE 0, ACTIVE
        /// 1 and BLOCKED 2.
        /// </summary>
        UNKNOWN = -1,
        INACTIVE,
        ACTIVE,
        BLOCKED
    };

    static class AxxAccessLevelTable
    {
        internal const string Name = "Name";
    }

    static class AxxWeekScheduleItemTable
    {
        internal const string TimezoneId = "TimezoneId";
        internal const string Begin = "Begin";
        internal const string End = "End";
        internal const string Days = "Days";
    }

    static class AxxShiftWorkItemTable
    {
        internal const string TimezoneId = "TimezoneId";
    }

    static class AxxHolidayTable
    {
        internal const string Day = "Day";
    }

    static class AxxTimezoneTable
    {
        /// <summary>
        /// NAME is upper case, unlike AxxAccessLevelTable.Name, yet both hold "Name".
        /// </summary>
        internal const string NAME = "Name";
    }

    static class AxxAccessLevelItemTable
    {
        internal const string AccessLevelId = "AccessLevelId";
        internal const string ReaderAddress = "ReaderAddress";
        internal const string TimezoneId = "TimezoneId";
        internal const string UseLocalAntipassback = "UseLocalAntipassback";
        internal const string CardType = "CardType";
        internal const string UsePinCard = "UsePinCard";
        /// <summary>
        /// UseGlobalAntipassback holds the text UserGlobalAntipassback, and that text is what the
        /// column is addressed by.
        /// </summary>
        internal const string UseGlobalAntipassback = "UserGlobalAntipassback";
        /// <summary>
        /// The PermmisionTo columns share that exact prefix, while PermissionKe uses ss; match each
        /// as written.
        /// </summary>
        internal const string PermmisionToOpenLockPermanently = "PermmisionToOpenLockPermanently";
        internal const string PermmisionToCloseLockIfOpen = "PermmisionToCloseLockIfOpen";
        internal const string PermmisionToArmZone = "PermmisionToArmZone";
        internal const string PermmisionToDisarmZone = "PermmisionToDisarmZone";
        internal const string PermmisionToPassThroughTheBlockedReader = "PermmisionToPassThroughTheBlockedReader";
        internal const string PermissionKe = "PermissionKe";
    }

    static class AxxPerson2AccessLevelTable
    {
        /// <summary>
        /// The text is lower-case id, while AxxPersonTable.Id holds "Id".
        /// </summary>
        internal const string Id = "id";
        internal const string AccessLevelId = "AccessLevelId";
        internal const string PersonId = "PersonId";
        internal const string Begin = "Begin";
        internal const string End = "End";
    }

    static class AxxPersonTable
    {
        internal const string Id = "Id";
        internal const string Begin = "Begin";
        internal const string End = "End";
        internal const string PinCode = "PinCode";
        /// <summary>
        /// PassMode holds lower-case passMode, unlike its capitalized neighbours.
        /// </summary>
        internal const string PassMode = "passMode";
        internal const string AccessCode = "AccessCode";
    }
}
