/*
 * Byte-level transport contract: connect, disconnect, report state, and send and receive byte
 * lists.
 */
using System.Collections.Generic;

namespace abc_2_run.Communication
{
    internal interface IConnection
    {
        bool IsConnected { get; }

        void Connect();

        void Disconnect();

        void Send(List<byte> data);

        List<byte> Receive();
    }
}
