/*
 * Output state event. The output number comes from frame byte 5, a counter is built as an Int24
 * from offset 6, and the status code comes from byte 9.
 */
using JaldeRen;

namespace DRAREREX.QuadeDor.Protocol.Messages.Events
{
    internal class OutputMessage : EventMessage
    {
        internal int OutputNumber { get; private set; }
        internal Int24 CountSeconds { get; private set; }
        internal OutputStatusCode Status { get; private set; }

        private OutputMessage() : base(Consts.EventMessageCode.Output) { }

        internal static bool TryParse(byte[] res, out Message message)
        {
            // Ten bytes are needed so that index 9, the status, exists.
            if (res.Length < 10)
            {
                message = null;
                return false;
            }

            message = new OutputMessage
            {
                OutputNumber = res[5],
                CountSeconds = new Int24(res, 6),
                Status = (OutputStatusCode)res[9]
            };
            return true;
        }
    }
}
