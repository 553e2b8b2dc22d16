/*
 * Point 1 is enclosuretamper and point 2 inputpowerfault; any other point yields null.
 */
namespace QuadeDor
{
    class VPRUAlarms : IDiagnosticAlarms
    {
        private enum Alarm
        {
            enclosuretamper,
            inputpowerfault
        }

        public string GetAlarm(int point)
        {
            return System.Enum.GetName(typeof(Alarm), point - 1);
        }
    }
}
