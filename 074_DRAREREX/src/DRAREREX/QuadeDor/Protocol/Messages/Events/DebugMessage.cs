/*
 * Wraps a debug event frame's text. TryParse extracts the text and reports failure as false
 * instead of throwing.
 */
using System;

namespace DRAREREX.QuadeDor.Protocol.Messages.Events
{
    using System.Text;

    internal class DebugMessage: EventMessage
    {
        internal DebugMessage(string message)
            : base(Consts.EventMessageCode.Debug)
        {
            Message = message;
        }

        internal string Message { get; private set; }

        public override  string ToString()
        {
            return String.Format("{0} {1}", base.ToString(), Message);
        }

        internal static bool TryParse(byte[] res, out Message message)
        {
            try
            {
                // The text runs from index 5 up to, but not including, the last byte. A 10-byte
                // frame gives 4 characters, and a frame shorter than 6 bytes makes GetString
                // throw, so the catch returns false.
                string msg = Encoding.ASCII.GetString(res, 5, res.Length - 6);
                message = new DebugMessage(msg);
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
