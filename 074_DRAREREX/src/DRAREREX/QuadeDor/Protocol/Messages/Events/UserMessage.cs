/*
 * User event. It parses status, user number, duress code, area, location and reader zone at
 * offsets that shift with the protocol's area bitmap length. Data is empty, so re-encoding
 * produces only the event code.
 */
using System.Collections.Generic;
using System.Linq;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Events
{
    internal class UserMessage : EventMessage
    {
        internal UserStatusCode Status { get; set; }
        internal int UserNumber { get; set; }
        internal byte DuressCode { get; set; }
        internal byte AreaNumber { get; set; }
        internal LocationId LocationId { get; set; }
        internal byte ZoneNumber { get; set; } //zone where the card reader is situated

        protected internal override IEnumerable<byte> Data
        {
            get
            {
                return Enumerable.Empty<byte>();
            }
            protected set { }
        }

        private UserMessage()
            : base(EventMessageCode.User)
        {

        }

        internal static bool TryParse(byte[] res, IProtocol protocol, out Message message)
        {
            // With a one-byte area bitmap frames need 17 bytes; with an eight-byte bitmap they
            // need 24.
            if (res.Length < 16 + protocol.AreaBitmapLength)
            {
                message = null;
                return false;
            }

            // For a one-byte bitmap the offsets are: status [5], user number from [6], duress [7],
            // location high [10] and low [11], area [12], zone [16]. The user number width comes
            // from the protocol: one byte, or two bytes big-endian.
            message = new UserMessage
            {
                Status = (UserStatusCode)res[5],
                UserNumber = protocol.GetUserNumber(res, 6),
                DuressCode = res[6 + protocol.AreaBitmapLength],
                AreaNumber = res[6 + protocol.AreaBitmapLength + 5],
                LocationId = (LocationId)((res[9 + protocol.AreaBitmapLength] << 8) + res[9 + protocol.AreaBitmapLength + 1]),
                ZoneNumber = res[15 + protocol.AreaBitmapLength]
            };

            return true;
        }
    }
}
