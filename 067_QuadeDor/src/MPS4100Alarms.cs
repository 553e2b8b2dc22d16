/*
 * Returns the name of the Alarm member at one-based point minus one, or null.
 */
namespace QuadeDor
{
    partial class MPS4100Alarms : IDiagnosticAlarms
    {
        public string GetAlarm(int point)
        {
            return System.Enum.GetName(typeof(Alarm), point - 1);
        }
    }
}
