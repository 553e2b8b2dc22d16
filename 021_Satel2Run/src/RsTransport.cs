/*
 * Sends one Satel command over a serial port and waits for the panel's reply, retrying a set
 * number of times. Connect opens the port and sets the flag that Transport.DoCommandSync checks
 * before calling tryDoCommand. Each attempt builds the raw frame, encrypts it if the panel uses
 * encryption, writes it, then polls the port and re-parses everything received so far until
 * SatelPacket.TryParse reports a whole, valid answer or six seconds pass.
 */
namespace Satel2Run
{
    using System;
    using System.IO.Ports;
    using System.Linq;
    using System.Threading;
    using SerialPort = QuadeDor.SerialPort;

    internal class RsTransport : Transport
    {
        /// <summary>
        /// Becomes the port name by prefixing "COM", so 3 opens "COM3".
        /// </summary>
        private readonly byte _portNum;

        private SerialPort _port;

        private bool _connected;

        private ManualResetEvent _reset = new ManualResetEvent(false);

        internal RsTransport(byte portNum, int maxRepetition) : base(maxRepetition)
        {
            _portNum = portNum;
        }

        internal override bool Connected
        {
            get
            {
                return _connected;
            }
        }

        internal override void Connect()
        {
            if (_connected)
            {
                return; // we are already connected
            }

            // Line settings are fixed here: 19200 baud, no parity, 8 data bits, one stop bit.
            _port = new SerialPort(string.Format("COM{0}", _portNum), 19200, Parity.None, 8, StopBits.One);
            try
            {
                _port.Open();
                _connected = true;
            }
            catch (Exception)
            {
                // A failed open only clears the flag, so DoCommandSync later logs that the
                // transport must be connected and returns null.
                _connected = false;
            }
        }

        internal override void Disconnect()
        {
            if (_port != null)
            {
                _port.Close();
                _port = null;
            }

            _connected = false;
        }

        protected override bool tryDoCommand(Satel satel, SatelPacket packet, out SatelPacket answer)
        {
            answer = null;
            // The counter starts at 1 for the first attempt, so with _MaxRepetition 3 the attempts
            // run as 1, 2, 3 and the loop stops when i reaches 4; a value of 1 or less still gives
            // one attempt.
            var i = 1;
            while (true)
            {
                if (tryDoCommandLogic(satel, packet, out answer))
                {
                    return true;
                }

                if (++i > _MaxRepetition)
                {                    
                    break;
                }

                Program.Log.WarnFormat("[RS] Try do command again. Try {0}", i);
            }

            return false;
        }

        private bool tryDoCommandLogic(Satel satel, SatelPacket packet, out SatelPacket answer)
        {
            answer = null;
            try
            {
                var rawData = packet.GetRawData();
                if (satel.EnableEncryption)
                {
                    // The counter is copied out, advanced by Encrypt through ref, and written
                    // back, so the next command on this panel continues from the new value.
                    var count = satel.EncryptionCounter;
                    rawData = SatelEncryption.Encrypt(rawData, satel.EncryptionKey, satel.Id_s, satel.Id_r, ref count);
                    satel.EncryptionCounter = count;
                }

                _port.Write(rawData, 0, rawData.Length);

                var fullData = new System.Collections.Generic.List<byte>();
                var received = new System.Collections.Generic.List<byte>();
                var timeStamp = Environment.TickCount;
                // Six-second window for the whole answer, polled every 10 ms.
                while (Environment.TickCount - timeStamp < 6000)
                {
                    Thread.Sleep(10);
                    var byteCount = _port.BytesToRead;
                    var data = new byte[byteCount];
                    var realCount = _port.Read(data, 0, byteCount);
                    if (realCount != 0)
                    {
                        received.AddRange(data.Take(realCount));
                        // fullData is rebuilt from every byte received in this attempt, so each
                        // parse and decryption sees the frame from its start rather than only the
                        // newest chunk.
                        fullData = new System.Collections.Generic.List<byte>(received);

                        // Decryption runs on a copy of all raw bytes so far and replaces it, so the parse below
                        // sees plain bytes. A panel id mismatch ends this attempt straight away.
                        if (satel.EnableEncryption && !decryptFrame(satel, ref fullData))
                        {
                            return false;
                        }

                        ParseResult res = SatelPacket.TryParse(fullData, out answer, packet.Answer32, (byte)packet.Command);
                        if (res == ParseResult.Ok)
                        {
                            return true;
                        }
                        // Any result other than Ok, such as a frame still too short, keeps the
                        // loop reading more bytes until the deadline.
                        Program.Log.DebugFormat("SATEL2 RStransport ParseResult: {0}, Answer: {1}", res, answer);
                    }
                }

                Program.Log.DebugFormat("Failed to execute command!");
            }
            catch (Exception exception)
            {
                // An exception is logged and treated as a failed attempt, so tryDoCommand may
                // retry.
                Program.Log.ErrorFormat("Exception executing command. Msg: {0}", exception.Message);
            }

            return false;
        }
    }
}
