/*
 * Event data holding a disconnect message, which only the constructor can set.
 */
using System;

namespace abc_2_run.Communication
{
  class AbcDisconnectedEventArgs: EventArgs
  {
    internal string Message { get; private set; }

    public AbcDisconnectedEventArgs(string message)
    {
      Message = message;
    }
  }
}
