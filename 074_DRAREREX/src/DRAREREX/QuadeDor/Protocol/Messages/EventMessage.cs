/*
 * Base of panel event messages, whose payload is the event code followed by Data. TryParse
 * dispatches on frame byte 4 to the zone, area, output, user and log parsers. Other event codes,
 * including date/time, network, X10, command-output and test-user events, yield no message.
 */
using System.Collections.Generic;
using System.Linq;
using DRAREREX.QuadeDor.Protocol.Consts;
using DRAREREX.QuadeDor.Protocol.Messages.Events;

namespace DRAREREX.QuadeDor.Protocol.Messages
{
    /// <summary>
    /// Представляет сообщение о событии, передаваемое панелью.
    /// </summary>
    internal class EventMessage : Message
    {
        protected internal EventMessageCode EventCode { get; protected set; }

        /// <summary>
        /// Subclasses override this with computed values. The base default is the empty sequence
        /// set in the constructor.
        /// </summary>
        protected internal virtual IEnumerable<byte> Data { get; protected set; }

        internal EventMessage(EventMessageCode code)
            : base(MessageType.Message)
        {
            EventCode = code;
            Data = Enumerable.Empty<byte>();
        }

        /// <summary>
        /// Sealed so every event payload begins with its code, whatever Data a subclass supplies.
        /// </summary>
        protected sealed override IEnumerable<byte> GetData(IProtocol protocol)
        {
            var result = new List<byte>(Data);
            result.Insert(0, (byte)EventCode);

            return result;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", MessageType, EventCode);
        }

        internal static bool TryParse(byte[] res, IProtocol protocol, out Message message)
        {
            // Six bytes is the shortest frame holding the code at index 4 plus one more byte. The
            // individual parsers demand more.
            if (res.Length < 6)
            {
                message = null;
                return false;
            }

            switch ((EventMessageCode)res[4])
            {
                case EventMessageCode.Zone:
                    return ZoneMessage.TryParse(res, protocol, out message);
                case EventMessageCode.Area:
                    return AreaMessage.TryParse(res, protocol, out message);
                case EventMessageCode.Output:
                    // The output parser takes no protocol because its offsets do not depend on it.
                    return OutputMessage.TryParse(res, out message);
                case EventMessageCode.User:
                    return UserMessage.TryParse(res, protocol, out message);
                case EventMessageCode.DateTime:
                    break;
                case EventMessageCode.Log:
                    return LogMessage.TryParse(res, protocol, out message);
                case EventMessageCode.Network:
                    break;
                case EventMessageCode.X10Output:
                    break;
                case EventMessageCode.CommandOutput:
                    break;
                case EventMessageCode.TestUserRequest:
                    break;
                default:
                    break;
            }

            // The cases that break reach this point and report failure.
            message = null;
            return false;
        }
    }
}
