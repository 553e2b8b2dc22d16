using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Tests.T031
{
    /// <summary>The unifiedcr service (031) from its start, over HTTP and its WebSocket, with its virtual reader.</summary>
    public class UnifiedCrTests : IDisposable
    {
        readonly UnifiedCrProcess _service = new UnifiedCrProcess();
        readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public void Dispose()
        {
            _http.Dispose();
            _service.Dispose();
        }

        Tuple<HttpStatusCode, string> send(string method, string path, string json = null)
        {
            var request = new HttpRequestMessage(new HttpMethod(method), _service.BaseUri + path);
            if (json != null) request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            var response = _http.SendAsync(request).Result;
            return Tuple.Create(response.StatusCode, response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>A socket on /ws with a session token; its text messages go to <paramref name="messages"/>.</summary>
        ClientWebSocket socket(BlockingCollection<string> messages, bool external)
        {
            var ws = new ClientWebSocket();
            ws.Options.SetRequestHeader("session_token", "t1");
            if (external) ws.Options.SetRequestHeader("external_process", "true");
            ws.ConnectAsync(new Uri("ws://127.0.0.1:" + _service.Port + "/ws"), CancellationToken.None).Wait(20000);
            Task.Run(async () =>
            {
                var buffer = new byte[4096];
                while (ws.State == WebSocketState.Open)
                {
                    var got = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (got.MessageType == WebSocketMessageType.Close) break;
                    messages.Add(Encoding.UTF8.GetString(buffer, 0, got.Count));
                }
            });
            return ws;
        }

        static string expect(BlockingCollection<string> messages, string text)
        {
            string m;
            while (messages.TryTake(out m, 20000))
                if (m.Contains(text)) return m;
            throw new TimeoutException("no message " + text);
        }

        [Fact]
        public void ReadersAndAVirtualReadWithItsProgressOnTheSocket()
        {
            Assert.Equal("\"1.0.0.0\"", send("GET", "version").Item2);
            var readers = send("GET", "readers");
            Assert.Equal(HttpStatusCode.OK, readers.Item1);
            Assert.Contains("\"name\":\"Virtual reader\",\"driver\":\"virtual\"", readers.Item2);  // localized from en/virtual.resx

            var messages = new BlockingCollection<string>();
            using (var ws = socket(messages, true))
            {
                expect(messages, "\"Model\":\"Duty\"");
                var read = send("POST", "reader", "{\"driver\":\"virtual\",\"action\":{\"id\":\"uid\",\"input\":[{\"id\":\"format\",\"value\":\"2\"}],"
                    + "\"output\":[{\"id\":\"card\"},{\"id\":\"facility\"}]},\"properties\":[]}");
                Assert.Equal(HttpStatusCode.OK, read.Item1);
                Assert.Matches("\"err\":\"\",\"resultData\":\\[\\{\"id\":\"card\"[^}]*\"value\":\\d+[^}]*\\},\\{\"id\":\"facility\"[^}]*\"value\":\\d+", read.Item2);
                expect(messages, "Driver: virtual. Function: uid");
            }
        }

        [Fact]
        public void ConfigurationIsStoredUpdatedAndListed()
        {
            var id = Guid.NewGuid().ToString("N");
            Assert.Equal(HttpStatusCode.OK, send("POST", "reader/" + id + "/configuration", "{\"driver\":\"virtual\",\"actionId\":\"data_read\","
                + "\"action\":{\"Id\":\"data_read\",\"Input\":[],\"Output\":[{\"Id\":\"data\"}]},\"properties\":[],\"autoRead\":{\"Value\":false}}").Item1);
            Assert.Equal(HttpStatusCode.OK, send("PATCH", "reader/" + id + "/configuration", "{\"action\":{\"Id\":\"uid\"},\"autoRead\":{\"Value\":true}}").Item1);
            var one = send("GET", "reader/" + id + "/configuration");
            Assert.Contains("\"actionId\":\"uid\",\"action\":{\"id\":\"uid\"", one.Item2);
            Assert.Contains("\"autoRead\":{\"id\":\"auto_read\",\"name\":\"Read automatically\",\"type\":\"bool\",\"value\":true", one.Item2);
            Assert.Contains("\"actionId\":\"uid\",\"action\":{\"id\":\"uid\"", send("GET", "reader/configuration").Item2);
        }

        [Fact]
        public void ErrorsMapToStatusCodes()
        {
            var missing = send("GET", "reader/nothing-here/configuration");
            Assert.Equal(HttpStatusCode.NotFound, missing.Item1);
            Assert.Contains("\"errorCode\":\"CONFIGURATION_NOT_FOUND\"", missing.Item2);
            Assert.Equal(HttpStatusCode.BadRequest, send("POST", "reader/x/configuration", "{\"action\":{\"Id\":\"uid\"},\"properties\":[]}").Item1);
            var driver = send("POST", "reader", "{\"driver\":\"nosuch\",\"action\":{\"id\":\"uid\"},\"properties\":[]}");
            Assert.Equal(HttpStatusCode.NotFound, driver.Item1);
            Assert.Contains("Available drivers: perco, pcsc, virtual, ralsalio_mso", driver.Item2);
            var action = send("POST", "reader", "{\"driver\":\"virtual\",\"action\":{\"id\":\"bogus\",\"input\":[],\"output\":[]},\"properties\":[]}");
            Assert.Equal(HttpStatusCode.BadRequest, action.Item1);
            Assert.Contains("\"errorCode\":\"INVALID_ARGUMENT\"", action.Item2);
        }

        [Fact]
        public void ClosingItsOwnSessionStopsTheService()
        {
            var messages = new BlockingCollection<string>();
            var ws = socket(messages, false);
            expect(messages, "Duty");
            ws.Abort();  // the connection ends (the service reads nothing from the socket, so a close frame alone goes unseen)
            ws.Dispose();
            Assert.True(_service.WaitForExit(20000));
        }
    }
}
