using dralaria.boilerplate.data.model;
using System;
using System.Linq;
using System.Numerics;

namespace unifiedcr.module.model
{
	/// <summary>
	/// Provides extension methods for identifier data conversion and formatting operations.
	/// Contains utilities for converting binary data into various card number formats.
	/// </summary>
	internal static class IdentifierExtension
	{
		/// <summary>
		/// Converts identifier data to a decimal SmartCard number format.
		/// </summary>
		/// <param name="id">The identifier containing binary data to convert</param>
		/// <returns>A SmartCard object with decimal card number and default configuration</returns>
		public static SmartCard GetNumber( this Identifier id ) => GetNumber( id.Data );
		
		/// <summary>
		/// Converts identifier data to a hexadecimal SmartCard number format.
		/// </summary>
		/// <param name="id">The identifier containing binary data to convert</param>
		/// <returns>A SmartCard object with hexadecimal card number and default configuration</returns>
		public static SmartCard GetHexNumber( this Identifier id ) => GetHexNumber( id.Data );

		/// <summary>
		/// Converts identifier data to a 24-bit Wiegand format.
		/// </summary>
		/// <param name="id">The identifier containing binary data to convert</param>
		/// <returns>A Wiegand object with 24-bit card and facility codes</returns>
		public static Wiegand GetW24( this Identifier id ) => id.Data.GetW24();
		
		/// <summary>
		/// Converts identifier data to a 32-bit Wiegand format.
		/// </summary>
		/// <param name="id">The identifier containing binary data to convert</param>
		/// <returns>A Wiegand object with 32-bit card and facility codes</returns>
		public static Wiegand GetW32( this Identifier id ) => id.Data.GetW32();
		
		/// <summary>
		/// Converts identifier data to a 24-bit decimal Wiegand format.
		/// </summary>
		/// <param name="id">The identifier containing binary data to convert</param>
		/// <returns>A Wiegand object with 24-bit decimal data</returns>
		public static Wiegand GetW24d( this Identifier id ) => id.Data.GetW24d();
		
		/// <summary>
		/// Converts identifier data to a 32-bit decimal Wiegand format.
		/// </summary>
		/// <param name="id">The identifier containing binary data to convert</param>
		/// <returns>A Wiegand object with 32-bit decimal data</returns>
		public static Wiegand GetW32d( this Identifier id ) => id.Data.GetW32d();
		
		/// <summary>
		/// Converts inverted identifier data to a decimal SmartCard number format (HID-compatible).
		/// </summary>
		/// <param name="id">The identifier containing binary data to convert after bit inversion</param>
		/// <returns>A SmartCard object with decimal card number and default configuration</returns>
		public static SmartCard GetHidNumber( this Identifier id ) => id.Data.GetHidNumber();

		/// <summary>
		/// Converts inverted identifier data to a hexadecimal SmartCard number format (HID-compatible).
		/// </summary>
		/// <param name="id">The identifier containing binary data to convert after bit inversion</param>
		/// <returns>A SmartCard object with hexadecimal card number and default configuration</returns>
		public static SmartCard GetHidHex( this Identifier id ) => id.Data.GetHidHex();

		/// <summary>
		/// Converts inverted identifier data to a 24-bit Wiegand format (HID-compatible).
		/// </summary>
		/// <param name="id">The identifier containing binary data to convert after bit inversion</param>
		/// <returns>A Wiegand object with 24-bit card and facility codes</returns>
		public static Wiegand GetHidW24( this Identifier id ) => id.Data.GetHidW24();

		/// <summary>
		/// Converts inverted identifier data to a 32-bit Wiegand format (HID-compatible).
		/// </summary>
		/// <param name="id">The identifier containing binary data to convert after bit inversion</param>
		/// <returns>A Wiegand object with 32-bit card and facility codes</returns>
		public static Wiegand GetHidW32( this Identifier id ) => id.Data.GetHidW32();

		/// <summary>
		/// Converts byte array data to a decimal SmartCard number format.
		/// </summary>
		/// <param name="data">The byte array containing identifier data</param>
		/// <returns>A SmartCard object with decimal card number and default configuration</returns>
		public static SmartCard GetNumber( this byte[] data ) => new() { Card = new BigInteger( data , isUnsigned: true , isBigEndian: true ).ToString() , Block = 0 , KeyA = "" , KeyB = "" };
		
