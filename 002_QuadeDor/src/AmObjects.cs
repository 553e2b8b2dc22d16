/*
 * Holds string names for a root, a department type, a user right, a table and a worktime object;
 * every value differs from its identifier.
 */
using QuadeDor;
using QuadeDor.GUI;

namespace QuadeDor
{
    static class AmObjects
    {
        internal const string ROOT = "AM";

        internal const string DEP_TYPE = "AM_DEPARTMENT_TYPE";
        
        internal const string USER_RIGHT = "AM_USER_RIGHT";

        internal const string DEP_TABLE = "DEPARTMENT";

        internal const string WORKTIME_SUPPORT = "AM_WORKTIME_SUPPORT";

    }
}
