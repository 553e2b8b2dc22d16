/*
 * Write-memory packet that sets the device clock. Each framing builds a fresh body from local time
 * instead of using Data, then frames it with getRawData.
 */
using System;
using System.Collections.Generic;
namespace QuadeDor
{
    sealed class SyncTimePacket : GatePacket
    {
        internal SyncTimePacket(byte address)
            : base(address, GateCommand.WriteMemory)
        {
        }
        internal override byte[] GetRawData()
        {
            var now = DateTime.Now;
            // Five leading bytes, then toBCD seconds, minutes and hours, a weekday 1–7 with Sunday
            // moved from 0 to 7, then day, month, year minus 2000, and 0x10.
            var body = new List<byte>(8) { 0x00, 0xD0, 0x08, 0x00, 0x00, 
                JaldeRen.BSDParser.toBCD((byte)now.Second), 
                JaldeRen.BSDParser.toBCD((byte)now.Minute), 
                JaldeRen.BSDParser.toBCD((byte)now.Hour),
                (byte)(now.DayOfWeek == DayOfWeek.Sunday ? 7 : (byte)now.DayOfWeek), 
                JaldeRen.BSDParser.toBCD((byte)now.Day), 
                JaldeRen.BSDParser.toBCD((byte)now.Month), 
                JaldeRen.BSDParser.toBCD((byte)(now.Year-2000)),
                0x10 };

            return getRawData(body);
        }
    }
}
