/*
 * Builds a clock-setting packet whose command bytes are produced anew on every read, from the
 * local time at that moment. After 0x1B, the year minus 2000 and then the month, day, hour, minute
 * and second each pass through BSDParser.toBCD, so the year goes out as its last two digits.
 * Assigning Command stores the value in the base, but reads still return freshly generated time.
 */
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version27.Packets
{
    internal class SetTimePacket : Packet
    {
        internal SetTimePacket(byte address, DateTime dt)
        {
            this.Address = address;
        }

        internal override byte[] Command
        {
            get
            {
                DateTime now = DateTime.Now;
                return new byte[]
                {
                    0x1B,
                    BSDParser.toBCD((byte)(now.Year - 2000)),
                    BSDParser.toBCD((byte)now.Month),
                    BSDParser.toBCD((byte)now.Day),
                    BSDParser.toBCD((byte)now.Hour),
                    BSDParser.toBCD((byte)now.Minute),
                    BSDParser.toBCD((byte)now.Second)
                };
            }
            set
            {
                base.Command = value;
            }
        }
    }
}
