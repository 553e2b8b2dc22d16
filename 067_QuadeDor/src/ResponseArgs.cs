/*
 * Event data for Transport.OnResponse, wrapping each received byte block in a Message.
 */
using System;

namespace QuadeDor
{
    sealed class ResponseArgs: EventArgs
    {
        internal Message Command { get; private set; }

        internal ResponseArgs(byte[] respCommand)
        {
            Command = new Message(respCommand);
        }
    }
}
