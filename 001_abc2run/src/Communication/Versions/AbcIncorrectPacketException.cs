/*
 * Exception whose constructor takes no arguments and always uses the IncorrectPacket resource
 * string as its message.
 */
using System;

namespace abc_2_run.Communication.Versions
{
  class AbcIncorrectPacketException : Exception
  {
    public AbcIncorrectPacketException() : base(global::abc_2_run.abc_2_run.Properties.Resources.IncorrectPacket)
    {
    }
  }
}
