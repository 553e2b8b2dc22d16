using System;
using System.IO.Ports;
using JaldeRen;

namespace QuadeDor.Transport
{
  internal sealed class SerialChannelOptions : ChannelOptions
  {
    internal readonly string Port;
    internal readonly int Baudrate;
    internal readonly StopBits StopBits;
    internal readonly Parity Parity;
    internal readonly int DataBits;

    internal SerialChannelOptions(string port, Int32 baudrate, StopBits stopBits,
      Parity parity, int dataBits, Int32 period, Int32 timeout)
    {
      Port = port;
      Baudrate = baudrate;
      StopBits = stopBits;
      Parity = parity;
      DataBits = dataBits;
      Period = period;
      Timeout = timeout;
    }

    /// <summary>
    /// Options act as channel keys: equal settings, including period and timeout, share one
    /// channel.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (obj == null) return false;
      if (!(obj is SerialChannelOptions)) return false;

      SerialChannelOptions other = obj as SerialChannelOptions;
      return other.Port == Port && other.Baudrate == Baudrate
        && other.StopBits == StopBits && other.Parity == Parity
        && other.DataBits == DataBits && other.Period == Period &&
        other.Timeout == Timeout;
    }

    public override int GetHashCode()
    {
      // Built from the same fields as Equals, keeping equal options in the same hash bucket.
      return string.Format("{0}{1}{2}{3}{4}{5}{6}", Port, Baudrate, 
        StopBits, Parity, DataBits, Period, Timeout).GetHashCode();
    }

    public override string ToString()
    {
      return string.Format("{0}:{1}", Port, Baudrate);
    }
  }
}
