/*
 * Names sixteen one-based diagnostic points; points 10 to 16 largely repeat earlier names with a 2
 * suffix.
 */
namespace QuadeDor
{
    class ultraWaveAlarms : IDiagnosticAlarms
    {
        /// <summary>
        /// Member order is point order: point 12 is ramerro1r, point 16 inputpowerfail2.
        /// </summary>
        private enum Alarm
        {
            enclosuretamper,
            programflasherror,
            ramerror,
            transmiterlinkfault,
            transmitermismatch,
            v5railfault,
            v3railfault,
            vrailfault,
            inputpowerfail,
            enclosuretamper2,
            programflasherror2,
            ramerro1r,
            v5railfault2,
            v3railfault2,
            vrailfault2,
            inputpowerfail2,
        }

        public string GetAlarm(int point)
        {
            return System.Enum.GetName(typeof(Alarm), point - 1);
        }
    }
}
