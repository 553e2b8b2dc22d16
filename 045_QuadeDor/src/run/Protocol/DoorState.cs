/*
 * Decodes one hex byte of door status: bits 0–1 mode, bit 2 open, bits 3–4 open state, bit 5
 * locked, bit 6 empty. "2C" gives open, locked and state 1; an unparsable byte keeps every
 * default.
 */
namespace QuadeDor.run.Protocol
{
    class DoorState
    {
        internal DoorMode Mode { get; private set; }
        internal DoorOpenState State { get; private set; }
        internal bool IsOpen { get; private set; }
        internal bool IsLocked { get; private set; }
        internal bool IsEmpty { get; private set; }

        internal DoorState(string hexByte)
        {
            int state = 0;
            if (!int.TryParse(hexByte, System.Globalization.NumberStyles.AllowHexSpecifier, null, out state))
                return;
            Mode = (DoorMode) (state & 0x3);
            IsOpen = (state & 0x4) == 0x4;
            State = (DoorOpenState) ((state >> 3) & 0x3);
            IsLocked = (state & 0x20) == 0x20;
            IsEmpty = (state & 0x40) == 0x40;
        }
    }
}
