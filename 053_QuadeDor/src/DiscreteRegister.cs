using DRAREREX.Misc;
using System.Collections.Concurrent;
using QuadeDor.modbuswrapper_run.Protocol;

namespace QuadeDor
{
  /// <summary>
  /// Read-only; polling comes entirely from the base with the discrete-input read command.
  /// </summary>
  internal class DiscreteRegister : OneBitRegisterBase
  {
    internal DiscreteRegister(Msg prms) : base(prms, Protocol.Commands.READ_DISCRETE_INPUT)
    {

    }
  }
}
