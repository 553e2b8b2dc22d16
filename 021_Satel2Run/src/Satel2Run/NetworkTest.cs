/*
 * Checks whether a panel can be reached and reports each finding back as a message to the sender
 * of the request. A CMD_START message opens the report, then either the serial port is opened
 * once, or the TCP port is probed and the address is pinged four times; a CMD_DONE message closes
 * it. Each check catches its own exceptions and turns them into a readable status, so one failure
 * does not stop the rest of the report.
 */
namespace Satel2Run.Satel2Run
{
    using System;
    using System.IO.Ports;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;

    using DRAREREX.Misc;

    using SharpHandlers;

    internal class NetworkTest
    {
        /// <summary>
        /// Sender for every status message; SatelRoot passes itself.
        /// </summary>
        private readonly IntellectMessageHandler _msgHandler;

        public NetworkTest(IntellectMessageHandler msgHandler)
        {
            _msgHandler = msgHandler;
        }

        public void TestNetworkConection(Msg msg, Satel satel)
        {
            // Serial panels get only the port open test; network panels get the port probe and
            // then the ping.
            if (satel.IsRsConnection)
            {
                string connInfoMsg = string.Format(Properties.Resources.TestNetworkPingStartedRS, satel.Port);
                Functions.SendMsgToIntellect(_msgHandler, msg.SourceType, msg.SourceId, "CMD_START", connInfoMsg);

                CheckRsConnection(msg, string.Format("COM{0}", satel.Port));
            }
            else
            {
                string connInfoMsg = string.Format(Properties.Resources.TestNetworkPingStartedTcp, satel.IP, satel.PortTCP);
                Functions.SendMsgToIntellect(_msgHandler, msg.SourceType, msg.SourceId, "CMD_START", connInfoMsg);

                CheckTcpPort(msg, satel.IP, satel.PortTCP);
                CheckTcpPing(msg, satel.IP);
            }

            string doneMsg = string.Format(Properties.Resources.TestNetworkPingDone);
            // All three check methods catch Exception, so CMD_DONE is sent after whichever checks
            // ran.
            Functions.SendMsgToIntellect(_msgHandler, msg.SourceType, msg.SourceId, "CMD_DONE", doneMsg);
        }

        private void CheckTcpPing(Msg msg, System.Net.IPAddress ip)
        {
            try
            {
                using (Ping pingSender = new Ping())
                {
                    int transmitted = 0;
                    int times = 0;
                    long sumTime = 0;
                    // Four echo requests; only successful replies add to the count and the summed
                    // round-trip time.
                    for (int i = 0; i < 4; ++i)
                    {
                        PingReply reply = pingSender.Send(ip);
                        ++transmitted;
                        if (reply.Status == IPStatus.Success)
                        {
                            ++times;
                            sumTime += reply.RoundtripTime;
                        }
                    }

                    int lost = transmitted - times;
                    // Average is integer milliseconds over successful replies only, e.g. 10, 11
                    // and 12 ms give 33 / 3 = 11; with no success it is 0 rather than a division
                    // by zero.
                    long avg_time = ((times > 0) ? (sumTime / times) : 0);
                    string pingMsg = string.Format(Properties.Resources.TestNetworkPingStatistics,
                                                    transmitted, times, lost, avg_time);
                    Program.Log.Info(pingMsg);
                    Functions.SendMsgToIntellect(_msgHandler, msg.SourceType, msg.SourceId, "SYS_MSG", pingMsg);
                }
            }
            catch (Exception ex)
            {
                // An exception from Ping stops the statistics and reports the ping as failed
                // instead.
                Program.Log.Error(ex.Message);
                Functions.SendMsgToIntellect(_msgHandler, msg.SourceType, msg.SourceId, "SYS_MSG", Properties.Resources.TestNetworkPingFailed);
            }
        }

        private void CheckTcpPort(Msg msg, System.Net.IPAddress ip, int port)
        {
            string msgToIntellect = string.Empty;
            try
            {
                using (TcpClient socket = new TcpClient())
                {
                    // A refused or reset connection throws SocketException here and is sorted by
                    // the outer catches.
                    socket.Connect(ip, port);
                    
                    try
                    {
                        NetworkStream stream = socket.GetStream();
                        // Blocking call!
                        stream.Write(new byte[1], 0, 1);

                        byte[] bytes = new byte[socket.ReceiveBufferSize];
                        // Read blocks until the panel sends something, closes the link or the
                        // read timeout passes.
                        stream.ReadTimeout = 5000;
                        stream.Read(bytes, 0, bytes.Length);
                        // Any return from Read counts as open, including a return of 0 bytes when
                        // the panel closes the link.
                        msgToIntellect = string.Format(Properties.Resources.TestNetworkPortOpened, port);
                    }
                    catch (Exception)
                    {
                        // A write or read failure after a successful connect, including the 5 s
                        // read timeout, is reported as busy.
                        msgToIntellect = string.Format(Properties.Resources.TestNetworkPortBusy, port);
                    }
                }
            }
            catch (SocketException ex)
            {
                // Refused and unlisted socket errors both report the port as closed; only a reset
                // reports it as busy.
                if (ex.SocketErrorCode == SocketError.ConnectionRefused)
                {
                    msgToIntellect = string.Format(Properties.Resources.TestNetworkPortClosed, port);
                }
                else if (ex.SocketErrorCode == SocketError.ConnectionReset)
                {
                    msgToIntellect = string.Format(Properties.Resources.TestNetworkPortBusy, port);
                }
                else
                {
                    msgToIntellect = string.Format(Properties.Resources.TestNetworkPortClosed, port);
                }
            }
            catch (Exception)
            {
                // Failures other than socket errors, such as bad arguments to Connect, report the
                // port as not available.
                msgToIntellect = string.Format(Properties.Resources.TestNetworkPortIsNotAvailable, port);
            }

            Program.Log.Info(msgToIntellect);
            Functions.SendMsgToIntellect(_msgHandler, msg.SourceType, msg.SourceId, "SYS_MSG", msgToIntellect);
        }

        private void CheckRsConnection(Msg msg, string rsPort)
        {
            string msgToIntellect = string.Empty;
            try
            {
                // This is System.IO.Ports.SerialPort with only a name given, so default line
                // settings; the using block closes the port again right after a successful open.
                using (SerialPort port = new SerialPort(rsPort))
                {
                    {
                        port.Open();
                        msgToIntellect = string.Format(Properties.Resources.TestNetworkPortOpened, rsPort);
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Each exception type of Open maps to its own message: access denied as busy, I/O
                // error as not available, bad name, already open, and anything else as closed.
                msgToIntellect = string.Format(Properties.Resources.TestNetworkPortBusy, rsPort);
            }
            catch (System.IO.IOException)
            {
                msgToIntellect = string.Format(Properties.Resources.TestNetworkPortIsNotAvailable, rsPort);
            }
            catch (ArgumentException)
            {
                msgToIntellect = string.Format(Properties.Resources.TestNetworkPortWrongName, rsPort);
            }
            catch (InvalidOperationException)
            {
                msgToIntellect = string.Format(Properties.Resources.TestNetworkPortAlreadyOpen, rsPort);
            }
            catch (Exception)
            {
                msgToIntellect = string.Format(Properties.Resources.TestNetworkPortClosed, rsPort);
            }

            Program.Log.Info(msgToIntellect);
            Functions.SendMsgToIntellect(_msgHandler, msg.SourceType, msg.SourceId, "SYS_MSG", msgToIntellect);
        }
    }
}
