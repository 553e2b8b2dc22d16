/*
 * Talks to a device over a serial port. A background thread keeps trying to open the port once a
 * second. The SerialPort event thread appends incoming bytes to the shared _buffer, trims it to
 * one frame that starts with 0x2 and ends with 0x4, and sets _dataReset. DoCommandSync writes a
 * packet and waits for that signal before parsing. OnLinkChanged reports link changes, and a lost
 * link restarts the port.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;

namespace QuadeDor
{
    internal class Connector
    {
        internal Connector()
        {
            _buffer     = new List<byte>();
            _dataReset  = new AutoResetEvent(false);
        }

        internal void Start(string port, int baud)
        {
            Stop();
            if(_port != null)
            {
                _port.DataReceived -= onDataExists;
                try { _port.Close(); }
                catch(Exception ex) { Trace.WriteLine("midedex connector: " + ex.ToString()); }
            }
            // Uses no parity and two stop bits. Replies are gathered by the DataReceived handler
            // rather than by blocking reads.
            _port = new SerialPort(port, baud, Parity.None, 8, StopBits.Two);
            _port.ReadTimeout = 1000;
            _port.DataReceived += onDataExists;
            _isAlive = true;
            _connectThread = new Thread(connectProc);
            _connectThread.Start();
        }
        internal void Stop()
        {
            if(_connectThread == null || !_connectThread.IsAlive) return;
            _isAlive = false;
            if(!_connectThread.Join(1000)) _connectThread.Abort();
        }
        internal event EventHandler<LinkArgs> OnLinkChanged;
        private void onLinkChanged(bool link, string param0 = "")
        {
            if(OnLinkChanged != null)
                OnLinkChanged(this, new LinkArgs(link, param0));
        }
        private void doLinkRoutine(bool link, string param0 = "")
        {
            // IsConnected starts null, so the first call always raises OnLinkChanged. After that,
            // only a real change raises it, and a drop reopens the same port at the same baud
            // rate.
            if(IsConnected == null || IsConnected.Value != link)
            {
                IsConnected = link;
                onLinkChanged(link, param0);
                /* such semi-private behavior for reason!*/
                if(!link) Start(_port.PortName, _port.BaudRate);
            }
        }
        /// <summary>
        /// Runs on the SerialPort event thread, alongside DoCommandSync on the reader thread; both
        /// lock _buffer.
        /// </summary>
        private void onDataExists(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                byte[] data = new byte[_port.BytesToRead];
                _port.Read(data, 0, data.Length);
                lock(_buffer)
                {
                    _buffer.AddRange(data);
                    checkBuffer();
                }
            }
            catch(Exception ex)
            {
                Trace.WriteLine("midedex connector: " + ex.ToString());
                doLinkRoutine(false, "Fatal IO exception during read");
            }
        }
        private void checkBuffer()
        {
            // Keeps at most one frame in _buffer. Bytes before the first 0x2 are dropped, and with
            // no 0x2 at all everything is dropped. The signal fires only when the last byte is
            // 0x4, after the buffer is cut back to start at its last 0x2; for example, 02 A1 04 02
            // B1 04 leaves 02 B1 04.
            int iOf0 = _buffer.FindIndex(x => x == 0x2);
            if(iOf0 == -1)
            {
                _buffer.Clear();
                return;
            }
            if(iOf0 > 0)
            {
                _buffer.RemoveRange(0, iOf0);
                iOf0 = 0;
            }

            if(_buffer.Last() != 0x4) return;

            int iLastOf = _buffer.FindLastIndex(x => x == 0x2);
            if(iLastOf != 0)
                _buffer.RemoveRange(0, _buffer.FindLastIndex(x => x == 0x2));

            _dataReset.Set();
        }
        internal Packet DoCommandSync(Packet packet, bool debug = false)
        {
            // Returns null when not connected, after a write error, or when three attempts each
            // get no complete frame within five seconds, which is up to fifteen seconds in all.
            if(IsConnected == null || !IsConnected.Value) return null;
            lock(_buffer)
            {
                // Bytes and a signal left from earlier traffic are discarded before the first
                // send, but not between retries.
                _buffer.Clear();
                _dataReset.Reset();
            }
            for(int i = 0;i < 3;i++)
            {
                List<byte> data = packet.GetRawData();
                try { _port.Write(data.ToArray(), 0, data.Count); }
                catch(Exception)
                {
                    // Link-down handling, which reopens the port through doLinkRoutine, runs on a
                    // separate task while this call returns null at once.
                    Task t = new Task(() => 
                    {
                        doLinkRoutine(false, "Fatal IO exception during write");
                    });
                    t.Start();
                    return null;
                }
                if(_dataReset.WaitOne(5000))
                {
                    lock(_buffer)
                        return Packet.Parse(_buffer, debug);
                }
            }
            return null;
        }
        private void connectProc()
        {
            while(_isAlive)
            {
                try
                {
                    _port.Open();
                    if(_port.IsOpen)
                    {
                        doLinkRoutine(true);
                        break;
                    }
                }
                catch(Exception e)
                {
                    // Setting IsConnected to false first means doLinkRoutine sees no change, so an
                    // open failure raises no event and starts no restart; the loop simply retries
                    // after one second.
                    IsConnected = false;
                    doLinkRoutine(false, e.ToString());
                }
                Thread.Sleep(1000);
            }
        }
        internal bool?          IsConnected { get; private set; }
        private bool            _isAlive        = false;
        private List<byte>      _buffer         = null;
        private Thread          _connectThread  = null;
        private SerialPort      _port           = null;
        private AutoResetEvent  _dataReset      = null;
        enum AswResult
        {
            Empty,
            HasNoEnd,
            BadPacket,
            BufferIsEmpty,
            BufferNotEmpty
        } 
    }
}
