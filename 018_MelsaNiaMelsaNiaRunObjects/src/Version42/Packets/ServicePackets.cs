/*
 * Service commands for one device address: 0x31 alone, 0x21 with subcommand 0x01 or 0x02 for the
 * two restart kinds, and 0x1B followed by the current clock.
 */
using MelsaNia.MelsaNiaRun.Packets;
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version42.Packets
{
    class CloseConnectionPacket : Packet
    {
        internal CloseConnectionPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x31 };
        }
    }

    class RestartKdAppPacket : Packet
    {
        internal RestartKdAppPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x21, 0x01 };
        }
    }

    class RestartFullPacket : Packet
    {
        internal RestartFullPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x21, 0x02 };
        }
    }

    class SetTimePacket : Packet
    {
        internal SetTimePacket(byte address, DateTime dt)
        {
            Address = address;
        }

        /// <summary>
        /// The getter rebuilds the bytes from DateTime.Now on every read, so the time sent is the
        /// moment the bytes are fetched, not when the packet was created.
        /// </summary>
        internal override byte[] Command
        {
            get
            {
                var date = DateTime.Now;
                // Six values follow 0x1B, each passed through toBCD: the year counted from 2000,
                // then month, day, hour, minute and second, all in local time.
                return new byte[] { 0x1B,
                    JaldeRen.BSDParser.toBCD((byte)(date.Year - 2000)),
                    JaldeRen.BSDParser.toBCD((byte)(date.Month)),
                    JaldeRen.BSDParser.toBCD((byte)(date.Day)),
                    JaldeRen.BSDParser.toBCD((byte)(date.Hour)),
                    JaldeRen.BSDParser.toBCD((byte)(date.Minute)),
                    JaldeRen.BSDParser.toBCD((byte)(date.Second))
                };
            }
            set
            {
                base.Command = value;
            }
        }
    }
}
