/*
 * Parses a user event frame into a user number and a state byte. TryParse returns false instead of
 * throwing on bad input.
 */
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Events
{
    using System;

    internal class UserMessage: EventMessage
    {
        internal int UserNumber { get; private set; }
        internal byte UserState { get; private set; }

        internal UserMessage()
            :base(EventMessageCode.User)
        {
        }

        public override string ToString()
        {
            return String.Format("{0} {1} user {2} state {3}", MessageType, EventCode, UserNumber, UserState);
        }

        internal static bool TryParse(byte[] res, IProtocol protocol, out Message message)
        {
            if (res.Length < 8)
            {
                message = null;
                return false;
            }

            try
            {
                // The state is the second-to-last byte wherever the frame ends, for example index
                // 6 of an 8-byte frame. The user number is decoded by the protocol starting at
                // index 5.
                message = new UserMessage
                              {
                                  UserState = res[res.Length - 2],
                                  UserNumber = protocol.GetUserNumber(res, 5)
                              };

                return true;
            }
            catch
            {
                message = null;
                return false;
            }
        }
    }
}
