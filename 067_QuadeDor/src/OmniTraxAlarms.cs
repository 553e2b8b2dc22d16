/*
 * Translates a one-based diagnostic point into one of fifteen alarm names; point 0 or anything
 * above 15 gives null.
 */
namespace QuadeDor
{
    class OmniTraxAlarms : IDiagnosticAlarms
    {
        /// <summary>
        /// Member order is the point order, so inserting or reordering a member renumbers every
        /// point after it.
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
            sideacablesupervision,
            sidebcablesupervision,
            sideainterferencejam,
            sidebinterferencejam,
        }

        public string GetAlarm(int point)
        {
            return System.Enum.GetName(typeof(Alarm), point - 1);
        }
    }
}
