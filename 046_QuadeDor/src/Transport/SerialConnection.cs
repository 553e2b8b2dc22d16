/*
 * Talks to the panel over a serial port in a request and reply pattern: DoCommandSync writes a raw
 * packet, reads back one or more length-prefixed frames and returns the non-event reply. Event
 * frames the panel mixes into a reply are acknowledged at once and paired up in _eventPackets.
 * That field outlives a single call, so an event part and its ASCII part may arrive in different
 * exchanges; a completed pair is parsed and raised through EventRecieved. Open must succeed before
 * any command is sent, and Dispose closes the port so a later Open can reopen it.
 */
using QuadeDor.Parsing;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace QuadeDor.Transport
{
    internal sealed class SerialConnection : IConnection, IDisposable
    {
        private readonly SerialParams      _parameters;
        private          SerialPort        _serialPort;
        private readonly byte[]            _buffer;
        private          EventPackets      _eventPackets;
        /// <summary>
        /// Prebuilt raw POS_ACK frame, reused for every acknowledgement sent by writeAck.
        /// </summary>
        private static readonly byte[] _positiveResponceRawBytes = new Packet(Protocol.PacketType.POS_ACK).ToRaw();

        public bool IsReady
        {
            get { return _serialPort != null && _serialPort.IsOpen; }
        }

        ConnectionParameters IConnection.Parameters
        {
            get { return _parameters; }
        }

        public event EventHandler<GalaxyEventArgs> EventRecieved;
        
        internal SerialConnection(SerialParams parameters)
        {
            _parameters        = parameters;
            _serialPort        = null;
            // Scratch buffer for readDirect; one call asks for at most 0x3F + 2, that is 65,
            // bytes.
            _buffer            = new byte[1024];
            _eventPackets      = null;
        }

        private bool write(byte[] data)
        {
            // Frames shorter than three bytes are not sent, and write errors give false instead of
            // throwing.
            if (!IsReady || data == null || data.Length < 3)
                return false;
            try
            {
                _serialPort.Write(data, 0, data.Length);
            }
            catch
            {
                return false;
            }
            return true;
        }

        private bool writeAck()
        {
            return write(_positiveResponceRawBytes);
        }

        private bool write(Packet packet)
        {
            return (packet != null) && write(packet.ToRaw());
        }

        /// <summary>
        /// Returns null both when no port is open and when the read throws, such as after the 100
        /// ms ReadTimeout set in Open.
        /// </summary>
        private byte? readByteDirect()
        {
            if (_serialPort != null)
                try
                {
                    var b = _serialPort.ReadByte();
                    if (b != -1)
                        return (byte)b;
                }
                catch
                {
                }
            return null;
        }

        /// <summary>
        /// Polls every 10 ms until bytesToRead bytes have arrived or the timeout in ms runs out.
        /// Each Read asks only for the bytes still missing, so no bytes of a following packet are
        /// taken.
        /// </summary>
        private bool readDirect(out List<byte> data, Int32 bytesToRead, Int32 timeout)
        {
            data = new List<byte>();
            if (_serialPort == null)
                return false;
            try
            {
                var bytesRemained = bytesToRead;
                var startTime = Environment.TickCount;
                while (Environment.TickCount - startTime < timeout)
                {
                    if (_serialPort.BytesToRead != 0)
                    {
                        var redBytes = _serialPort.Read(_buffer, 0, bytesRemained);
                        if (redBytes > 0)
                        {
                            data.AddRange(_buffer.Take(redBytes));
                            if ((bytesRemained -= redBytes) == 0)
                                return true;
                        }
                    }
                    Thread.Sleep(10);
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Each try reads a header byte and takes its low six bits plus two as the body length, so
        /// header 0x05 means 7 body bytes; a try with no header or a short body is skipped. Frames
        /// build up across tries, so Parse sees every frame read so far, and the first try whose
        /// total parses returns.
        /// </summary>
        private List<Packet> readPacketsSync(int readTryCount = 3, int timeout = 500)
        {
            var result = new List<byte>();
            for (var i = 0; i < readTryCount; i++)
            {
                var firstByte = readByteDirect();
                if (!firstByte.HasValue)
                    continue;
                int length = (firstByte.Value & 0b111111) + 2;

                List<byte> data;
                if (!readDirect(out data, length, timeout))
                    continue;

                if (data.Count(b => b == 0x39) > 3  || result.Count(b => b == 0x39) > 3)
                    readTryCount = 3;
                result.AddRange(data);

                // The header byte is put back in front of its body, so Packet.Parse sees the whole
                // frame and not just the body.
                result.Insert(result.Count - data.Count, firstByte.Value);

                var packets = Packet.Parse(result);
                if (packets != null)
                    return packets;
            }
            return null;
        }

        /// <summary>
        /// The eventPacketReceived flag is shared with DoCommandSync. It is set by the first event
        /// frame of this exchange, which is also the only one that triggers an immediate POS_ACK. A
        /// write failure or no frames gives null.
        /// </summary>
        private Packet doCommandSyncEx(Packet packet, ref bool eventPacketReceived)
        {
            var writeSucess = write(packet);
            if (packet != null && writeSucess == false)
                return null;

            var packets = readPacketsSync(3, _parameters.TimeOut);
            if (packets == null)
                return null;
            Packet answer = null;

            foreach (Packet p in packets)
            {
                var eventPacket = p.IsEvent;
                if (!eventPacket)
                {
                    // When several non-event frames arrive, the last one is the answer.
                    answer = p;
                    continue;
                }

                if (!eventPacketReceived)
                {
                    eventPacketReceived = true;
                    if (!writeAck()) //нужно немедленно подтвердить пакет чтобы панель постаралась выдать ответную посылку
                        return null; //если здесь не удаётся записать - выходим
                }

                // An event arrives as an event part (NEW_EVENT or OLD_EVENT) and
                // then an ASCII part. The event part is kept here until the ASCII part completes
                // the event, and then the buffer is reset.
                if (_eventPackets == null)
                    _eventPackets = new EventPackets();

                switch (p.PacketType)
                {
                    case Protocol.PacketType.ASCII:
                        _eventPackets.ASCIIPacket = p;
                        Parsing.Event e = Parsing.Parser.ParseEvent(_eventPackets, Parsing.Parser.SiaLevel.Level_3_4);
                        if (e != null)
                        {
                            // The handler is copied to a local so a handler removed between the
                            // null check and the call does not cause a call on null.
                            EventHandler<GalaxyEventArgs> eventRecieved = EventRecieved;
                            if (eventRecieved != null)
                                eventRecieved(this, new GalaxyEventArgs(e));
                        }
                        // Reset after an ASCII frame whether or not parsing gave an event, so the
                        // next event starts from an empty pair.
                        _eventPackets = null;
                        break;
                    case Protocol.PacketType.NEW_EVENT:
                    case Protocol.PacketType.OLD_EVENT:
                        _eventPackets.EventPacket = p;
                        break;
                }
            }
            return answer;
        }
        /// <summary>
        /// Up to five exchanges without any event frame are tried. Exchanges that did see an event
        /// frame do not count, so the command is resent as long as the panel keeps interleaving
        /// events, and the first non-null answer is returned.
        /// </summary>
        public Packet DoCommandSync(Packet packet)
        {
            if ((packet == null) || (!IsReady))
                return null;
            for (Int32 i = 0; i < 5; )
            {
                var eventPacketReceived = false;
                var answer = doCommandSyncEx(packet, ref eventPacketReceived);
                if (answer != null)
                    return answer;

                if (!eventPacketReceived) //если мы не получили событийный пакет, то варианта два либо ошибка записи, либо ответ
                {
                    if (packet == null)
                        break;// соединение пусто - выходим немедленно

                    i++;
                    Trace.WriteLine(string.Format("fentador rs transport: noanswer counter {0}", i));
                }

            }
            return null;
        }

        public bool Open()
        {
            // An existing port object counts as opened even if it has since been closed; only
            // Dispose clears it.
            if (_serialPort != null)
                return true;
            try
            {
                // The port name is "COM" followed by the configured number, so port 3 gives
                // "COM3"; an open failure leaves _serialPort null so Open can be retried.
                var port = new SerialPort("COM" + _parameters.Port, _parameters.Baudrate, _parameters.Parity, _parameters.DataBits,
                                          _parameters.StopBits);
                // NOTE: данный параметр профилирует функции чтения (ReadLine, Read, etc) из порта, 
                // но куда чаще приоритет чтения из порта несёт мьютекс на функциях Write [сие проверено опытным путём]
                port.ReadTimeout = 100; 
                port.Open();
                _serialPort = port;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Closing and clearing the port makes IsReady false, so later commands return null until
        /// Open is called again.
        /// </summary>
        public void Dispose()
        {
            if (_serialPort != null)
            {
                if (_serialPort.IsOpen)
                    _serialPort.Close();
                _serialPort = null;
            }
        }
    }
}
