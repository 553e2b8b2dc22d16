/*
 * Zone state event whose field offsets scale with the protocol's zone number width Z. State is at
 * byte 5, sensor at 5 + Z, zone number at 5 + 2Z, and a two-byte log number at 9 + 3Z.
 */
using System;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages
{
	namespace Events
	{
        internal class ZoneMessage : EventMessage
        {
            internal ZoneStateCode StateCode { get; set; }
            internal ZoneSensorCode SensorCode { get; set; }

            internal int ZoneNumber { get; set; }

            internal DateTime DateTime { get; set; }
            internal int LogNumber { get; set; }

            internal ZoneMessage()
                : base(EventMessageCode.Zone)
            {
            }

            internal static bool TryParse(byte[] res, IProtocol protocol, out Message message)
            {
                // The minimum length is 11 + 3Z: 14 bytes for one-byte zone numbers, 17 for
                // two-byte ones.
                if (res.Length < 5 + 3 * protocol.ZoneNumberLength + 6)
                {
                    message = null;
                    return false;
                }

                // With Z = 2 the zone number occupies bytes 9–10 and the log number bytes 15–16.
                message = new ZoneMessage()
                {
                    StateCode = (ZoneStateCode)res[5],
                    SensorCode = (ZoneSensorCode)res[5 + protocol.ZoneNumberLength],
                    ZoneNumber = protocol.GetZoneNumber(res, 5 + 2 * protocol.ZoneNumberLength),
                    LogNumber = BitConverter.ToUInt16(res, 5 + 3 * protocol.ZoneNumberLength + 4),
                };
                
                return true;
            }
        }
	}
}
