/*
 * Only point 1 has a name, Trouble; every other point returns null.
 */
namespace QuadeDor
{
    class ZoneAlarms : IDiagnosticAlarms
    {
        private enum Alarm
        {
            Trouble
        }

        public string GetAlarm(int point)
        {
            return System.Enum.GetName(typeof(Alarm), point - 1);
        }
    }
}
