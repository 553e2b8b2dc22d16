/*
 * Returns the name of the Alarm member point minus one, else null.
 */
namespace QuadeDor
{
    partial class PCL430Alarms : IDiagnosticAlarms
    {
        public string GetAlarm(int point)
        {
            return System.Enum.GetName(typeof(Alarm), point - 1);
        }
    }
}