		/// <summary>
		/// Converts byte array data to a hexadecimal SmartCard number format.
		/// </summary>
		/// <param name="data">The byte array containing identifier data</param>
		/// <returns>A SmartCard object with hexadecimal card number and default configuration</returns>
		public static SmartCard GetHexNumber( this byte[] data ) => new() { Card = data.Aggregate( "" , ( x , y ) => x + y.ToString( "X2" ) ) , Block = 0 , KeyA = "" , KeyB = "" };

		/// <summary>
		/// Converts byte array data to a 24-bit Wiegand format.
		/// </summary>
		/// <param name="data">The byte array containing identifier data</param>
		/// <returns>A Wiegand object with the last two bytes as card number and the byte before them as facility code</returns>
		public static Wiegand GetW24(this byte[] data)
		{
			// Size 3 marks the 24-bit layout: the last two bytes form the card number and the byte
			// before them the facility code.
			var result = new Wiegand();

			switch (data.Length)
			{
				// Two bytes or fewer become the card number as a whole. An empty array gives 0.
				case <= 2 :
				{
					var barray = new BigInteger( data , isUnsigned: true , isBigEndian: true );
					var hex    = barray.ToString("X2");
					// The value is read big-endian and unsigned, then passed through hex text to
					// become a uint. For example 0x34,0x56 gives 13398.
					result.Card = uint.Parse( hex , System.Globalization.NumberStyles.HexNumber );
				}
				break;

				default:
				{
					var valueA = data.AsSpan()[^2..].ToArray( );
					var barray = new BigInteger( valueA , isUnsigned: true , isBigEndian: true );
					var hex    = barray.ToString("X2");
					result.Card = uint.Parse( hex , System.Globalization.NumberStyles.HexNumber );
				}
				break;
			}
			
			string facility;
			switch (data.Length)
			{
				// With fewer than three bytes there is no facility byte, so the facility is 0.
				case < 3:
					facility = "0";
					break;

				default:
				{
					// The third byte from the end. For 12 34 56 the facility is 0x12 = 18 and the
					// card is 0x3456.
					var valueB = data.AsSpan()[^3..^2].ToArray( );
					var barray = new BigInteger( valueB , isUnsigned: true , isBigEndian: true );
					var hex    = barray.ToString("X2");
					facility = hex;
				}
				break;
			}

			result.Facility = uint.Parse( facility , System.Globalization.NumberStyles.HexNumber );
			result.Size     = 3;
			
			return result;
		}

		/// <summary>
		/// Converts byte array data to a 32-bit Wiegand format.
		/// </summary>
		/// <param name="data">The byte array containing identifier data</param>
		/// <returns>A Wiegand object with the last two bytes as card number and the two bytes before them as facility code</returns>
		public static Wiegand GetW32(this byte[] data)
		{
			// Size 4 marks the 32-bit layout: the last two bytes form the card number and the two
			// bytes before them the facility code.
			var result = new Wiegand();
			
			switch (data.Length)
			{
				case <= 2:
				{
					var barray = new BigInteger(data, isUnsigned: true, isBigEndian: true);
					var hex = barray.ToString("X2");
					result.Card = uint.Parse( hex , System.Globalization.NumberStyles.HexNumber );
				}
				break;

				default:
				{
					// Bytes before the last two go to the facility, not the card, so the card
					// never exceeds 0xFFFF.
					var barray = new BigInteger(data[^2..], isUnsigned: true, isBigEndian: true);
					var hex = barray.ToString("X2");
					result.Card = uint.Parse( hex , System.Globalization.NumberStyles.HexNumber );
				}
				break;
			}

			string facility;
			switch (data.Length)
			{
				// The facility needs two bytes before the card bytes, so anything shorter than
				// four bytes gives facility 0.
				case < 4:
					facility = "0";
					break;

				default:
				{
					// For 00 01 00 02 the facility is 1 and the card is 2. Bytes before the last
					// four are ignored.
					var valueB = data.AsSpan()[^4..^2].ToArray( );
					var barray = new BigInteger( valueB , isUnsigned: true , isBigEndian: true );
					var hex    = barray.ToString("X2");
					facility = hex;
				}
				break;
			}
			
			result.Facility = uint.Parse( facility , System.Globalization.NumberStyles.HexNumber );
			result.Size     = 4;
			
			return result;
		}

