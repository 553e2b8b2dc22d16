/*
 * Thrown by PacketConnection.Send when the converter returns no bytes for a request.
 */
using System;

namespace abc_2_run.Communication
{
    internal class InvalidPacketFormatException : Exception
    {
        public InvalidPacketFormatException()
        {
        }
    }
}
