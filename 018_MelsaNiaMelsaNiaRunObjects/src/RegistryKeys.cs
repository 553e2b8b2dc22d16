/*
 * Two registry key names in lower snake_case, each value matching its constant name.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal static class RegistryKeys
    {
        internal const string EVENT_FORWARDING = "event_forwarding";
        internal const string SKIP_WAITING_FOR_UPDATE = "skip_waiting_for_update";
    }
}
