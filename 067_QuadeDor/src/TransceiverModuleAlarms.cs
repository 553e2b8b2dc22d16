/*
 * One alarm, enclosuretamper, at point 1; any other point number returns null.
 */
namespace QuadeDor
{
    class TransceiverModuleAlarms : IDiagnosticAlarms
    {
        private enum Alarm
        {
            enclosuretamper
        }

        public string GetAlarm(int point)
        {
            return System.Enum.GetName(typeof(Alarm), point - 1);
        }
    }
}
