/*
 * Plain holder of one user's data, card and lock byte arrays.
 */
namespace Satel2Run.Satel2Run
{
    internal class UserInController
    {
        internal byte[] Data;
        internal byte[] ProximityCards;
        internal byte[] Locks;
    }
}
