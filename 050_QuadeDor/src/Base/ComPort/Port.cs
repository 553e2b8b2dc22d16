/*
 * Request/response exchange over a serial port. SendPacket clears the shared receive state, writes
 * the bytes the converter builds, then blocks on an event. The DataReceived handler runs on the
 * port's event thread, drains readable bytes into the shared buffer and asks the converter to
 * parse it, signalling the event once an answer appears. Connect must open the port first, or
 * SendPacket throws a NoConnection exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Threading;

namespace QuadeDor.Base.ComPort {
    internal class Port<Request, Answer, Converter> where Converter : class, IPacketConverter<Request, Answer>, new() where Request : class where Answer : class {
        private SerialPort _port;
        /// <summary>
        /// Auto-reset, so one successful wait consumes the signal and each parsed answer releases a
        /// single waiting sender.
        /// </summary>
        private AutoResetEvent _recievedData;
        private List<byte> _buffer;
        private IPacketConverter<Request, Answer> _packetConverter;

        private Request _inPacket;
        private Answer _outPacket;

        /// <summary>
        /// Milliseconds SendPacket waits for an answer; with the default of 0 the wait only checks
        /// the event once.
        /// </summary>
        internal int WaitTime { get; set; }

        internal int BaudRate {
            get {
                return _port.BaudRate;
            }
            set {
                _port.BaudRate = value;
            }
        }

        internal int DataBits {
            get {
                return _port.DataBits;
            }
            set {
                _port.DataBits = value;
            }
        }

        internal Parity Parity {
            get {
                return _port.Parity;
            }
            set {
                _port.Parity = value;
            }
        }

        internal StopBits StopBits {
            get {
                return _port.StopBits;
            }
            set {
                _port.StopBits = value;
            }
        }

        internal int WriteTimeout {
            get {
                return _port.WriteTimeout;
            }
            set {
                _port.WriteTimeout = value;
            }
        }

        internal int ReadTimeout {
            get {
                return _port.ReadTimeout;
            }
            set {
                _port.ReadTimeout = value;
            }
        }

        public Port() {
            _port = new SerialPort();
            _port.DataReceived += dataReceived;
            _recievedData = new AutoResetEvent(false);
            _buffer = new List<byte>();
            _packetConverter = new Converter();

            _inPacket = null;
            _outPacket = null;
        }

        public void Connect(int port) {
            // Locking _port serialises opening and closing against SendPacket and IsConnect.
            // Closing first lets a reconnect switch port numbers, and close errors are ignored;
            // for example port 3 opens COM3.
            lock(_port) {
                if(_port.IsOpen) {
                    try {
                        _port.Close();
                    }
                    catch { }
                }
                _port.PortName = "COM" + port;
                _port.Open();
            }
        }

        public void Disconnect() {
            lock(_port) {
                if(_port.IsOpen) {
                    try {
                        _port.Close();
                    }
                    catch { }
                }
            }
        }

        public bool IsConnect {
            get {
                lock(_port) {
                    return _port.IsOpen;
                }
            }
        }

        public Answer SendPacket(Request packet) {
            _inPacket = packet;
            lock(_port) {
                if(!_port.IsOpen) {
                    throw new ComPortException(ComPortException.Code.NoConnection);
                }
                // Clearing under the buffer lock drops stale bytes and any earlier answer before
                // writing, so the wait below only reacts to data that follows this request.
                lock(_buffer) {
                    _buffer.Clear();
                    _outPacket = null;
                    _recievedData.Reset();
                }
                byte[] dataTx = _packetConverter.Build(packet).ToArray();
                if(dataTx == null) {
                    return null;
                }
                try {
                    _port.Write(dataTx, 0, dataTx.Length);
                }
                catch {
                    return null;
                }
                // Returns the answer stored by processBuffer; the port lock is held for the whole
                // wait, so Connect, Disconnect and IsConnect block until it ends.
                if(_recievedData.WaitOne(WaitTime)) {
                    return _outPacket;
                }
                throw new ComPortException(ComPortException.Code.TimeOut);
            }
        }

        private void dataReceived(object sender, SerialDataReceivedEventArgs e) {
            int numByte;

            // Loops until nothing is left to read, since more bytes may arrive during a read; a
            // read error leaves the handler without parsing.
            while((numByte = _port.BytesToRead) > 0) {
                byte[] dataRx = new byte[numByte];
                try {
                    _port.Read(dataRx, 0, numByte);
                }
                catch {
                    return;
                }
                lock(_buffer) {
                    _buffer.AddRange(dataRx);
                }
            }
            processBuffer();
        }

        private void processBuffer() {
            lock(_buffer) {
                // The buffer is passed by reference, so the converter may change or replace the
                // list; a null result means no complete answer yet and leaves the event unset.
                _outPacket = _packetConverter.Parse(ref _buffer);
            }
            if(_outPacket != null) {
                _recievedData.Set();
            }
        }
    }
}
