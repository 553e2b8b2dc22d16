/*
 * Log-pointer event carrying a 16-bit log number. TryParse reads it from frame bytes 5 and 6, and
 * Data writes it back as two bytes.
 */
using System;
using System.Collections.Generic;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Events
{
    internal class LogMessage : EventMessage
    {
        internal int LogNumber { get; set; }

        protected internal override IEnumerable<byte> Data
        {
            get
            {
                // Convert.ToUInt16 throws OverflowException for values outside 0–65535.
                // BitConverter uses the machine's byte order, as does the read in TryParse.
                return BitConverter.GetBytes(Convert.ToUInt16(LogNumber));
            }
            protected set { }
        }

        private LogMessage()
            : base(EventMessageCode.Log)
        {

        }

        internal static bool TryParse(byte[] res, IProtocol protocol, out Message message)
        {
            // Seven bytes ensure that bytes 5 and 6 both exist.
            if (res.Length < 7)
            {
                message = null;
                return false;
            }

            message = new LogMessage
            {
                LogNumber = BitConverter.ToUInt16(res, 5)
            };

            return true;
        }
    }
}
