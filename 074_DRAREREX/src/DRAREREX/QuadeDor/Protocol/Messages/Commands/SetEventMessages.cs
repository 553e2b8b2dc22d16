/*
 * Tells the panel which event messages to send by casting the EventMessages value to UInt16.
 * BitConverter emits it in host byte order, for example 0x0102 as 0x02, 0x01 on little-endian
 * machines.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class SetEventMessages : CommandMessage
    {
        internal EventMessages EventMessages { get; private set; }

        internal SetEventMessages(EventMessages messages)
            : base(Command.SetEventMessages)
        {
            EventMessages = messages;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            return System.BitConverter.GetBytes((UInt16) EventMessages);
        }
    }
}
