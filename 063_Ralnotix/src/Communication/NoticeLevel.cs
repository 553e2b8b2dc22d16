/*
 * Severity levels for notices, chosen by the RaiseInfo, RaiseWarn and RaiseError helpers.
 */
namespace Ralnotix.Communication
{
    internal enum NoticeLevel
    {
        Info,
        Warn,
        Error
    }
}
