/*
 * Decodes identification packets from access terminals into a card, a PIN and a fingerprint
 * template, and holds the verdict fields kept for them. TryParse reads a fixed 24-byte header
 * followed by a template whose length the header gives. TryParseBS4 reads only a card number and
 * leaves the other fields zero or empty. Both pass the first four bytes to the private
 * constructor, which splits them into the two card halves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Card = JaldeRen.User.Card;

namespace QuadeDor
{
	internal class IdentificationResult
	{
		internal byte Status { get; private set; }
		internal uint Id { get; private set; }
		internal Card Card { get; private set; }
		internal uint Code { get; private set; }
		internal AccessMode Mode { get; private set; }
		internal string Name { get; private set; }

		internal IdentificationResult(byte status, uint id, Card card, uint code, AccessMode mode, string name)
		{
			Status = status;
			Id = id;
			Card = card;
			Code = code;
			Mode = mode;
			Name = name;
		}
	}

	internal class IdentificationData
	{
		private IdentificationData(uint digitCard)
		{
			// The low 16 bits become the first Card argument and the high 16 bits the second, both
			// as decimal text; 0x00051234 gives "4660" and "5".
			Card = new Card((digitCard & 0xFFFF).ToString(), (digitCard >> 16).ToString());
		}

		internal Card Card { get; private set; }
		internal uint PIN { get; private set; }
		internal byte TemplateQuality { get; private set; }
		internal uint TemplateFormat { get; private set; }
		internal byte[] TemplateData { get; private set; }

		internal static bool TryParse(List<byte> source, out IdentificationData data)
		{
			data = null;
			if (source == null || source.Count < 24)
				return false;
			// Bytes 20 to 23 hold the template length, read in the machine's byte order.
			uint templateSize = BitConverter.ToUInt32(source.Skip(20).Take(4).ToArray(), 0);
			// Adding as long keeps a length near uint.MaxValue from wrapping round; the packet
			// must be exactly header plus template, so any extra or missing byte rejects it.
			if ((long)templateSize + 24 != source.Count)
				return false;
			data = new IdentificationData(BitConverter.ToUInt32(source.Take(4).ToArray(), 0))
			{
				// Bytes 8 to 14 are not read, and the quality is byte 15 alone.
				PIN = BitConverter.ToUInt32(source.Skip(4).Take(4).ToArray(), 0),
				TemplateQuality = source[15],
				TemplateFormat = BitConverter.ToUInt32(source.Skip(16).Take(4).ToArray(), 0),
				TemplateData = source.GetRange(24, (int)templateSize).ToArray()
			};
			return true;
		}

		internal static bool TryParseBS4(List<byte> source, out IdentificationData data)
		{
			if(source == null || source.Count < 4)
			{
				data = null;
				return false;
			}
			data = new IdentificationData(BitConverter.ToUInt32(source.Take(4).ToArray(), 0))
			{
				PIN = 0,
				TemplateQuality = 0,
				TemplateFormat = 0,
				TemplateData = new byte[0]
			};
			return true;
		}
	}
}
