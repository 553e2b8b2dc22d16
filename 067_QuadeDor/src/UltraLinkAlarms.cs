/*
 * Names nine one-based diagnostic points; points 7 to 9 repeat earlier names with a 2 suffix, e.g.
 * point 8 is ramerror2.
 */
namespace QuadeDor
{
    class UltraLinkAlarms : IDiagnosticAlarms
    {
        private enum Alarm
        {
            programflasherror,
            ramerror,
            v5railfault,
            v3railfault,
            cardfail,
            cardmismatch,
            programflasherror2,
            ramerror2,
            v3railfault2,
        }

        public string GetAlarm(int point)
        {
            return System.Enum.GetName(typeof(Alarm), point - 1);
        }
    }
}
