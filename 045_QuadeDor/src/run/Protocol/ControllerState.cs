/*
 * One controller entry from a door-state reply. The state text holds three space-separated hex
 * bytes: two door states and a flag byte. The parameterless constructor meets StatePacket's new()
 * constraint.
 */
namespace QuadeDor.run.Protocol
{
    class ControllerState
    {
        internal string ControllerId { get; private set; }
        internal DoorState Door1State { get; private set; }
        internal DoorState Door2State { get; private set; }
        internal bool Is2DoorController { get; private set; }

        public ControllerState() { }

        internal ControllerState(string doorIndex, string state)
        {
            ControllerId = doorIndex;
            string[] splittedStates = state.Split(' ');
            Door1State = new DoorState(splittedStates[0]);
            Door2State = new DoorState(splittedStates[1]);
            int doorFlags = 0;
            int.TryParse(splittedStates[2], System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out doorFlags);
            // Bit 0x04 clear means two doors, so "00 00 04" gives false; an unparsable flag byte
            // leaves 0, which gives true.
            Is2DoorController = (doorFlags & 0x04) == 0;
        }
    }
}
