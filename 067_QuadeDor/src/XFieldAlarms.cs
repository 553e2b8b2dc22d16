/*
 * Translates one-based diagnostic points 1 to 16 into alarm names, e.g. point 16 is jam; others
 * give null.
 */
namespace QuadeDor
{
    class XFieldAlarms : IDiagnosticAlarms
    {
        /// <summary>
        /// The first eleven members match OmniTraxAlarms in the same order; the rest differ.
        /// </summary>
        private enum Alarm
        {
            enclosuretamper,
            programflasherror,
            ramerror,
            processorbootfail,
            optioncardfail,
            vrailfault,
            v3railfault,
            v5vrailfault,
            v51v2railfault,
            batteryfault,
            inputpowerfail,
            sideasupervision,
            sidebsupervision,
            sideaspoof,
            sidebspoof,
            jam
        }

        public string GetAlarm(int point)
        {
            return System.Enum.GetName(typeof(Alarm), point - 1);
        }
    }
}
