using DRAREREX.Misc;
using System.Collections.Concurrent;
using QuadeDor.modbuswrapper_run.Protocol;

namespace QuadeDor
{
  /// <summary>
  /// Read-only; polling comes entirely from the base with the input-register read command.
  /// </summary>
  internal class InputRegister : TwoBytesRegisterBase
  {
    internal InputRegister(Msg prms) : base(prms, Protocol.Commands.READ_INPUT)
    {

    }
  }
}
