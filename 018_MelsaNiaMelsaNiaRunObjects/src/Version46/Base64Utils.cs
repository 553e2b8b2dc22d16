/*
 * Converts strings to and from Base64 text through their UTF-8 bytes, so decoding an encoded
 * well-formed string returns the same string.
 */
using System;
using System.Text;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
	internal class Base64Utils
	{
		internal static string Base64Encode(string plainText)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
		}

		internal static string Base64Decode(string base64EncodedData)
		{
			byte[] decodedBytes = Convert.FromBase64String(base64EncodedData);
			return Encoding.UTF8.GetString(decodedBytes);
		}
	}
}
