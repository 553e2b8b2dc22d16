/*
 * Builds the 0x1B set-time command from the server clock, with the year minus 2000, month, day,
 * hour, minute and second each passed through BSDParser.toBCD.
 */
using System;
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version46.Packets
{
    class SetTimePacket : Packet
    {
        internal SetTimePacket(byte address, DateTime dt)
        {
            Address = address;
        }

        internal override byte[] Command
        {
            // The bytes are rebuilt from DateTime.Now on every read, so the time sent is taken
            // when Command is read, not when the packet was created.
            get
            {
                DateTime serverTime = DateTime.Now;
                return new byte[]
                {
                    0x1B, //27 - set time
                    BSDParser.toBCD((byte) (serverTime.Year - 2000)), //year (bcd)
                    BSDParser.toBCD((byte) serverTime.Month), //month (bcd)
                    BSDParser.toBCD((byte) serverTime.Day), //day (bcd)
                    BSDParser.toBCD((byte) serverTime.Hour), //h (bcd)
                    BSDParser.toBCD((byte) serverTime.Minute), //m (bcd)
                    BSDParser.toBCD((byte) serverTime.Second) //s (bcd)
                };
            }
            set { base.Command = value; }
        }
    }
}
