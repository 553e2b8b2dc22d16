/*
 * Turns raw panel packets into Event and Response objects. ParseEvent reads an event packet
 * according to its SIA level: either a plain code-and-number form, or a timestamped form with
 * slash-separated tags. For level 3/4 it also pulls text from the companion ASCII packet. The
 * ParseCmd methods decode command replies shaped as a single character, letters with digits then
 * '*' and a value, or letters then '*' and a value; each returns null for a null packet or data, a
 * pattern mismatch, or a number that does not fit an int.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace QuadeDor.Parsing
{
	using QuadeDor.Transport;

	internal class Parser
	{
		internal enum SiaLevel { Level_0_1, Level_2, Level_3_4 }

		/// <summary>
		/// These patterns are unanchored, so Match returns the first fitting substring and
		/// tolerates bytes around it.
		/// </summary>
		private static readonly Regex _regexSiaLevel_0_1 = new Regex(@"([A-Z]+)([0-9]*)", RegexOptions.Compiled);
		/// <summary>
		/// Matches either "da" date plus "/ti" time with seconds, or "ti" time without seconds,
		/// followed by one or more "/" tags. Each tag is kept as a separate capture of the ext
		/// group.
		/// </summary>
		private static readonly Regex _regexSiaLevel_2_3_4 = new Regex(@"((da(?<date>\d\d-\d\d-\d\d)/ti(?<time>\d\d:\d\d:\d\d))|(ti(?<time>\d\d:\d\d)))(?<ext>/[a-zA-Z]+[0-9]*)+",
																	   RegexOptions.Compiled);
		private static readonly Regex _regexCmdXY = new Regex(@"([A-Z]+)([0-9]+)\*([0-9]+)", RegexOptions.Compiled);
		private static readonly Regex _regexCmdXYYY = new Regex(@"([A-Z]+)([0-9]+)\*(.+)", RegexOptions.Compiled);
		private static readonly Regex _regexCommandXBytes = new Regex(@"([A-Z]+)([0-9]+)\*.*", RegexOptions.Compiled);
		private static readonly Regex _regexCommandYYYY = new Regex(@"([A-Z]+)\*(.+)", RegexOptions.Compiled);

		public static Event ParseEvent(EventPackets eventPackets, SiaLevel siaLevel)
		{
			if (!eventPackets.IsValid)
				return null;

			string asciiPacket = Encoding.ASCII.GetString(eventPackets.EventPacket.Data.ToArray());

			Event siaEvent = new Event();

			switch (siaLevel)
			{
				case SiaLevel.Level_0_1:
				{
					// For example, "BA12" gives Name BA and Zone 12. Without digits, or with more
					// digits than fit an int, Zone stays null. Time is never set at this level.
					Match match = _regexSiaLevel_0_1.Match(asciiPacket);
					if (!match.Success)
						return null;

					siaEvent.Name = match.Groups[1].Captures[0].Value;
					int zoneOrGroup;
					if (Int32.TryParse(match.Groups[2].Captures[0].Value, out zoneOrGroup))
						siaEvent.Zone = zoneOrGroup;
				}
				break;

				case SiaLevel.Level_2:
				case SiaLevel.Level_3_4:
				{
					Match match = _regexSiaLevel_2_3_4.Match(asciiPacket);
					if (!match.Success)
						return null;

					// Name starts empty and is taken from the last tag that does not set an id
					// field.
					siaEvent.Name = String.Empty;

					DateTime time = DateTime.Now;
					// Both date and time must parse, or Time stays MinValue. A time-only stamp
					// parsed with "HH:mm" carries today's date.
					if (match.Groups["date"].Captures.Count == 1 && match.Groups["time"].Captures.Count == 1)
					{
						DateTime datePart;
						DateTime timePart;
						if (DateTime.TryParseExact(match.Groups["date"].Captures[0].Value, "yy-MM-dd",
												   null, System.Globalization.DateTimeStyles.None, out datePart)
							&&
							DateTime.TryParseExact(match.Groups["time"].Captures[0].Value, "HH:mm:ss",
												   null, System.Globalization.DateTimeStyles.None, out timePart))
						{
							siaEvent.Time = datePart.Add(timePart.TimeOfDay);
						}
					}
					else if (match.Groups["date"].Captures.Count == 0 && match.Groups["time"].Captures.Count == 1 &&
					         DateTime.TryParseExact(match.Groups["time"].Captures[0].Value, "HH:mm",
					                                null, System.Globalization.DateTimeStyles.None, out time))
					{
						siaEvent.Time = time;
					}

					foreach (Capture capture in match.Groups["ext"].Captures)
					{
						// The two letters after the slash are the tag, and the rest must parse as
						// an int. For example, "/ri3" sets Group 3, "/id5" User 5, "/pi2"
						// Peripheral 2, "/BA07" Name BA and Zone 7, and "/BA" Name BA only. Later
						// tags overwrite earlier values.
						string tag = capture.Value.Substring(1, 2);
						int id;
						if (!Int32.TryParse(capture.Value.Substring(3), out id))
						{
							siaEvent.Name = tag;
							continue;
						}
						switch (tag)
						{
							case "ri":
							{
								siaEvent.Group = id;
								break;
							}
							case "id":
							{
								siaEvent.User = id;
								break;
							}
							case "pi":
							{
								siaEvent.Peripheral = id;
								break;
							}
							default:
							{
								siaEvent.Name = tag;
								siaEvent.Zone = id;
								break;
							}
						}
					}
				}
				break;
			}

			string asciiExInfo = Encoding.ASCII.GetString(eventPackets.ASCIIPacket.Data.ToArray());
			// Only level 3/4 uses the ASCII packet text; the other levels keep Additional and
			// ExInfo empty.
			if (siaLevel == SiaLevel.Level_3_4)
			{
				// ExInfo is the text from index 12 on, and Additional takes at most ten characters
				// from index 1, so indexes 0 and 11 go into neither. For example, a 5-character
				// text "A1234" gives ExInfo "A1234" and Additional "1234".
				siaEvent.ExInfo = asciiExInfo.Length < 12 ? asciiExInfo : asciiExInfo.Substring(12);
				// Shorter packets yield only the characters present. A leading sign is moved to
				// the end, e.g. "-12" becomes "12-".
				siaEvent.Additional = asciiExInfo.Substring(Math.Min(1, asciiExInfo.Length), Math.Max(0, Math.Min(10, asciiExInfo.Length - 1))).Trim();
				char sign = siaEvent.Additional.FirstOrDefault();
				if (sign == '+' || sign == '-')
					siaEvent.Additional = siaEvent.Additional.Substring(1) + sign;
			}

			return siaEvent;
		}

		public static Response ParseCmd(Packet packet)
		{
			if (packet == null || packet.Data == null)
				return null;

			string command = Encoding.ASCII.GetString(packet.Data.ToArray());

			const int CmdLength = 1;
			// The whole packet must be exactly one character; an empty or longer packet gives
			// null.
			if (command.Length != CmdLength)
				return null;

			return new Response { Cmd = command };
		}

		public static Response ParseCmdXY(Packet packet)
		{
			if (packet == null || packet.Data == null)
				return null;

			string command = Encoding.ASCII.GetString(packet.Data.ToArray());

			// For example, "AB12*3" gives Cmd AB, X 12 and Y 3. Digits too large for an int make
			// the result null.
			Match match = _regexCmdXY.Match(command);
			if (!match.Success)
				return null;

			Response response = new Response();

			response.Cmd = match.Groups[1].Value;

			int x;
			if (!Int32.TryParse(match.Groups[2].Value, out x))
				return null;
			response.X = x;

			int y;
			if (!Int32.TryParse(match.Groups[3].Value, out y))
				return null;
			response.Y = y;

			return response;
		}

		public static Response ParseCmdXYYY(Packet packet)
		{
			if (packet == null || packet.Data == null)
				return null;

			string command = Encoding.ASCII.GetString(packet.Data.ToArray());

			// Y is kept as text: everything after the '*' up to a line break. For example,
			// "AB4*on" gives X 4 and YString "on".
			Match match = _regexCmdXYYY.Match(command);
			if (!match.Success)
				return null;

			Response response = new Response();

			response.Cmd = match.Groups[1].Value;

			int x;
			if (!Int32.TryParse(match.Groups[2].Value, out x))
				return null;
			response.X = x;

			response.YString = match.Groups[3].Value;

			return response;
		}

		public static Response ParseCommandXBytes(Packet packet)
		{
			if (packet == null || packet.Data == null)
				return null;

			string command = Encoding.ASCII.GetString(packet.Data.ToArray());

			Match match = _regexCommandXBytes.Match(command);
			if (!match.Success)
				return null;

			Response response = new Response();

			response.Cmd = match.Groups[1].Value;

			int x;
			if (!Int32.TryParse(match.Groups[2].Value, out x))
				return null;
			response.X = x;

			// Y is copied from the raw bytes rather than the decoded string, so non-ASCII bytes
			// survive. The offset counts the letters, the digits and the '*' from the first byte
			// of the packet, so it lines up only when the command starts there. For example,
			// "AB12*" followed by three bytes gives an offset of 5 and a Y length of 3; Y may be
			// empty.
			int cmdAndXLength = match.Groups[1].Length + match.Groups[2].Length + 1;
			int yLength = packet.Data.Count - cmdAndXLength;
			response.YBytes.AddRange(packet.Data.Skip(cmdAndXLength).Take(yLength));

			return response;
		}

		public static Response ParseCommandYYYY(Packet packet)
		{
			if (packet == null || packet.Data == null)
				return null;

			string command = Encoding.ASCII.GetString(packet.Data.ToArray());

			// No digits may stand between the letters and '*'. For example, "AB*text" gives Cmd AB
			// and YString "text", and X and Y stay 0.
			Match match = _regexCommandYYYY.Match(command);
			if (!match.Success)
				return null;

			return new Response { Cmd = match.Groups[1].Value, YString = match.Groups[2].Value };
		}
	}
}
