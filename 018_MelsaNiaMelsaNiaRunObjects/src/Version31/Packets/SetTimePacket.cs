/*
 * Builds a 0x1B clock-setting command from the local time. The seven bytes are rebuilt on every
 * read of Command: the year minus 2000, then month, day, hour, minute and second. Each value goes
 * through toBCD.
 */
using MelsaNia.MelsaNiaRun.Packets;
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version31.Packets {
    class SetTimePacket : Packet {
        internal SetTimePacket(byte address, DateTime dt) {
            Address = address;
        }

        internal override byte[] Command {
            get {
                // Because each read uses DateTime.Now, two reads a second apart differ at least in
                // the seconds byte.
                DateTime dt = DateTime.Now;
                return new byte[] { 
                    0x1B,
                    JaldeRen.BSDParser.toBCD((byte)(dt.Year - 2000)),
                    JaldeRen.BSDParser.toBCD((byte)dt.Month),
                    JaldeRen.BSDParser.toBCD((byte)dt.Day),
                    JaldeRen.BSDParser.toBCD((byte)dt.Hour),
                    JaldeRen.BSDParser.toBCD((byte)dt.Minute),
                    JaldeRen.BSDParser.toBCD((byte)dt.Second)
                };
            }

            set {
                base.Command = value;
            }
        }
    }
}
