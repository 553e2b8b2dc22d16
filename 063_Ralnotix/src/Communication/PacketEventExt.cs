using System;
using System.Diagnostics;

namespace Ralnotix.Communication
{
    /// <summary>
    /// Packet event raise helper class.
    /// </summary>
    internal static class PacketEventExt
    {
        /// <summary>
        /// Raise packet event.
        /// </summary>
        /// <param name="handler">event handler</param>
        /// <param name="sender">event sender</param>
        /// <param name="packet">data packet</param>
        internal static RalnotixMsg Raise(this PacketEvent handler, object sender, Packet packet)
        {
            var args = new PacketEventArgs(packet);
            if (handler != null)
            {
                try
                {
                    handler(sender, args);
                    // A handler that sets no reply gets the default "ACK" message; a set ReplyMsg
                    // replaces it.
                    return args.ReplyMsg??(RalnotixMsg)"ACK";
                }
                catch (Exception ex)
                {
                    // The packet is written with its ToString form to identify which one failed.
                    Trace.TraceError($"PacketEventHandler:{packet}:{ex.Message}{Environment.NewLine}{ex.StackTrace}");
                }
            }
            // Null means no reply, either because nobody subscribed or because the handler threw.
            return null;
        }
    }
}
