/*
 * Computes a reflected 16-bit CRC (polynomial 0xA001, start value 0xFFFF, no final XOR) over a
 * slice of a byte array. It uses a 256-entry table that the static constructor builds once.
 */
using System;

namespace QuadeDor
{
	internal static class Crc16
	{
		private static readonly UInt16 _polynomial = 0xA001;
		private static readonly UInt16 _initialValue = 0xffff;
		private static UInt16[] _table = new UInt16[256];

		/// <summary>
		/// Entry i is the CRC of the single byte i: eight shifts, each XORing in the polynomial
		/// when the low bits of value and temp differ.
		/// </summary>
		static Crc16()
		{
			UInt16 value;
			UInt16 temp;
			for ( UInt16 i = 0; i < _table.Length; ++i )
			{
				value = 0;
				temp = i;
				for ( byte j = 0; j < 8; ++j )
				{
					if ( ( ( value ^ temp ) & 0x0001 ) != 0 )
						value = (UInt16)( ( value >> 1 ) ^ _polynomial );
					else
						value >>= 1;
					temp >>= 1;
				}
				_table[i] = value;
			}
		}

		internal static UInt16 ComputeChecksum( byte[] bytes, int startIndex, int count )
		{
			UInt16 crc = _initialValue;
			int end = startIndex + count;
			for ( int i = startIndex; i < end; ++i )
			{
				// The low byte of the running CRC XOR the input byte picks the table entry, and
				// the high byte shifts down to meet it.
				byte index = (byte)( crc ^ bytes[i] );
				crc = (UInt16)( ( crc >> 8 ) ^ _table[index] );
			}
			return crc;
		}

		/// <summary>
		/// BitConverter returns the two CRC bytes in the machine's byte order.
		/// </summary>
		internal static byte[] ComputeChecksumBytes( byte[] bytes, int startIndex, int count )
		{
			return BitConverter.GetBytes( ComputeChecksum( bytes, startIndex, count ) );
		}
	}
}
