/*
 * Builds command 0x1B carrying the clock as six BCD bytes: year minus 2000, month, day, hour,
 * minute and second.
 */
using System;
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version34.Packets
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
                // The clock is read from DateTime.Now each time Command is read, so two reads can
                // differ. Each field is then BCD-encoded; minute 45, for example, goes out as
                // 0x45.
                var now = DateTime.Now;
                return new[]
                {
                    (byte) 0x1B,
                    BSDParser.toBCD((byte) (now.Year - 2000)),
                    BSDParser.toBCD((byte) now.Month),
                    BSDParser.toBCD((byte) now.Day),
                    BSDParser.toBCD((byte) now.Hour),
                    BSDParser.toBCD((byte) now.Minute),
                    BSDParser.toBCD((byte) now.Second)
                };
            }
            set => base.Command = value;
        }
    }
}
