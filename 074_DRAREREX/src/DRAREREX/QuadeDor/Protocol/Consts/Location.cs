/*
 * Location bytes: 0x00 to 0x09 singly, then for networks 1 to 3 the high hex digit is the network,
 * low digit 0 keypads, 1 expander.
 */
namespace DRAREREX.QuadeDor.Protocol.Consts
{

    internal enum Location : byte 
    {
        Panel = 0x00,
        Digi = 0x01,
        DigiChannelLow = 0x02,
        DigiChannelHigh = 0x03,
        RedCare = 0x04,
        Custom1 = 0x05,
        Custom2 = 0x06,
        Custom3 = 0x07,
        Custom4 = 0x08,
        X10 = 0x09,
        Network1Keypads  = 0x10,
        Network1Expander = 0x11,
        Network2Keypads  = 0x20,
        Network2Expander = 0x21,
        Network3Keypads  = 0x30,
        Network3Expander = 0x31,
    }

}
