/*
 * Gives the zone alarm codes 0 to 3, where 0 is no alarm and 1 to 3 name the alarm cause.
 */
namespace QuadeDor.run.Protocol
{
    internal enum ZoneAlarm
    {
        NoAlarm = 0,
        Alarm = 1,
        Tamper = 2,
        Disconnected = 3
    }
}
