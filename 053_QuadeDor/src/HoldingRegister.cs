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
  /// Holds at most one pending write; a newer CHANGE_VALUE before the next poll replaces the older
  /// one.
  /// </summary>
  internal class HoldingRegister : TwoBytesRegisterBase
  {
    private readonly object _valueLocker;
    private UInt16? _valueToSet;

    internal HoldingRegister(Msg prms) : base(prms, Protocol.Commands.READ_HOLDING)
    {
      _valueToSet = null;
      _valueLocker = new object();
    }
    protected override void onMessage(Msg message)
    {
      if (message.Action != "CHANGE_VALUE")
      {
        base.onMessage(message);
        return;
      }

      // A missing, empty or non-numeric value, or one outside 0..65535, is answered with
      // VALUE_ERROR and leaves any pending write as it was.
      if (!message.ContainsParam("value"))
      {
        SendMessage("VALUE_ERROR", "");
        return;
      }
      UInt16 value;

      string valueStr = message.GetParam("value");
      if(string.IsNullOrEmpty(valueStr))
      {
        SendMessage("VALUE_ERROR", "");
        return;
      }
      if (!UInt16.TryParse(valueStr, out value))
      {
        SendMessage("VALUE_ERROR", "");
        return;
      }

      // The lock pairs with the take-and-clear in poll, so a value is never written twice or lost
      // between read and reset.
      lock (_valueLocker)
        _valueToSet = value;
    }
    
    internal override async Task<bool> poll(Transport.ITransport transport)
    {
      UInt16 value;
      // Copy and clear under the lock; the write itself runs outside it so incoming messages are
      // not blocked by I/O.
      lock (_valueLocker)
      {
        // Nothing pending counts as a successful poll.
        if (!_valueToSet.HasValue)
          return true;
        value = _valueToSet.Value;
        _valueToSet = null;
      }

      return await executeWriteValue(transport, new WriteRegistersRequest(Address, value),
        string.Format(modbuswrapper_run.Properties.Resources.HOLDING_CHANGED_ECHO_FMT, value));
    }
  }
}
