/*
 * Static helpers for the framed packet protocol on a BaseChannel. WritePacket optionally stamps a
 * fresh sequence number, serializes the packet and writes it. ReadPackets drains whatever is
 * available, cuts the stream into frames running from START_BYTE to END_BYTE and parses each with
 * Packet.TryParse. Raw bytes are logged in hex only when full logging is requested.
 */
using System;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.Channel;
using System.Threading;
using System.Collections.Generic;
using log4net;
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects
{
    static class CommandExecuter
    {
        internal static void WritePacket(BaseChannel comChannel, Packet packet, ref byte seq, bool genNewId, bool isAllLogLevel)
        {
            // The caller's counter is passed by ref, so it advances with each new packet; with
            // genNewId false the packet keeps its current Seq.
            if (genNewId)
            {
                GetNewSeq(ref seq);
                packet.Seq = seq;
            }
            byte[] bytes = packet.GetBytes();
            if (isAllLogLevel)
            {
                Program.Log.DebugFormat("Write packet. Address: {0} Seq: {1}", packet.Address, packet.Seq);
                Program.Log.DebugFormat("w: {0}", bytes.ArrayToHexString());
            }
            comChannel.Write(bytes, 0, bytes.Length);
        }

        internal static void GetNewSeq(ref byte seq)
        {
            seq++;
            // Sequence numbers cycle through 1 to 0x3F: after 0x3F comes 1, and a counter starting
            // at 0 yields 1.
            if (seq > 0x3f)
                seq = 1;
        }

        internal static List<Packet> ReadPackets(int readPacketTimeout, BaseChannel channel, bool isAllLogLevel)
        {
            List<Packet> res = new List<Packet>();
            // The loop ends as soon as nothing is waiting, so a frame whose start byte has not yet
            // arrived is left for a later call, and the result may be empty.
            while (channel.SomethingToRead)
            {
                int readByte = channel.ReadByte();
                if (readByte != Packet.START_BYTE)
                {
                    Program.Log.DebugFormat("Skipped unexpected byte: {0:X} Expected: {1:X}", readByte, Packet.START_BYTE);
                    continue;
                }
                List<byte> readBytes = new List<byte>();
                try
                {
                    readBytes.Add((byte)readByte);
                    // The timeout runs from the start byte of each frame; when it expires the
                    // partial frame is dropped and scanning resumes with the next byte.
                    DateTime startWaiting = DateTime.Now;
                    bool timedOut = false;
                    while (true)
                    {
                        TimeSpan delta = DateTime.Now - startWaiting;
                        if (delta.TotalMilliseconds > readPacketTimeout)
                        {
                            Program.Log.WarnFormat("Packet reading is started. But failed to continue because of timeout. Count of read bytes: {0}", readBytes.Count);
                            timedOut = true;
                            break;
                        }
                        if (!channel.SomethingToRead)
                        {
                            Thread.Sleep(1);
                            continue;
                        }
                        readByte = channel.ReadByte();
                        readBytes.Add((byte)readByte);
                        if (readByte == Packet.END_BYTE)
                            break;
                    }
                    if (timedOut)
                        continue;
                    Packet packet;
                    if (Packet.TryParse(readBytes.ToArray(), out packet))
                    {
                        res.Add(packet);
                        continue;
                    }
                    Program.Log.Warn("Invalid packet was received");
                }
                finally
                {
                    // Runs on every exit from the try, including the continues for timed-out,
                    // parsed and invalid frames, so each collected frame is logged.
                    if (isAllLogLevel)
                        Program.Log.DebugFormat("r: {0}", readBytes.ToArray().ArrayToHexString());
                }
            }
            return res;
        }
    }
}
