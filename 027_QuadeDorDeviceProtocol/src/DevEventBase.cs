using System.Collections.Generic;
using JaldeRen;

namespace QuadeDor.DeviceProtocol
{
    /// <summary>Passage direction a controller reports with an event.</summary>
    enum Direction { Unknown, In, Out, Undefined }

    /// <summary>A controller packet: the event's data bytes after the header.</summary>
    class Packet
    {
        internal byte[] UserData;
        internal Packet(byte[] userData) { UserData = userData; }
    }

    /// <summary>
    /// A controller event: its extended command code, direction and packet, and the person it
    /// names (null when none); subclasses turn it into core actions, states and text.
    /// </summary>
    abstract class DevEventBase
    {
        internal byte ExtCmnd;
        internal Direction Direction;
        internal User User;
        internal Packet Packet;

        internal abstract IEnumerable<string> GetEventAction();

        /// <summary>Adds the object states the event implies; true when the list changed.</summary>
        internal virtual bool SetState(ref List<string> states) { return false; }

        internal virtual string GetEventInfo() { return string.Empty; }
    }
}
