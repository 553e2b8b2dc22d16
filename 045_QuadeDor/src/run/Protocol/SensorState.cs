/*
 * Decodes one hex byte of zone status: bits 0–1 zone state, bits 2–3 alarm, bits 4–6 area state,
 * bit 7 armed. For "95" this gives state 1, alarm 1, area state 1 and armed; unparsable input
 * keeps the defaults.
 */
namespace QuadeDor.run.Protocol
{
    class SensorState
    {
        internal bool ZoneArmed { get; private set; }
        internal ZoneState ZoneState { get; private set; }
        internal ZoneAlarm ZoneAlarm { get; private set; }
        internal AreaState AreaState { get; private set; }
        
        public SensorState() { }

        internal SensorState(string hexByte)
        {
            int state;
            if (!int.TryParse(hexByte, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out state))
                return;

            ZoneState = (ZoneState)(state & 0x3);
            ZoneAlarm = (ZoneAlarm)((state >> 2) & 0x3);
            ZoneArmed = (state & 0x80) != 0;
            AreaState = (AreaState)((state & 0x7F) >> 4);
        }
    }
}
