using System.Collections.Generic;
using System.Linq;

namespace abc_2_run.Communication
{
    /// <summary>Command or answer of the controller: a command byte and its data bytes.</summary>
    internal class AbcPacket
    {
        internal byte Command { get; set; }

        internal List<byte> Data { get; } = new List<byte>();

        public override string ToString()
        {
            return string.Format("0x{0:X2} [{1}]", Command, string.Join(" ", Data.Select(x => x.ToString("X2"))));
        }
    }

    /// <summary>Source type of an event (the top bits of its source byte).</summary>
    internal static class AbcSourceType
    {
        internal const byte NotSpecified = AbcProtocol.ABC_SOURCE;
        internal const byte Reader = AbcProtocol.ARC_SOURCE;
    }

    internal class AbcConnectedEventArgs : System.EventArgs { }

    internal class AbcReceiveEventEventArgs : System.EventArgs
    {
        internal AbcEvent Event { get; private set; }

        internal bool IsHandled { get; set; }

        public AbcReceiveEventEventArgs(AbcEvent abcEvent)
        {
            Event = abcEvent;
        }
    }

    internal class AbcStatusEventArgs : System.EventArgs
    {
        internal AbcStatus Status { get; private set; }

        public AbcStatusEventArgs(AbcStatus status)
        {
            Status = status;
        }
    }
}
