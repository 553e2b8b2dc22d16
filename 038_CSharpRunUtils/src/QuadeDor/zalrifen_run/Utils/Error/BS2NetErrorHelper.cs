// Text of a terminal SDK result for the driver's messages (no part holds this class): written from
// its caller in AMConverter.
using BS2Net;

namespace QuadeDor.zalrifen_run.Utils.Error
{
    internal static class BS2NetErrorHelper
    {
        internal static string GetString(BS2NetError error)
        {
            return string.Format("BS2 error {0} ({1})", error, (int)error);
        }
    }
}
