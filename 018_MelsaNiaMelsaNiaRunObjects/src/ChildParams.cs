/*
 * Holds the parameter key name used for a child object's number.
 */
namespace MelsaNia.MelsaNiaRun.Objects
{
    internal class ChildParams
    {
        internal const string NUMBER = "_number";
    }
}
