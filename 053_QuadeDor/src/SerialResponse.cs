using System;
using System.Collections.Generic;
using System.Linq;
using QuadeDor.modbuswrapper_run.Protocol;
using QuadeDor.modbuswrapper_run.Utility;

namespace QuadeDor
{
  /// <summary>
  /// Layout is address, function, data, CRC; an exception reply is recognised by the high bit of
  /// the function code.
  /// </summary>
  internal sealed class SerialResponse : ModbusResponse
  {    
    private SerialResponse(byte deviceAddress, Protocol.Commands command,
      ushort crc, IEnumerable<byte> data) : base(deviceAddress, command, data)
    {
      Crc = crc;
    }
    private SerialResponse(byte error) : base(error)
    { }

    internal readonly ushort Crc;
    internal static bool TryParse(byte[] source, int dataLength, out ModbusResponse response)
    {
      response = null;
      if (dataLength < 2)
        return false;

      // Exception replies are accepted without a CRC check; the error code is 0 if the third byte
      // is absent.
      if ((source[1] & (byte)0x80) == (byte)0x80)
      {
        response = new SerialResponse(dataLength >= 3 ? source[2] : (byte)0);
        return true;
      }

      const UInt16 NO_CRC_PACK_LEN = 4;
      // Needs at least address, function, two data bytes and two CRC bytes.
      if (dataLength < NO_CRC_PACK_LEN + 2)
        return false;

      // CRC sits in the last two bytes, read little-endian. Example: length 8 gives data bytes
      // 2..5.
      ushort crcFromData = BitConverter.ToUInt16(source, dataLength - 2);
      if (Utils.CalculateCrc(source.Take(dataLength - 2).ToList()) != crcFromData)
        return false;

      response = new SerialResponse(source[0], (Protocol.Commands)source[1], crcFromData,
        source.Skip(2).Take(dataLength - NO_CRC_PACK_LEN));

      return true;
    }
  }
}
