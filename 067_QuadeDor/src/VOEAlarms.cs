/*
 * Maps points 1 to 4 to four rail fault names, v3 first; other points return null.
 */
namespace QuadeDor
{
    class VOEAlarms : IDiagnosticAlarms
    {
        private enum Alarm
        {
            v3railfault,
            v8railfault,
            vrailfault,
            v5railfault,
        }

        public string GetAlarm(int point)
        {
            return System.Enum.GetName(typeof(Alarm), point - 1);
        }
    }
}
