/*
 * Connection states; Unknown, declared first, is 0 and thus the default.
 */
namespace DRAREREX.QuadeDor.Intellect.Objects
{
    internal enum State
    {
        Unknown,
        Disconnected,
        LoggingIn,
        LogonFailed,
        LoggedOn
    }

}
