/*
 * UDP form of the transport. Each receive fills one message buffer with one datagram and records
 * the sender in the message's SourceAddress. Each send emits the whole payload as one datagram to
 * the message's destination.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using Zenbebex.SPC.run.Contracts;

namespace Zenbebex.SPC.run.Transport
{
    internal class UdpTransport : TransportBase
    {
        internal UdpTransport()
           : base(SocketType.Dgram, ProtocolType.Udp)
        {
        }

        protected override void OnBeginReceive(AsyncCallback callback, TransportMessage message)
        {
            // The message is passed both as the async state and through its SourceAddress field by
            // ref. OnEndReceive gets the message back from AsyncState and reads the sender from
            // that same field.
            Socket.BeginReceiveFrom(message.Buffer,
                                        0,
                                        message.Buffer.Length,
                                        SocketFlags.None,
                                        ref message.SourceAddress,
                                        callback,
                                        message);
        }

        protected override TransportMessage OnEndReceive(IAsyncResult result)
        {
            var message = (TransportMessage)result.AsyncState;
            // Count is the datagram's length. If a datagram is longer than Buffer, EndReceiveFrom
            // throws instead of returning a partial count.
            message.Count = Socket.EndReceiveFrom(result, ref message.SourceAddress);
            return message;
        }

        protected override void OnSend(ITransportMessage message)
        {
            // Data builds a new list on each read. Both reads hold the same bytes, so the count
            // matches the array.
            Socket.SendTo(message.Data.ToArray(), 0, message.Data.Count, SocketFlags.None, message.Destination);
        }
    }
}