		/// <summary>
		/// Converts byte array data to a 24-bit decimal Wiegand format.
		/// </summary>
		/// <param name="data">The byte array containing identifier data</param>
		/// <returns>A Wiegand object with 24-bit decimal data</returns>
		public static Wiegand GetW24d(this byte[] data)
		{
			// Only Card and Size are set here, so Facility keeps its default.
			var result = new Wiegand();

			switch (data.Length)
			{
				case > 3:
				{
					// Longer input keeps only the last three bytes, so the card fits in 24 bits.
					// For 01 02 03 04 the card is 0x020304 = 131844.
					var valueB = data[^3..];
					var barray = new BigInteger( valueB , isUnsigned: true , isBigEndian: true );
					var hex    = barray.ToString("X2");
					result.Card = uint.Parse( hex , System.Globalization.NumberStyles.HexNumber );
				}
				break;
				
				default:
				{
					// Three bytes or fewer are used whole. An empty array gives 0.
					var barray = new BigInteger( data , isUnsigned: true , isBigEndian: true );
					var hex    = barray.ToString("X2");
					result.Card = uint.Parse( hex , System.Globalization.NumberStyles.HexNumber );
				}
				break;
			}
			result.Size = 3;
			
			return result;
		}

		/// <summary>
		/// Converts byte array data to a 32-bit decimal Wiegand format.
		/// </summary>
		/// <param name="data">The byte array containing identifier data</param>
		/// <returns>A Wiegand object with 32-bit decimal data</returns>
		public static Wiegand GetW32d(this byte[] data)
		{
			// Only Card and Size are set here, so Facility keeps its default.
			var result = new Wiegand();

			switch (data.Length)
			{
				case > 4:
				{
					// Longer input keeps only the last four bytes, which always fit a uint. For 01
					// FF FF FF FF the card is 4294967295.
					var valueB = data[^4..];
					var barray = new BigInteger( valueB , isUnsigned: true , isBigEndian: true );
					var hex    = barray.ToString("X2");
					result.Card = uint.Parse( hex , System.Globalization.NumberStyles.HexNumber );
				}
				break;
				
				default:
				{
					// Four bytes or fewer are used whole. An empty array gives 0.
					var barray = new BigInteger( data , isUnsigned: true , isBigEndian: true );
					var hex    = barray.ToString("X2");
					result.Card = uint.Parse( hex , System.Globalization.NumberStyles.HexNumber );
				}
				break;
			}
			result.Size = 4;
			
			return result;
		}
		
		/// <summary>
		/// Converts byte array data to a decimal SmartCard number format (HID-compatible with bit inversion).
		/// </summary>
		/// <param name="data">The byte array containing identifier data</param>
		/// <returns>A SmartCard object with decimal card number and default configuration</returns>
		public static SmartCard GetHidNumber(this byte[] data)
			=> GetNumber( InvertBits( data ) );
		
		/// <summary>
		/// Converts byte array data to a hexadecimal SmartCard number format (HID-compatible with bit inversion).
		/// </summary>
		/// <param name="data">The byte array containing identifier data</param>
		/// <returns>A SmartCard object with hexadecimal card number and default configuration</returns>
		public static SmartCard GetHidHex(this byte[] data)
			=> GetHexNumber( InvertBits( data ) );

		/// <summary>
		/// Converts byte array data to a 24-bit Wiegand format (HID-compatible with bit inversion).
		/// </summary>
		/// <param name="data">The byte array containing identifier data</param>
		/// <returns>A Wiegand object with 24-bit card and facility codes</returns>
		public static Wiegand GetHidW24(this byte[] data) => InvertBits( data ).GetW24( );

		/// <summary>
		/// Converts byte array data to a 32-bit Wiegand format (HID-compatible with bit inversion).
		/// </summary>
		/// <param name="data">The byte array containing identifier data</param>
		/// <returns>A Wiegand object with 32-bit card and facility codes</returns>
		public static Wiegand GetHidW32(this byte[] data) => InvertBits( data ).GetW32( );

		/// <summary>
		/// Inverts all bits in the byte array by applying bitwise NOT operation to each byte.
		/// </summary>
		/// <param name="data">The byte array to invert</param>
		/// <returns>A new byte array with all bits inverted</returns>
		private static byte[] InvertBits(byte[] data)
			=> data.Select( b => ( byte ) ~b ).ToArray( );
	}
}
