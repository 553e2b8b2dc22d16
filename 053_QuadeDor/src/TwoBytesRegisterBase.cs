/*
 * Passes default digital settings and the digital settings parser to the shared register base
 * constructor.
 */
using DRAREREX.Misc;

namespace QuadeDor
{
	internal abstract class TwoBytesRegisterBase : RegisterBase
	{
		protected TwoBytesRegisterBase(Msg prms, Protocol.Commands readCommand)
				 : base(prms, readCommand, new DigitalRegisterSettings(), DigitalRegisterSettings.Parse)
		{ }
	}
}
