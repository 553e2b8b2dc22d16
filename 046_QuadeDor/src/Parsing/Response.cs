/*
 * Carries one decoded command reply. Each Parser method fills only the fields its format has and
 * leaves the rest at these defaults.
 */
using System.Collections.Generic;

namespace QuadeDor.Parsing
{
	internal class Response
	{
		public Response()
		{
			Cmd = string.Empty;
			X = 0;
			Y = 0;
			YString = string.Empty;
			YBytes = new List<byte>();
		}

		internal string Cmd { get; set; }
		internal int X { get; set; }
		internal int Y { get; set; }
		internal string YString { get; set; }
		/// <summary>
		/// The list is created once in the constructor; Parser appends to it with AddRange rather
		/// than replacing it.
		/// </summary>
		internal List<byte> YBytes { get; private set; }
	}
}
