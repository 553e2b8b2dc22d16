/*
 * Maps one-based points 1 to 3 to romerror, ramerror and enclosuretamper; other numbers give null.
 */
namespace QuadeDor
{
    class LargeTransponderUnitAlarms : IDiagnosticAlarms
    {
        private enum Alarm
        {
            romerror,
            ramerror,
            enclosuretamper,
        }

        public string GetAlarm(int point)
        {
            return System.Enum.GetName(typeof(Alarm), point - 1);
        }
    }
}
