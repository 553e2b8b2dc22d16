/*
 * Builds a time-setting packet for an address. Its command is worked out again each time it is
 * read, from the local clock at that moment.
 */
using System;
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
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
                // The year is sent as an offset from 2000, so 2024 becomes 24 before it goes
                // through toBCD. Each of the seven bytes after 0x1B is one date or time field.
                DateTime dt = DateTime.Now;
                return new byte[] { 0x1B, JaldeRen.BSDParser.toBCD((byte)(dt.Year - 2000)), JaldeRen.BSDParser.toBCD((byte)dt.Month), JaldeRen.BSDParser.toBCD((byte)dt.Day),
                                JaldeRen.BSDParser.toBCD((byte)dt.Hour), JaldeRen.BSDParser.toBCD((byte)dt.Minute), JaldeRen.BSDParser.toBCD((byte)dt.Second) };
            }
            set
            {
                base.Command = value;
            }
        }
    }
}
