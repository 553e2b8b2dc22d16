/*
 * Reaction names: a request for MIB info and a set.
 */
namespace QuadeDor
{
    class SnmpReacts
    {
        internal const string GET_MIB_INFO = "GET_MIB_INFO";
        internal const string SET = "SET";
    }
}
