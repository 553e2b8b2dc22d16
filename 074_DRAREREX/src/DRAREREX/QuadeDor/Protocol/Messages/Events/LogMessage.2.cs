/*
 * Parses a log event frame into raw log records, leaving the decoding of the records to
 * IProtocol.GetRawLogMessages. ToString lists them separated by spaces.
 */
using System;
using System.Collections.Generic;
using DRAREREX.QuadeDor.Protocol.Consts;
using DRAREREX.QuadeDor.Protocol.Messages.Structs;

namespace DRAREREX.QuadeDor.Protocol.Messages.Events
{
    internal class LogMessage : EventMessage
    {
        internal IEnumerable<RawLogMessage> EventData { get; private set; }

        internal LogMessage()
            : base(EventMessageCode.Log)
        {
        }

        public override string ToString()
        {
            return String.Format("{0} {1} {2}", 
                                 this.MessageType, this.EventCode, String.Join(" ", this.EventData));
        }

        internal static bool TryParse(byte[] res, IProtocol protocol, out Message message)
        {
            // Frames shorter than 14 bytes are rejected before anything is read.
            if (res.Length < 14)          // Minimum message size
            {
                message = null;
                return false;
            }

            try
            {
                // The byte at index 2 gives the payload size plus 6, and the payload starts at
                // index 5. For example, res[2] = 22 copies 16 bytes from indices 5 to 20; a res[2]
                // below 6 or past the array's end throws and ends in the catch.
                byte[] remainder = new byte[res[2] - 6];
                Array.Copy(res, 5, remainder, 0, remainder.Length);

                message = new LogMessage
                {
                    EventData = protocol.GetRawLogMessages(remainder)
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
