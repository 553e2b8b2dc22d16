/*
 * Zone type codes 0 to 21, each with an explicit value, so reordering members never changes a
 * code; ZoneNotUsed is 0 and therefore also the default value.
 */
namespace DRAREREX.QuadeDor.Protocol.Consts
{

    internal enum ZoneType : byte
    {
        ZoneNotUsed = 0,
        EntryExit1 = 1,
        EntryExit2 = 2,
        Guard = 3,
        GuardAccess = 4,
        Audible24hr = 5,
        Silent24hr = 6,
        PAAudible = 7,
        PASilent = 8,
        Fire = 9,
        Medical = 10,
        Gas24hr = 11,
        Auxiliary = 12,
        Tamper = 13,
        ExitTerminator = 14,
        MomentaryKey = 15,
        LatchedKey = 16,
        Security	= 17,
        OmitKey = 18,
        Custom = 19,
        ConfirmedPAAudible = 20,
        ConfirmedPASilent = 21,
    }

}
