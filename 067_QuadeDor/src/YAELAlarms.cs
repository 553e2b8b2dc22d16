/*
 * Names four one-based points, enclosuretamper at 1 to detectoramplifieralarm at 4; other numbers
 * return null.
 */
namespace QuadeDor
{
    class YAELAlarms : IDiagnosticAlarms
    {
        private enum Alarm
        {
            enclosuretamper,
            inputpowerfauly,
            detectorcurrentfault,
            detectoramplifieralarm
        }

        public string GetAlarm(int point)
        {
            return System.Enum.GetName(typeof(Alarm), point - 1);
        }
    }
}
