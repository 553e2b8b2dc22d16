/*
 * Passes default flag settings and the flag settings parser to the shared register base.
 */
using DRAREREX.Misc;

namespace QuadeDor
{
	internal abstract class OneBitRegisterBase : RegisterBase
	{
		protected OneBitRegisterBase(Msg prms, Protocol.Commands readCommand)
				 : base(prms, readCommand, new FlagRegisterSettings(), FlagRegisterSettings.Parse)
		{ }
	}
}
