/*
 * Adds nothing to HikTreeBase; its constructor only forwards the message parameters.
 */
namespace QuadeDor
{
    using DRAREREX.Misc;

    internal class CardGen : HikTreeBase
	{
		internal CardGen(Msg prms)
			: base(prms)
		{
		}
    }
}
