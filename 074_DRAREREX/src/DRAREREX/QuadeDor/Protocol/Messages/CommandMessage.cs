/*
 * Outgoing command. Its payload is the command code followed by any subclass bytes from
 * GetCommandSpecificData, and IsValidReply decides whether a response frame answers it.
 */
using System.Collections.Generic;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages
{
    /// <summary>
    /// Представляет собой сообщение, принимаемое панелью.
    /// </summary>
    internal class CommandMessage : Message
    {
        internal Command Command { get; private set; }

        protected virtual IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            yield break;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", MessageType, Command);
        }

        internal CommandMessage(Command command) : base(MessageType.Command)
        {
            Command = command;
        }

        /// <summary>
        /// Sealed so every command payload starts with its code. Subclasses add bytes only through
        /// GetCommandSpecificData.
        /// </summary>
        protected sealed override IEnumerable<byte> GetData(IProtocol protocol)
        {
            var result = new List<byte>(GetCommandSpecificData(protocol));
            result.Insert(0, (byte)Command);

            return result;
        }

        /// <summary>
        /// responseMessage.Length is the whole frame length, so a reply with d data bytes has
        /// Length d + 6 (four header bytes, the command code and the CRC). GetProtocolVersion at 8
        /// therefore carries 2 data bytes, and GetPanelIdentification at 38 carries 32. Once the
        /// command code matches, a single-byte ACK or NAK is accepted for every command. Commands
        /// not listed here accept only ACK or NAK.
        /// </summary>
        internal virtual bool IsValidReply(ResponseMessage responseMessage)
        {
            if (responseMessage.Command != Command)
            {
                return false;
            }

            if (!responseMessage.IsAck() && !responseMessage.IsNak())
            {
                if (Command == Command.GetProtocolVersion && responseMessage.Length == 8)
                {
                    return true;
                }

                if (Command == Command.GetSystemFlags && responseMessage.Length == 14)
                {
                    return true;
                }

                if (Command == Command.GetPanelIdentification && responseMessage.Length == 38)
                {
                    return true;
                }
                if (Command == Command.GetSystemPower && responseMessage.Length == 11)
                {
                    return true;
                }
                if (Command == Command.GetLCDDisplay && responseMessage.Length == 38)
                {
                    return true;
                }
                if (Command == Command.GetLogPointer && responseMessage.Length == 8)
                {
                    return true;
                }
                if (Command == Command.GetPCX10Outputs && responseMessage.Length == 8)
                {
                    return true;
                }
                if (Command == Command.GetDateTime && responseMessage.Length == 12)
                {
                    return true;
                }
                // Variable length: at least one data byte.
                if (Command == Command.GetZoneChanges && responseMessage.Length >= 7)
                {
                    return true;
                }

                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
