/*
 * Builds the clock-setting command for a device. The constructor stores only the address, and each
 * read of Command rebuilds the bytes from the current local time: the 0x1b code followed by
 * BCD-converted date and time fields.
 */
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    class SetTimePacket : Packet
    {
        internal SetTimePacket(byte address, DateTime dt)
        {
            Address = address;
        }

        internal override byte[] Command
        {
            get
            {
                // The year goes out as two digits past 2000, so 2024 is sent as 24 before BCD
                // conversion.
                DateTime dt = DateTime.Now;
                return new byte[] {
                0x1b,
                    BSDParser.toBCD((byte)(dt.Year - 2000)),
                    BSDParser.toBCD((byte)dt.Month),
                    BSDParser.toBCD((byte)dt.Day),
                    BSDParser.toBCD((byte)dt.Hour),
                    BSDParser.toBCD((byte)dt.Minute),
                    BSDParser.toBCD((byte)dt.Second)
                };
            }
            set
            {
                base.Command = value;
            }
        }
    }
}
