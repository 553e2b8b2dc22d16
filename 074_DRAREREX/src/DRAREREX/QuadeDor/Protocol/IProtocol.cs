/*
 * Encoding rules that vary by protocol: widths of area bitmaps and zone numbers, the highest user
 * number, paired decode-at-offset and encode methods for areas, users and zones, and splitting raw
 * log data into records.
 */
using System.Collections.Generic;

using DRAREREX.QuadeDor.Protocol.Messages;
using DRAREREX.QuadeDor.Protocol.Messages.Structs;

namespace DRAREREX.QuadeDor.Protocol
{

    internal interface IProtocol
    {
        int AreaBitmapLength { get; }
        int ZoneNumberLength { get; }

        int MaxUserNumber { get; }

        byte[] GetAreaBitmap(byte[] data, int index);
        IEnumerable<byte> GetAreaBitmap(params byte[] areaNumbers);
        int GetUserNumber(byte[] data, int index);
        byte[] GetUserNumber(int number);
        int GetZoneNumber(byte[] data, int index);
        byte[] GetZoneNumber(int zoneNumber);
        IEnumerable<RawLogMessage> GetRawLogMessages(byte[] rawEventData);
    }

}
