/*
 * Names eight one-based diagnostic points, romerror at 1 through emperaturefault at 8; point 0 or
 * 9 and above return null.
 */
namespace QuadeDor
{
    class PerimitraxSensorModuleAlarms : IDiagnosticAlarms
    {
        private enum Alarm
        {
            romerror,
            ramerror,
            enclosuretamper,
            eepromerror,
            rxcablefault,
            txcablefault,
            voltagefault,
            emperaturefault
        }

        public string GetAlarm(int point)
        {
            return System.Enum.GetName(typeof(Alarm), point - 1);
        }
    }
}
