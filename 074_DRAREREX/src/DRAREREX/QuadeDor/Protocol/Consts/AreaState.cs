/*
 * Area states with explicit byte values, Disarmed 0 through Alarm 5.
 */
namespace DRAREREX.QuadeDor.Protocol.Consts
{
    internal enum AreaState : byte
    {
	    Disarmed = 0,
	    Exit = 1,
	    Entry = 2,
	    Armed = 3,
	    PartArmed = 4,
	    Alarm = 5,
    }

}
