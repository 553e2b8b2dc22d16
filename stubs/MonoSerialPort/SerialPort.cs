// Stand-in for the event thread of the Windows serial driver, which Mono's System.IO.Ports lacks:
// Mono's SerialPort never raises DataReceived. This SerialPort raises it from a reader thread while
// bytes wait to be read. It is declared in the namespace of the part that uses it (QuadeDor, part
// 078), so that part's own `new SerialPort(...)` binds to it; all else is the framework's SerialPort.
// (On a pty, Mono's Open also needs stubs/SerialPty/libptyshim.so preloaded.)
using System;
using System.IO.Ports;
using System.Reflection;
using System.Threading;

namespace QuadeDor
{
    public class SerialPort : System.IO.Ports.SerialPort
    {
        public SerialPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits) { }

        public new event SerialDataReceivedEventHandler DataReceived;

        public new void Open()
        {
            base.Open();
            var chars = (SerialDataReceivedEventArgs)Activator.CreateInstance(typeof(SerialDataReceivedEventArgs),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { SerialData.Chars }, null);
            new Thread(() =>
            {
                try
                {
                    while (IsOpen)
                    {
                        var handler = DataReceived;
                        if (handler != null && BytesToRead > 0) handler(this, chars);
                        Thread.Sleep(10);
                    }
                }
                catch (Exception) { } // the line is gone: the owner learns it from its next write
            }) { IsBackground = true }.Start();
        }
    }
}
