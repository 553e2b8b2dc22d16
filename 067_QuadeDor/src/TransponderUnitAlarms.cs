/*
 * Names points 1 to 4 romerror, ramerror, enclosuretamper and acpowerfail; other points give null.
 */
namespace QuadeDor
{
    class TransponderUnitAlarms : IDiagnosticAlarms
    {
        private enum Alarm
        {
            romerror,
            ramerror,
            enclosuretamper,
            acpowerfail
        }

        public string GetAlarm(int point)
        {
            return System.Enum.GetName(typeof(Alarm), point - 1);
        }
    }
}
