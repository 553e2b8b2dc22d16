using System;

namespace QuadeDor.keywatcher_run.Protocol.Data
{
    /// <summary>
    /// The device refused a request (its status code, and a second one where the answer has two),
    /// or answered it with a frame that does not fit (code 0x100).
    /// </summary>
    internal class SendPacketException : Exception
    {
        public Packet Request { get; private set; }
        public Packet Answer { get; private set; }
        public ushort Code { get; private set; }
        public ushort Code2 { get; private set; }

        public SendPacketException(Packet req, Packet ask, ushort code)
            : base(ProtocolConsts.GetErrorCode(code))
        {
            Request = req;
            Answer = ask;
            Code = code;
        }

        public SendPacketException(Packet req, Packet ask, ushort code, ushort code2)
            : base(ProtocolConsts.GetErrorCode(code) + ", " + ProtocolConsts.GetErrorCode(code2))
        {
            Request = req;
            Answer = ask;
            Code = code;
            Code2 = code2;
        }
    }
}
