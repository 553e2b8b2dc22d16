/*
 * Defines two device packets, each addressed by a single byte. One has a fixed two-byte command.
 * The other rebuilds its command bytes from the local clock every time the command is read.
 */
using System;


using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects.Version37.Packets
{
    //-----------------------------restart nodee--------------------------------
    class RestartFullPacket : Packet
    {
        internal RestartFullPacket(byte address)
        {
            Address = address;
            Command = new byte []{ (byte)'!', 2 };
        }
    }

	//-----------------------------set time--------------------------------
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
                DateTime dt = DateTime.Now;
                // Escape byte first, then the two-digit year (Year - 2000), month, day, hour,
                // minute and second, each passed through BSDParser.toBCD. A setter value goes only
                // to base.Command and never changes this result.
                return new byte[]{(byte)'\x1b', 
                    BSDParser.toBCD((byte) (dt.Year - 2000)), BSDParser.toBCD((byte) dt.Month), 
                    BSDParser.toBCD((byte) dt.Day), BSDParser.toBCD((byte) dt.Hour), BSDParser.toBCD((byte) dt.Minute), 
                    BSDParser.toBCD((byte) dt.Second)};
            }

			set
			{
				base.Command = value;
			}
		}
	}
}
