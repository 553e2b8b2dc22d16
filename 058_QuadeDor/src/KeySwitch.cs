using DRAREREX.Misc;

namespace QuadeDor
{
	internal class KeySwitch : ParadoxTreeBase
	{
		internal KeySwitch(Msg msg) : base(msg) { }
	}
}
