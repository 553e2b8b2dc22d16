/*
 * Area state event. TryParse reads the area number from frame byte 5 and splits byte 6 into a
 * status in the low four bits and a remote-access flag in bit 0x40. Data re-encodes the same two
 * bytes.
 */
using System.Collections.Generic;

namespace DRAREREX.QuadeDor.Protocol.Messages
{
    namespace Events
    {
        internal class AreaMessage : EventMessage
        {
            internal int AreaNumber { get; set; }
            internal bool RemoteAccess { get; set; }
            internal AreaStatusCode Status { get; set; }

            protected internal override IEnumerable<byte> Data
            {
                get
                {
                    // Example: area 3, status 2, remote access gives [0x03, 0x42]. The status must
                    // fit the low bits for this round trip to hold.
                    return new byte[] { (byte)AreaNumber, (byte)((byte)Status + (RemoteAccess ? 0x40 : 0x00)) };
                }
                // The setter discards values, so Data is always computed from the properties.
                protected set { }
            }

            protected AreaMessage()
                : base(Consts.EventMessageCode.Area)
            {

            }

            internal static bool TryParse(byte[] res, IProtocol protocol, out Message message)
            {
                // At least 7 bytes are needed so that index 6 exists.
                if (res.Length < 7)
                {
                    message = null;
                    return false;
                }

                message = new AreaMessage
                {
                    AreaNumber = res[5],
                    RemoteAccess = (res[6] & 0x40) == 0x40,
                    Status = (AreaStatusCode)(res[6] & 0x0F)
                };

                return true;
            }


        }
    }
}
