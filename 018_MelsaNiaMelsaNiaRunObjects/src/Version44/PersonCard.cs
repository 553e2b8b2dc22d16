/*
 * Column names for the person, access-level, timezone, schedule, shift and holiday tables. An
 * access-level item holds an AccessLevelId, ReaderAddress and TimezoneId together with per-item
 * flags. AxxPerson2AccessLevelTable holds PersonId and AccessLevelId with its own Begin and End,
 * separate from the Begin and End in AxxPersonTable.
 */
using MelsaNia.MelsaNiaRun.Objects.Version42;
using System.Data.SQLite;
using System.Net.NetworkInformation;

namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    static class AxxAccessLevelTable
    {
        internal const string Name = "Name";
    }

    static class AxxWeekScheduleItemTable
    {
        internal const string TimezoneId = "TimezoneId";
        internal const string Begin = "Begin";
        internal const string End = "End";
        /// <summary>
        /// Begin, End and Days are three separate columns of one schedule item, next to its
        /// TimezoneId.
        /// </summary>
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
        /// The constant is upper-case NAME, unlike AxxAccessLevelTable.Name, but both hold "Name".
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
        /// UseGlobalAntipassback holds the text UserGlobalAntipassback, and the column is addressed
        /// by that text, not by the constant name.
        /// </summary>
        internal const string UseGlobalAntipassback = "UserGlobalAntipassback";
        /// <summary>
        /// The five PermmisionTo columns share that exact prefix, while PermissionKe is spelled
        /// with one m and ss; match each as written.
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
        /// The text here is lower-case id, while AxxPersonTable.Id holds "Id".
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
