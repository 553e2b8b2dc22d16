/*
 * Builds command 37 followed by the two SEQ bytes. SEQ must be exactly two bytes long, or an
 * ArgumentException is thrown before any field is set.
 */
using MelsaNia.MelsaNiaRun.Packets;
using System;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    internal class ClearStatusBytePacket :Packet
    {        
        internal ClearStatusBytePacket(byte address, byte[] SEQ)
        {
            if(SEQ.Length != 2)
                throw new ArgumentException("SEQ");

            Address = address;
            Command = new byte[] { 37,SEQ[0],SEQ[1]};
        }
    }
}
