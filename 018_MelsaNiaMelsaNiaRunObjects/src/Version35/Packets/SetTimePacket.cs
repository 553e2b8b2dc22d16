/*
 * Builds a seven-byte clock-setting command whose date and time fields are computed fresh from the
 * local clock each time Command is read, so two reads a second apart give different bytes.
 */
using System;
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version35.Packets
{
    class SetTimePacket : Packet
    {
        internal SetTimePacket(byte address, DateTime dt)
        {
            Address = address;
        }

        /// <summary>
        /// Each field goes through BSDParser.toBCD; the year is sent as its offset from 2000, cast
        /// to a byte.
        /// </summary>
        internal override byte[] Command
        {
            get
            {
                var dt = DateTime.Now;

                // Дата и время хранится в BCD (Binary Coded Decimal, двоично-десятичный код).
                return new byte[] 
                    {
                        0x1B,
                        BSDParser.toBCD((byte)(dt.Year - 2000)),
                        BSDParser.toBCD((byte)dt.Month),
                        BSDParser.toBCD((byte)dt.Day),
                        BSDParser.toBCD((byte)dt.Hour),
                        BSDParser.toBCD((byte)dt.Minute),
                        BSDParser.toBCD((byte)dt.Second),
                    };
            }
            set { base.Command = value; }
        }
    }
}
