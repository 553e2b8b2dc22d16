using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A self-signed certificate for 127.0.0.1, made with openssl once a test run: given to Mono's
    /// HttpListener for a port (~/.config/.mono/httplistener/PORT.cer/.pvk, removed on Dispose) and
    /// added once to the user's trust store with cert-sync, so clients that check the chain accept the
    /// stand-in; it leaves the store when the run ends. One certificate a run, as the store keeps one
    /// file per subject (where one of the same subject is left from an earlier run, cert-sync's first
    /// call drops both, its second adds the new one) and a process that has read the trusted roots
    /// may not read a changed file again.
    /// </summary>
    public sealed class HttpsCertificate : IDisposable
    {
        static readonly string ListenerDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");
        static readonly string TrustDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "new-certs", "Trust");
        static readonly Lazy<string> Made = new Lazy<string>(make);
        readonly int _port;

        static string run(string file, string args)
        {
            var p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            var output = p.StandardOutput.ReadToEnd(); p.WaitForExit();
            Assert.True(p.ExitCode == 0, file + " " + args);
            return output;
        }

        static string make()
        {
            var dir = "/tmp/" + Process.GetCurrentProcess().Id + "-cert-" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(dir);
            run("openssl", $"req -x509 -newkey rsa:2048 -nodes -keyout {dir}/key.pem -out {dir}/cert.pem -days 2 -subj /CN=127.0.0.1 -addext subjectAltName=IP:127.0.0.1 -addext basicConstraints=critical,CA:TRUE");
            run("openssl", $"rsa -in {dir}/key.pem -outform PVK -pvk-none -out {dir}/key.pvk");
            run("openssl", $"x509 -in {dir}/cert.pem -outform DER -out {dir}/cert.cer");
            var body = File.ReadAllLines(dir + "/cert.pem")[1];
            Func<string[]> inStore = () => Directory.Exists(TrustDir) ? Directory.GetFiles(TrustDir).Where(f => File.ReadAllText(f).Contains(body)).ToArray() : new string[0];
            for (int i = 0; i < 3 && inStore().Length == 0; i++) run("cert-sync", $"--user {dir}/cert.pem");
            var trusted = inStore();
            EventHandler remove = (s, e) => { foreach (var f in trusted) File.Delete(f); if (Directory.Exists(dir)) Directory.Delete(dir, true); };
            AppDomain.CurrentDomain.DomainUnload += remove; // the test runner's domain of this assembly
            AppDomain.CurrentDomain.ProcessExit += remove;
            return dir;
        }

        public HttpsCertificate(int port)
        {
            _port = port;
            Directory.CreateDirectory(ListenerDir);
            File.Copy(Made.Value + "/cert.cer", Path.Combine(ListenerDir, port + ".cer"), true);
            File.Copy(Made.Value + "/key.pvk", Path.Combine(ListenerDir, port + ".pvk"), true);
        }

        public void Dispose()
        {
            File.Delete(Path.Combine(ListenerDir, _port + ".cer"));
            File.Delete(Path.Combine(ListenerDir, _port + ".pvk"));
        }
    }
}
