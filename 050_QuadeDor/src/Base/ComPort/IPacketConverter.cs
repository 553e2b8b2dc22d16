/*
 * Contract for turning a request object into bytes and pulling an answer object out of received
 * bytes.
 */
using System.Collections.Generic;

namespace QuadeDor.Base.ComPort {
    internal interface IPacketConverter<RequestPacket, AnswerPacket>
            where RequestPacket : class
            where AnswerPacket : class {
        List<byte> Build(RequestPacket packet);

        AnswerPacket Parse(ref List<byte> data);
    }
}
