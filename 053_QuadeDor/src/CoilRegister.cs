using System;
using System.Threading.Tasks;
using DRAREREX.Misc;
using System.Collections.Concurrent;
using QuadeDor.Transport;
using QuadeDor.modbuswrapper_run;
using QuadeDor.modbuswrapper_run.Protocol;

namespace QuadeDor
{
  /// <summary>
  /// SET_VALUE queues true and RESET_VALUE queues false; only the latest request before the next
  /// poll is written.
  /// </summary>
  internal class CoilRegister : OneBitRegisterBase
  {
    private readonly object _valueLocker;
    private bool? _valueToSet;

    internal CoilRegister(Msg prms) : base(prms, Protocol.Commands.READ_COIL)
    {
      _valueToSet = null;
      _valueLocker = new object();
    }
    protected override void onMessage(Msg message)
    {
      switch(message.Action)
      {
        case "SET_VALUE":
        case "RESET_VALUE":
          // Same single-slot rule as the holding register: a later request overwrites an unsent
          // one.
          lock (_valueLocker)
            _valueToSet = message.Action == "SET_VALUE";
          break;
        default:
          base.onMessage(message);
          break;
      }
    }
    
    internal override async Task<bool> poll(Transport.ITransport transport)
    {
      bool value;
      // Take and clear under the lock so each request is written once; the write runs outside the
      // lock.
      lock (_valueLocker)
      {
        if (!_valueToSet.HasValue)
          return true;
        value = _valueToSet.Value;
        _valueToSet = null;
      }

      return await executeWriteValue(transport, new WriteRegistersRequest(Address, value),
        string.Format(modbuswrapper_run.Properties.Resources.COIL_CHANGED_ECHO_FMT, value));
    }
  }
}
