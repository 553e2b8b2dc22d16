/*
 * Holds the column keys for person rows. Here Id maps to the capitalized string "Id".
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    //axxPersons
    static class AxxPersonTable
    {
        internal const string Id      = "Id";
        internal const string Begin   = "Begin";
        internal const string End     = "End";
        internal const string PinCode = "PinCode";
    }
}
