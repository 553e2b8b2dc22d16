using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Tests
{
    /// <summary>The unifiedcr service (031, .NET 8) started as its own process, `dotnet unifiedcr.dll --ip=127.0.0.1 --port=N`, on a free port.</summary>
    public sealed class UnifiedCrProcess : IDisposable
    {
        readonly Process _process;
        readonly BlockingCollection<string> _lines = new BlockingCollection<string>();

        public int Port { get; }
        public string BaseUri => "http://127.0.0.1:" + Port + "/en/unifiedcr/";
        public bool HasExited => _process.HasExited;

        public UnifiedCrProcess()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var dll = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "031_module", "bin", "Debug", "unifiedcr.dll"));
            _process = Process.Start(new ProcessStartInfo("dotnet", string.Format("\"{0}\" --ip=127.0.0.1 --port={1} --log_level=2", dll, Port))
                { UseShellExecute = false, RedirectStandardOutput = true });
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) _lines.Add(e.Data); };
            _process.BeginOutputReadLine();
            string line;
            while (_lines.TryTake(out line, 30000))
                if (line.Contains("Now listening on")) return;
            Dispose();
            throw new TimeoutException("unifiedcr did not start");
        }

        public bool WaitForExit(int ms) => _process.WaitForExit(ms);

        public void Dispose()
        {
            if (!_process.HasExited) _process.Kill();
            _process.WaitForExit(5000);
            _process.Dispose();
        }
    }
}
