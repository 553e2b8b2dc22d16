/*
 * Subclass of ParadoxTreeBase built from a Msg, with no members of its own.
 */
using DRAREREX.Misc;

namespace QuadeDor
{
	internal class AcsTemplate : ParadoxTreeBase
	{
		internal AcsTemplate(Msg msg) : base(msg) { }
	}
}
