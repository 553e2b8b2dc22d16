/*
 * Named byte values that match the frame start, end and lead bytes used in Packet.
 */
namespace QuadeDor
{
	internal abstract class ControlSymbols
	{
		internal const byte BGN = 0x02;
		
		internal const byte END = 0x04;
		
		internal const byte PNL = 0x03;
	}
}
