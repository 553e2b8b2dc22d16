/*
 * Clock-setting command whose payload is rebuilt from the local current time on every read of
 * Command. It starts with 0x1B, then year, month, day, hour, minute and second, each BCD-encoded,
 * with the year given as an offset from 2000.
 */
using DRAREREX.Misc;
using JaldeRen;
using MelsaNia.MelsaNiaRun.Objects.Version20;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Service;
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version20.Packets
{
    class SetTimePacket : Packet
    {
        internal SetTimePacket(byte address, DateTime dt)
        {
            this.Address = address;
        }

        internal override byte[] Command {
            get
            {
                var dt = DateTime.Now;
                return new byte[] { 0x1B, JaldeRen.BSDParser.toBCD((byte)(dt.Year - 2000)), JaldeRen.BSDParser.toBCD((byte)dt.Month),
                    JaldeRen.BSDParser.toBCD((byte)dt.Day), JaldeRen.BSDParser.toBCD((byte)dt.Hour), JaldeRen.BSDParser.toBCD((byte)dt.Minute), JaldeRen.BSDParser.toBCD((byte)dt.Second)};
            } set
            {
                // An assigned value is stored in the base property, but this getter never reads it
                // back.
                base.Command = value;
            }
        }
    }
}
