/*
 * Encodes text into fixed-size protocol fields, holds an epoch offset and tells which device
 * commands yield a result.
 */
using System;
using System.Text;
using JaldeRen;
using DRAREREX.Misc;

namespace QuadeDor
{
	internal static class ProtocolUtils
	{
		private static readonly int TEXT_MAX_DATA_LENGTH = 107;
		private static readonly DateTime FIRST_MONDAY_OF_2001 = new DateTime( 2001, 1, 1 );
		private static readonly DateTime BEGIN_DATE = new DateTime( 1970, 1, 1 );
		/// <summary>
		/// Seconds from 1970-01-01 to 2001-01-01: 11323 days × 86400 = 978307200.
		/// </summary>
		internal static readonly UInt32 BEGIN_DATE_SECONDS = (UInt32)( FIRST_MONDAY_OF_2001 - BEGIN_DATE ).TotalSeconds;

		internal static byte[] GetTorlarelStringBytes( string source )
		{
			// The buffer is 108 bytes but at most 107 are copied, so the last byte is always zero.
			// Longer text is cut at a byte boundary, which can split a multi-byte UTF-8 character.
			byte[] result = new byte[ TEXT_MAX_DATA_LENGTH + 1 ];
			byte[] srcBytes = Encoding.UTF8.GetBytes( source );
			for ( int i = 0; i < TEXT_MAX_DATA_LENGTH && srcBytes.Length > i; i++ )
				result[ i ] = srcBytes[ i ];
			return result;
		}

		/// <summary>
		/// Only the four listed commands give false; every other command gives true.
		/// </summary>
		internal static bool IsCommandHasResult( DeviceCommands command )
		{
			switch ( command )
			{
				case DeviceCommands.GET_VERSION:
				case DeviceCommands.SERVER_IDENT:
				case DeviceCommands.BS4_IDENT_CARD:
				case DeviceCommands.BS4_IDENT_FINGER:
					return false;
				default: 
					return true;
			}
		}
	}
}
