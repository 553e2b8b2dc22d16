/*
 * Rejects a PIN that exactly matches an entry of a fixed list, returning the whole PIN colored red
 * as the failure display; passing PINs yield an empty list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace QuadeDor.GUI
{
	internal class BlacklistValidator : PinValidatorBase
	{
		private readonly IReadOnlyList<string> _blacklist;

		internal BlacklistValidator(IEnumerable<string> blacklist)
		{
			// Null and empty entries are dropped, so a null PIN never matches and passes.
			_blacklist = blacklist.Where(s => !string.IsNullOrEmpty(s)).Distinct().ToList();
		}

		internal override bool Vaidate(string pin, out List<System.Tuple<char, System.Drawing.Color>> failureColorizedOut)
		{
			failureColorizedOut = new List<System.Tuple<char, System.Drawing.Color>>();
			if (_blacklist.Contains(pin))
			{
				failureColorizedOut.AddRange(pin.Select(c => System.Tuple.Create(c, System.Drawing.Color.Red)));
				return false;
			}
			return true;
		}
	}
}
