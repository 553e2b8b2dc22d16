using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>The BACnet device stand-in (stubs/BACnetDevice, the panel of panel.xml) at 127.0.0.2:port, its printed lines kept.</summary>
    public sealed class BACnetDeviceProcess : IDisposable
    {
        readonly Process _process;
        readonly BlockingCollection<string> _lines = new BlockingCollection<string>();

        /// <param name="storage">Another storage file than panel.xml, or null.</param>
        public BACnetDeviceProcess(int port, string storage = null)
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BACnetDevice.exe");
            _process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" --ip 127.0.0.2 --port {1}", path, port) + (storage == null ? "" : " --storage \"" + storage + "\""))
                { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) _lines.Add(e.Data); };
            _process.BeginOutputReadLine();
            Expect("device ");
        }

        /// <summary>Forgets what was printed so far.</summary>
        public void Clear() { string line; while (_lines.TryTake(out line)) { } }

        /// <summary>A line of standard input ("set NAME VALUE [FLAGS]").</summary>
        public void Send(string line) { _process.StandardInput.WriteLine(line); }

        /// <summary>The next printed line holding <paramref name="text"/> (earlier ones are skipped), within 30 s.</summary>
        public string Expect(string text)
        {
            string line;
            while (_lines.TryTake(out line, 30000))
                if (line.Contains(text)) return line;
            throw new TimeoutException("the device printed no " + text);
        }

        public void Dispose()
        {
            if (!_process.HasExited) _process.Kill();
            _process.WaitForExit(5000);
            _process.Dispose();
        }
    }
}
