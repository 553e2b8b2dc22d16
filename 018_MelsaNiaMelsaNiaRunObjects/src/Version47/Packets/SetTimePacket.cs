namespace MelsaNia.MelsaNiaRun.Objects.Version47.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;
    using Utils = JaldeRen.BSDParser;
    using System;

    /// <summary>
    /// Set Time on reader
    /// </summary>
    internal class SetTimePacket : Packet
    { 

        /// <summary>
        /// The given time is not used. The getter reads the local clock on every access, so a
        /// packet sent later still carries the current time.
        /// </summary>
        internal SetTimePacket(byte address, DateTime dt)
        {
            Address = address;
        }

        // CheckH-0135-2013 - Implemented as Property as opposed to passing the Time as part of the raw command
        //      This time is computed every time the Command property is invoked
        internal override byte[] Command
        {
            get {
                var now = DateTime.Now;
                return new byte[]
                {
                    0x1B,
                    Utils.toBCD((byte)(now.Year - 2000)),
                    Utils.toBCD((byte)now.Month),
                    Utils.toBCD((byte)(now.Day)),
                    Utils.toBCD((byte)now.Hour),
                    Utils.toBCD((byte)now.Minute),
                     Utils.toBCD((byte)now.Second)
                };
            }
            set { base.Command = value; }
        }

    }
}
