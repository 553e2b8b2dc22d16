/*
 * Host PC settings whose properties are tagged with message parameter keys. The settings are
 * written as one space-separated line led by the internal ID.
 */
using System;
using DRAREREX.Misc;
using Lorroto.Intellect;

namespace Lorroto {
  class HostPC {
    
    int _internalID { get; set; }

    [MessageParam("wait_time")]
    public int WaitTime { get; set; }

    [MessageParam("max_pings")]
    public int MaxPing { get; set; }

    [MessageParam("username")]
    public string Username { get; set; }

    [MessageParam("script")]
    public string Script { get; set; }

    [MessageParam("host_address")]
    public string IPAddress { get; set; }

    [MessageParam("comm_channel")]
    public string CommChannel { get; set; }

    [MessageParam("shared_seed")]
    public string SharedSeed { get; set; }

    internal HostPC(int id) {
      _internalID = id;
    }

    /// <summary>
    /// Fields are written in a fixed order, with a literal "*" between the comm channel and the
    /// shared seed. A null Username, Script, IPAddress or CommChannel becomes an empty field
    /// between adjacent spaces.
    /// </summary>
    public override string ToString() {
      return String.Join(" ", new string[]{_internalID.ToString(), WaitTime.ToString(), MaxPing.ToString(), Username,
              Script, IPAddress, CommChannel, "*", SharedSeed.ToString()});
    }
  }
}
