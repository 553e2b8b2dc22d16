/*
 * Gives the zone input condition codes 0 to 3: closed, open, short-circuited or disconnected.
 */
namespace QuadeDor.run.Protocol
{
    internal enum ZoneState
    {
        Close = 0,
        Open = 1,
        ShortCircuited = 2,
        Disconnected = 3
    }
}
