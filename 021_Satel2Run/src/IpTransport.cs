/*
 * Talks to the panel over TCP. Connect opens a TcpClient and its stream, and tryDoCommand repeats
 * one write-then-read exchange up to _MaxRepetition times. When the Satel has encryption on, each
 * request is wrapped by SatelEncryption.Encrypt, which advances the Satel's counter. Replies then
 * pass through decryptFrame before SatelPacket.TryParse. _connected is the connection flag:
 * Connect sets it and Disconnect clears it together with the client and stream fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Satel2Run
{
    class IpTransport : Transport
    {
        TcpClient _client;
        NetworkStream _networkStream;
        /// <summary>
        /// This is set only after a successful Connect. Connect returns at once while it is true.
        /// </summary>
        private bool _connected;
        IPAddress _ip;
        int _portTcp;
        internal IpTransport(IPAddress ip, int port, int maxRepetition) : base(maxRepetition)
        {
            _ip = ip;
            _portTcp = port;
        }
        internal override void Connect()
        {
            if (_connected)
                return;

            _client = new TcpClient();
            // This value also sizes the read buffer in tryDoCommandLogic, so a single reply read
            // takes at most 256 bytes.
            _client.ReceiveBufferSize = 256;
            _client.SendTimeout = 3000;
            _client.ReceiveTimeout = 6000;

            try
            {
                _client.Connect(_ip, _portTcp);
                _networkStream = _client.GetStream();
                _connected = true;
            }
            catch(Exception ex)
            {
                // A failed connect closes the partly built client and clears the fields, so the
                // next Connect starts fresh.
                this.Disconnect();
                Program.Log.ErrorFormat("Failed to create tcp connection {0}", ex.Message);
                _connected = false;
            }
        }
        internal override void Disconnect()
        {
            try
            {
                if(_networkStream != null)
                {
                    _networkStream.Close();
                    _networkStream = null;
                }
                if (_client != null)
                {
                    _client.Close();
                    _client = null;
                }
            }
            catch(Exception ex)
            {
                Program.Log.ErrorFormat("Failed to close network connection {0}", ex.Message);
            }
            finally
            {
                // The flag is cleared in finally, so it drops even when Close throws.
                _connected = false;
                Program.Log.Info("Disconnected with the panel.");
            }
        }
        internal override bool Connected
        {
            get
            {
                return _connected;
            }
        }

        protected override bool tryDoCommand(Satel satel, SatelPacket packet, out SatelPacket answer)
        {
            answer = null;
            // count starts at 1 and is raised after each failure. With _MaxRepetition 3, attempts
            // 1 to 3 run, count 4 ends the loop, and warnings are logged for tries 2 and 3. A
            // value of 0 or 1 allows a single attempt.
            int count = 1;

            while (true)
            {
                if (tryDoCommandLogic(satel, packet, out answer))
                    return true;
                else if(++count > _MaxRepetition)
                    break;

                Program.Log.WarnFormat("[TCP] Try do command again. Try {0}", count);
            }

            return false;
        }

        private bool tryDoCommandLogic(Satel satel, SatelPacket packet, out SatelPacket answer)
        {
            Thread.Sleep(10);
            answer = null;

            try
            {
                byte[] data = packet.GetRawData();
                Program.Log.DebugFormat("out: {0}", Proto.PrintBytesList(new List<byte>(data)));
                // Setting these each attempt replaces the client's 6000 ms receive timeout with
                // 3000 ms. A slow reply throws here and counts as a failed attempt.
                _networkStream.WriteTimeout = 3000;
                _networkStream.ReadTimeout = 3000;

                if (satel.EnableEncryption)
                {
                    // The counter is copied to a local for the ref call and written back, so the
                    // next frame uses the advanced value.
                    ushort eCounter = satel.EncryptionCounter;
                    data = SatelEncryption.Encrypt(data, satel.EncryptionKey, satel.Id_s, satel.Id_r, ref eCounter);
                    satel.EncryptionCounter = eCounter;
                }
                _networkStream.Write(data, 0, data.Length);

                byte[] receiveData = new byte[_client.ReceiveBufferSize];
                // This is a single Read, so only the bytes already arrived are taken. A result of
                // 0 means the peer closed the stream.
                int byteCnt = _networkStream.Read(receiveData, 0, receiveData.Length);
                if (byteCnt != 0)
                {
                    // The end of the reply is given by the number of bytes actually read.
                    int dataEnd = byteCnt - 1;
                    List<byte> rdata = new List<byte>();
                    // dataEnd + 1 equals byteCnt, so exactly the bytes read are copied.
                    rdata.AddRange(receiveData.Take(dataEnd + 1));

                    if (satel.EnableEncryption)
                    {
                        // A reply that fails to decrypt counts as a failed attempt and is not
                        // parsed.
                        if(!decryptFrame(satel, ref rdata))
                            return false;
                    }

                    // The parser gets packet.Answer32 and the request's command byte, so the reply
                    // is checked against the request that was sent.
                    ParseResult status = SatelPacket.TryParse(rdata, out answer, packet.Answer32, (byte)packet.Command);
                    Program.Log.DebugFormat("in:  {0}", Proto.PrintBytesList(rdata));

                    if (status == ParseResult.Ok)
                        return true;

                    Program.Log.DebugFormat("SATEL2 IPtransport ParseResult: {0}, Answer: {1}", status, answer);
                }
                else
                {
                    Program.Log.DebugFormat("No data received on request {0}", Proto.PrintBytesList(new List<byte>(data)));
                }
            }
            catch (Exception e)
            {
                // Any exception, such as a timeout or a closed stream, is logged, and the attempt
                // counts as failed so the retry loop goes on.
                Program.Log.InfoFormat("Failed to execute command {0}", e.Message);
            }
            return false;
        }
    }
}
