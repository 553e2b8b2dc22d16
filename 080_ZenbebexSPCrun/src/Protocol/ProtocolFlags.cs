/*
 * Protocol flags that combine in one byte, such as Encrypted | Compressed = 0x05.
 */
using System;

namespace Zenbebex.SPC.run.Protocol
{
    [Flags]
    internal enum ProtocolFlags : byte
    {
        Encrypted = 0x01,
        Compressed = 0x04,
        NotReplyCompressed = 0x08,
    }
}
