/*
 * Parses an area event frame into an area number and AreaState. TryParse returns false with a null
 * message instead of throwing.
 */
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Events
{
    using System;

    internal class AreaMessage: EventMessage
    {
        internal byte AreaNumber { get; private set; }
        internal AreaState AreaState { get; private set; }

        internal AreaMessage()
            :base(EventMessageCode.Area)
        {
        }

        public override string ToString()
        {
            return String.Format("{0} {1} area {2} state {3}", MessageType, EventCode, AreaNumber, AreaState);
        }

        /// <summary>
        /// The frame must be exactly 8 bytes long. The area number is read from index 5 and the
        /// state from index 6.
        /// </summary>
        internal static bool TryParse(byte[] res, IProtocol protocol, out Message message)
        {
            if (res.Length != 8)
            {
                message = null;
                return false;
            }

            try
            {
                // Casting a byte to AreaState does not check it, so a value with no named member
                // is kept as is.
                message = new AreaMessage
                               {
                                   AreaNumber = res[5],
                                   AreaState = (AreaState)res[6]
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
