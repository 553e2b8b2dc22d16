using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>042 started as its program (dotnet HoneyServer.dll 127.0.0.1 6042 5042), its monitor stand-in listening for panels on 5042.</summary>
    public sealed class HoneyServerProcess : IDisposable
    {
        public const int WebPort = 6042, PanelPort = 5042;
        readonly Process _process;
        readonly string _dir = Path.Combine(Path.GetTempPath(), "honey042-" + Guid.NewGuid().ToString("N"));

        public HoneyServerProcess()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Embedded.sln"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            Directory.CreateDirectory(_dir);
            var psi = new ProcessStartInfo("dotnet", string.Format("\"{0}\" 127.0.0.1 {1} {2}", Path.Combine(root, "042_HoneyServer/bin/Debug/HoneyServer.dll"), WebPort, PanelPort))
                { UseShellExecute = false, WorkingDirectory = _dir, RedirectStandardOutput = true };
            psi.EnvironmentVariables["ACFA_LOG_PATH"] = _dir;
            _process = Process.Start(psi);
            for (var end = DateTime.Now.AddSeconds(30); ; Thread.Sleep(200))
            {
                try { new TcpClient("127.0.0.1", WebPort).Close(); new TcpClient("127.0.0.1", PanelPort).Close(); return; }
                catch (SocketException) { if (DateTime.Now > end) throw; }
            }
        }

        /// <summary>Opens the WebSocket at path and returns the first <paramref name="count"/> text messages, each within 20 s.</summary>
        public static string[] Read(string path, int count = 1)
        {
            using (var ws = new ClientWebSocket())
            {
                ws.ConnectAsync(new Uri("ws://127.0.0.1:" + WebPort + path), CancellationToken.None).Wait(20000);
                var result = new string[count];
                var buffer = new byte[1 << 16];
                for (int i = 0; i < count; i++)
                {
                    var text = new StringBuilder();
                    WebSocketReceiveResult r;
                    do
                    {
                        var t = ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                        Assert.True(t.Wait(20000), "no answer on " + path);
                        r = t.Result;
                        Assert.Equal(WebSocketMessageType.Text, r.MessageType);
                        text.Append(Encoding.UTF8.GetString(buffer, 0, r.Count));
                    } while (!r.EndOfMessage);
                    result[i] = text.ToString();
                }
                return result;
            }
        }

        public void Dispose()
        {
            if (!_process.HasExited) _process.Kill();
            _process.WaitForExit(5000);
            _process.Dispose();
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }
    }

    /// <summary>A panel connected to the monitor stand-in: it sends its lines and keeps the requests the monitor sends it.</summary>
    public sealed class TestPanel : IDisposable
    {
        readonly TcpClient _client;
        readonly StreamWriter _writer;
        readonly BlockingCollection<string> _lines = new BlockingCollection<string>();

        public TestPanel(string hello, int port = HoneyServerProcess.PanelPort)
        {
            _client = new TcpClient("127.0.0.1", port);
            _writer = new StreamWriter(_client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\n" };
            var reader = new StreamReader(_client.GetStream(), Encoding.ASCII);
            new Thread(() => { try { string l; while ((l = reader.ReadLine()) != null) _lines.Add(l); } catch (IOException) { } }) { IsBackground = true }.Start();
            Send(hello);
        }

        public void Send(string line) { _writer.WriteLine(line); }

        /// <summary>Waits (at most 20 s) until no request has come for <paramref name="ms"/> ms.</summary>
        public void WaitQuiet(int ms)
        {
            string line;
            for (var end = DateTime.Now.AddSeconds(20); _lines.TryTake(out line, ms); )
                Assert.True(DateTime.Now < end, "the requests never stopped");
        }

        /// <summary>The next request line holding <paramref name="text"/>, within 20 s.</summary>
        public string Expect(string text)
        {
            string line;
            while (_lines.TryTake(out line, 20000))
                if (line.Contains(text)) return line;
            throw new TimeoutException("the panel got no " + text);
        }

        public void Dispose() { _client.Close(); }
    }

    public class HoneyServerTests : IClassFixture<HoneyServerProcess>
    {
        const string M1 = "00:11:22:33:44:01", M2 = "00:11:22:33:44:02";

        static string Hc(string json) { return Uri.EscapeDataString(json); }

        /// <summary>Waits until /configuration lists the panel: connects arrive from the monitor's thread.</summary>
        static void WaitConnected(string mac)
        {
            for (var end = DateTime.Now.AddSeconds(20); !HoneyServerProcess.Read("/configuration")[0].Contains(mac); Thread.Sleep(100))
                Assert.True(DateTime.Now < end, mac + " never connected");
        }

        [Fact]
        public void Configuration_lists_each_connected_panel_with_its_partitions()
        {
            using (new TestPanel("panel " + M1 + " 2 3"))
            using (new TestPanel("panel " + M2 + " 1 2"))
            {
                WaitConnected(M1); WaitConnected(M2);
                var conf = HoneyServerProcess.Read("/configuration")[0];
                Assert.Contains("{\"StrMac\":\"" + M1 + "\",\"Partitions\":[{\"Partitions\":[]},{\"Partitions\":[]}]}", conf);
                Assert.Contains("{\"StrMac\":\"" + M2 + "\",\"Partitions\":[{\"Partitions\":[]}]}", conf);
            }
        }

        [Fact]
        public void Zones_of_a_partition_come_one_by_one_from_the_panel()
        {
            using (new TestPanel("panel " + M1 + " 2 3"))
            {
                WaitConnected(M1);
                var zones = HoneyServerProcess.Read("/configuration/" + M1 + "/parts/2")[0];
                Assert.Contains("\"PartitionNo\":2,\"ZoneIndex\":1,\"ZoneNo\":4,", zones);
                Assert.Contains("\"PartitionNo\":2,\"ZoneIndex\":3,\"ZoneNo\":6,", zones);
                Assert.DoesNotContain("\"ZoneNo\":7", zones);
            }
        }

        [Fact]
        public void Events_carry_a_cid_report_and_the_polled_states_of_the_client_panels_only()
        {
            using (var panel = new TestPanel("panel " + M1 + " 2 3"))
            {
                WaitConnected(M1);
                panel.Send("zone 2 alarm");
                panel.Send("cid 1131 1 002");
                // a panel the client names but that is not connected is left out of the polling
                var messages = HoneyServerProcess.Read("/Events?hc=" + Hc("{\"Partitions\":[{\"ZoneCount\":[{\"ZoneCount\":3},{\"ZoneCount\":3}],\"Mac\":\"" + M1 + "\"},{\"ZoneCount\":[{\"ZoneCount\":1}],\"Mac\":\"AA:BB:CC:DD:EE:FF\"}]}"), 2);
                var all = string.Join("\n", messages);
                Assert.Contains("\"ControllerEvent\":{\"Mac\":\"" + M1 + "\",\"Playback\":0,\"Account\":\"1234\",\"IsNewEvent\":1,\"CID\":\"1131\"", all);
                Assert.Contains("{\"StrMac\":\"" + M1 + "\",\"PartitionNo\":1,\"strResult\":\"002\",\"lState\":0}", all);
                Assert.DoesNotContain("\"StrMac\":\"AA:BB:CC:DD:EE:FF\"", all);
            }
        }

        [Fact]
        public void Arm_and_disarm_reach_the_panel_also_after_an_events_client_has_left()
        {
            using (var panel = new TestPanel("panel " + M1 + " 2 3"))
            {
                WaitConnected(M1);
                HoneyServerProcess.Read("/Events?hc=" + Hc("{\"Partitions\":[{\"ZoneCount\":[{\"ZoneCount\":3}],\"Mac\":\"" + M1 + "\"}]}"));
                // polling goes on until it waits on the one-slot states channel nobody reads now
                panel.WaitQuiet(1000);
                Assert.Equal("{\"result\":0}", HoneyServerProcess.Read("/arm?mac=" + M1 + "&partition=1&armType=AT_AWAY&code=1234")[0]);
                panel.Expect("> arm 1 AT_AWAY VEC_OK");
                Assert.Equal("{\"result\":0}", HoneyServerProcess.Read("/disarm?mac=" + M1 + "&partition=1&code=9999")[0]);
                panel.Expect("> disarm 1 VEC_USERCODE_INVALID");
                Assert.Equal("{\"result\":0}", HoneyServerProcess.Read("/disarm?mac=" + M1 + "&partition=1&code=1234")[0]);
                panel.Expect("> disarm 1 VEC_OK");
                Assert.Equal("{\"result\":1}", HoneyServerProcess.Read("/arm?mac=AA:BB:CC:DD:EE:FF&partition=1&armType=1&code=1234")[0]);
                Assert.Equal("{\"result\":0}", HoneyServerProcess.Read("/bypass?mac=" + M1 + "&zones=1,3&code=1234")[0]);
                panel.Expect("> bypass 1,3 001,003");
            }
        }

        [Fact]
        public void Port_restarts_the_monitor_on_the_new_port()
        {
            try
            {
                Assert.Equal("true", HoneyServerProcess.Read("/port?port=6142")[0]);
                using (new TestPanel("panel 00:11:22:33:44:03 1 2", 6142))
                    WaitConnected("00:11:22:33:44:03");
            }
            finally
            {
                HoneyServerProcess.Read("/port?port=" + HoneyServerProcess.PanelPort);
            }
        }
    }
}
