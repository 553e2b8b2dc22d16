/*
 * Holds the object-type name strings, all prefixed BELLAREL_, as assembly-internal constants.
 */
namespace QuadeDor
{
    static class Objects
    {
        internal const string SRV = "BELLAREL_SRV";
        internal const string CNT = "BELLAREL_CNT";
        internal const string INPUT = "BELLAREL_INPUT";
        internal const string OUTPUT = "BELLAREL_OUTPUT";
    }
}
