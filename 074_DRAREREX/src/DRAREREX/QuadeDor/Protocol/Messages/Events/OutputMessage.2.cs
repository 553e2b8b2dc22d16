/*
 * Parses an output event frame into a Location and a byte of output states.
 */
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Events
{
    class OutputMessage : EventMessage
    {
        internal Location Location { get; private set; }
        internal byte OutputStates { get; private set; }

        internal OutputMessage()
            : base(EventMessageCode.Output)
        {
        }

        public override string ToString()
        {
            return string.Format("{0} {1} location {2} states {3}", MessageType, EventCode, Location, OutputStates);
        }

        /// <summary>
        /// Unlike the other event parsers, this one has no try block. It relies on the exact 8-byte
        /// length check alone, so indices 5 and 6 always exist.
        /// </summary>
        internal static bool TryParse(byte[] res, out Message message)
        {
            if (res.Length != 8)
            {
                message = null;
                return false;
            }

            message = new OutputMessage
                {
                    Location = (Location) res[5],
                    OutputStates = res[6]
                };

            return true;
        }
    }
}
