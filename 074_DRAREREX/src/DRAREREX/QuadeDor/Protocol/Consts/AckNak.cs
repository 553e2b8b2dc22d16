/*
 * One-byte reply codes: the ASCII ACK (0x06) and NAK (0x15) characters.
 */
namespace DRAREREX.QuadeDor.Protocol.Consts
{

    internal enum AckNak : byte 
    {
        Ack = 0x06,
        Nak = 0x15
    }

}
