/*
 * Builds a set-time command that is recomputed from the local clock each time Command is read, so
 * the bytes reflect the moment of reading rather than construction.
 */
using System;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    class SetTimePacket : MelsaNiaRun.Packets.Packet
    {
        internal SetTimePacket(byte address, DateTime dt)
        {
            Address = address;
        }

        internal override byte[] Command
        {
            get
            {
                DateTime currentDateTime = DateTime.Now;
                // The year is sent as its offset from 2000, cast to a byte, and each field goes
                // through BSDParser.toBCD.
                return new byte[] { 0x1B, JaldeRen.BSDParser.toBCD((byte)(currentDateTime.Year - 2000)), JaldeRen.BSDParser.toBCD((byte)currentDateTime.Month), 
                                    JaldeRen.BSDParser.toBCD((byte)currentDateTime.Day), JaldeRen.BSDParser.toBCD((byte)currentDateTime.Hour),
                                    JaldeRen.BSDParser.toBCD((byte)currentDateTime.Minute), JaldeRen.BSDParser.toBCD((byte)currentDateTime.Second) };
            }
            // The setter writes through to base.Command, while the getter above builds its bytes
            // afresh.
            set { base.Command = value; }
        }
    }
}
