// Stand-in for what the Windows serial driver gives and Mono's System.IO.Ports lacks:
// - Mono's SerialPort never raises DataReceived. This SerialPort raises it from a reader thread
//   while at least ReceivedBytesThreshold bytes wait to be read (Mono's setter of that property
//   throws NotImplementedException; here it keeps the value).
// - Mono's port stream runs one ReadAsync or WriteAsync at a time (the Stream base class queues
//   them), so a read pending on the line holds every write back. BaseStream here runs each one on
//   its own, as the driver's overlapped I/O does, and an asynchronous read that times out ends
//   with 0 bytes instead of an exception, as an overlapped read does.
// - Mono's Read of 0 bytes waits, with no time limit, until data comes in; the Windows driver
//   returns 0 at once. Read here does the same, so a caller polling BytesToRead and reading that
//   many bytes keeps its own time limit (part 021).
// It is declared in the namespace QuadeDor, so that code of that namespace (parts 078, 053, 050) binds
// its `new SerialPort(...)` to it; parts 074 and 021 name it with an alias. All else is the framework's
// SerialPort. (On a pty, Mono's Open also needs stubs/SerialPty/libptyshim.so preloaded.)
using System;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace QuadeDor
{
    public class SerialPort : System.IO.Ports.SerialPort
    {
        int _threshold = 1;
        int _opens; // each Open's reader ends when the port closes, even if it is opened again at once

        public SerialPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits) { }

        public SerialPort() { }

        public new event SerialDataReceivedEventHandler DataReceived;

        public new int ReceivedBytesThreshold
        {
            get { return _threshold; }
            set
            {
                if (value <= 0) throw new ArgumentOutOfRangeException("value");
                _threshold = value;
            }
        }

        public new int Read(byte[] buffer, int offset, int count)
        {
            return count == 0 && IsOpen ? 0 : base.Read(buffer, offset, count);
        }

        public new Stream BaseStream { get { return new LineStream(base.BaseStream); } }

        public new void Open()
        {
            base.Open();
            int open = Interlocked.Increment(ref _opens);
            var chars = (SerialDataReceivedEventArgs)Activator.CreateInstance(typeof(SerialDataReceivedEventArgs),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { SerialData.Chars }, null);
            new Thread(() =>
            {
                try
                {
                    while (IsOpen && open == Volatile.Read(ref _opens))
                    {
                        var handler = DataReceived;
                        if (handler != null && BytesToRead >= _threshold) handler(this, chars);
                        Thread.Sleep(10);
                    }
                }
                catch (Exception) { } // the line is gone: the owner learns it from its next write
            }) { IsBackground = true }.Start();
        }

        /// <summary>The port's stream, its asynchronous reads and writes running side by side.</summary>
        sealed class LineStream : Stream
        {
            readonly Stream _line;

            internal LineStream(Stream line) { _line = line; }

            public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken token)
            {
                return Task.Run(() =>
                {
                    try { return _line.Read(buffer, offset, count); }
                    catch (TimeoutException) { return 0; }
                }, token);
            }

            public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken token)
            {
                return Task.Run(() => _line.Write(buffer, offset, count), token);
            }

            public override int Read(byte[] buffer, int offset, int count) { return _line.Read(buffer, offset, count); }
            public override void Write(byte[] buffer, int offset, int count) { _line.Write(buffer, offset, count); }
            public override void Flush() { _line.Flush(); }
            public override bool CanRead { get { return _line.CanRead; } }
            public override bool CanWrite { get { return _line.CanWrite; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanTimeout { get { return _line.CanTimeout; } }
            public override int ReadTimeout { get { return _line.ReadTimeout; } set { _line.ReadTimeout = value; } }
            public override int WriteTimeout { get { return _line.WriteTimeout; } set { _line.WriteTimeout = value; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
            protected override void Dispose(bool disposing) { if (disposing) _line.Dispose(); base.Dispose(disposing); }
        }
    }
}
