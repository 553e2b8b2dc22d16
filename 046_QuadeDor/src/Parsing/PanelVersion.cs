/*
 * Parses a panel version reply into prefix, module name and major/minor numbers. TryParse returns
 * false with a null result for a null packet or for any text the pattern rejects.
 */
using System;
using System.Text.RegularExpressions;

namespace QuadeDor.Parsing
{
	using Transport;

	internal sealed class PanelVersion
	{
		/// <summary>
		/// The pattern requires a NUL character right before the end, and Trim keeps it because NUL
		/// is not whitespace. Major is one digit and minor exactly two, so byte.Parse cannot
		/// overflow; a minor of "05" becomes 5.
		/// </summary>
		private static readonly Regex _regex =
			new Regex(@"^(?<prefix>VN)\*\W(?<module>GALAXY-\d{2,3})(\s{1,2})V.(?<major>\d)\.(?<minor>\d{2})\0$");

		internal readonly string Prefix;
		internal readonly string Module;
		internal readonly byte Major;
		internal readonly byte Minor;

		private PanelVersion(string prefix, string module, byte major, byte minor)
		{
			Prefix = prefix;
			Module = module;
			Major = major;
			Minor = minor;
		}

		internal static bool TryParse(Packet packet, out PanelVersion result)
		{
			result = null;
			if (packet == null)
				return false;

			Match match = _regex.Match(packet.DataString.Trim());
			if (!match.Success)
				return false;

			result = new PanelVersion(match.Groups["prefix"].Value, match.Groups["module"].Value,
									  byte.Parse(match.Groups["major"].Value), byte.Parse(match.Groups["minor"].Value));
			return true;
		}
	}
}
