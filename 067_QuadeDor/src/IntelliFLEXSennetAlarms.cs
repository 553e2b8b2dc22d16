/*
 * Names three diagnostic points by one-based number: point 1 is ramerror, point 3 lowpowerfail,
 * and any other point gives null.
 */
namespace QuadeDor
{
    class IntelliFLEXSennetAlarms : IDiagnosticAlarms
    {
        private enum Alarm
        {
            ramerror,
            enclosuretamper,
            lowpowerfail 
        }

        public string GetAlarm(int point)
        {
            return System.Enum.GetName(typeof(Alarm), point - 1);
        }
    }
}
