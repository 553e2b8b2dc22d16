using System;

namespace CyrovexEw2.CyrovexEw2Run.Channel {
    internal enum ConnectionTypes {
        Serial = 0,
        Tcp = 1,
    }

    internal class ChannelException : Exception {
        internal ChannelException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>
    /// A byte link to the controller bus. Open, Close, Write and ReadByte throw ChannelException
    /// on a failure of the link.
    /// </summary>
    internal abstract class BaseChannel {
        internal abstract class ChannelSettings { }

        internal ChannelSettings Settings { get; set; }
        internal abstract bool Connected { get; }
        internal abstract bool SomethingToRead { get; }
        internal abstract void Open();
        internal abstract void Close();
        internal abstract void Write(byte[] buffer, int offset, int count);
        internal abstract int ReadByte();
    }
}
