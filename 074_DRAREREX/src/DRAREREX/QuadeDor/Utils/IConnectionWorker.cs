/*
 * Contract for a link that connects from a settings object, reconnects, sends bytes, and sends
 * then takes a reply under a read timeout; ProcessResponse pairs a sent command with its response.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.Sockets;
using JaldeRen;

namespace DRAREREX.QuadeDor.Utils
{
    internal interface IConnectionWorker
    {
        bool IsConnected { get; }
        void Disconnect();
        bool Reconnect();
        int Send(byte[] data);
        int Send(List<byte> data);
        int SendAndGetReply(int readTimeout, byte[] data, out byte[] reply);
        bool HasDifferentConnection(Object p);

        bool Connect(Object settings);
    }

    internal delegate void ProcessResponse(Protocol.Messages.CommandMessage command, Protocol.Messages.ResponseMessage response);

}
