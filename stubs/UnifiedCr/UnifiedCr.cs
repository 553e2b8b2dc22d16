// Stand-in for the local "unifiedcr" card reader service (part 031_module, which does not build
// here) with one desk card reader attached, for the common readers plug-in (033_common). Same
// start arguments (--ip= --port=, 0 = any free port) and same first output line ("listening on
// :<port>"); each stdin line "card <facility> <number>" puts a card on the reader, "remove" takes
// it off. HTTP/1.1 on <ip>:<port>:
//   GET  /<lang>/unifiedcr/readers                 {"readerList":[reader "desk" of driver "virtual", action "uid" -> card, facility]}
//   POST /<lang>/unifiedcr/reader                  ReaderRequest -> {"resultData":[card, facility]} or {"err":"no card"}
//   GET|POST /<lang>/unifiedcr/reader/<id>/configuration   the request last saved under <id> (404 when none)
//   GET  /ws                                       WebSocket; sends {"Model":"Duty"} first and {"Model":"read <facility>:<number>"} on each read
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace UnifiedCr
{
    public class CardReaderService : IDisposable
    {
        const string Readers = "{\"readerList\":[{\"name\":\"desk\",\"driver\":\"virtual\",\"lang\":[\"en\"],\"properties\":[],"
            + "\"actions\":[{\"Id\":\"uid\",\"Name\":\"Read card\",\"Input\":[],\"Output\":[{\"Id\":\"card\",\"Name\":\"Card\"},{\"Id\":\"facility\",\"Name\":\"Facility\"}]}]}]}";
        readonly TcpListener _listener;
        readonly ConcurrentDictionary<string, string> _configs = new ConcurrentDictionary<string, string>();
        readonly List<Stream> _sockets = new List<Stream>();

        /// <summary>"facility:number" of the card on the reader, null when none.</summary>
        public string Card { get; set; }
        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public CardReaderService(IPAddress ip, int port)
        {
            _listener = new TcpListener(ip, port);
            _listener.Start();
            new Thread(() => { try { while (true) { var c = _listener.AcceptTcpClient(); new Thread(() => serve(c)) { IsBackground = true }.Start(); } } catch (SocketException) { } catch (ObjectDisposedException) { } }) { IsBackground = true }.Start();
        }

        public void Dispose() => _listener.Stop();

        void serve(TcpClient client)
        {
            using (client)
            using (var s = client.GetStream())
                try
                {
                    while (true)
                    {
                        var head = readHead(s);
                        if (head == null) return;
                        var line = head[0].Split(' ');
                        var headers = head.Skip(1).Select(h => h.Split(new[] { ':' }, 2)).Where(h => h.Length == 2)
                            .ToDictionary(h => h[0].Trim().ToLowerInvariant(), h => h[1].Trim());
                        var body = headers.TryGetValue("content-length", out var len) ? readBody(s, int.Parse(len)) : "";
                        if (line[1] == "/ws")
                        {
                            upgrade(s, headers["sec-websocket-key"]);
                            return;
                        }
                        var parts = line[1].Trim('/').Split('/');  // <lang>/unifiedcr/...
                        int code = 200; string answer;
                        if (line[0] == "GET" && parts.Length == 3 && parts[2] == "readers") answer = Readers;
                        else if (line[0] == "POST" && parts.Length == 3 && parts[2] == "reader") answer = read();
                        else if (parts.Length == 5 && parts[4] == "configuration" && line[0] == "POST") { _configs[parts[3]] = body; answer = "{}"; }
                        else if (parts.Length == 5 && parts[4] == "configuration" && _configs.TryGetValue(parts[3], out var saved)) answer = saved;
                        else { code = 404; answer = "{\"message\":\"not found\"}"; }
                        var bytes = Encoding.UTF8.GetBytes(answer);
                        var reply = Encoding.ASCII.GetBytes($"HTTP/1.1 {code} {(code == 200 ? "OK" : "Not Found")}\r\nContent-Type: application/json\r\nContent-Length: {bytes.Length}\r\n\r\n");
                        s.Write(reply, 0, reply.Length);
                        s.Write(bytes, 0, bytes.Length);
                    }
                }
                catch (IOException) { }
        }

        string read()
        {
            var card = Card;
            if (card == null) return "{\"err\":\"no card\"}";
            var fn = card.Split(':');
            send("read " + card);
            return "{\"resultData\":[{\"Id\":\"card\",\"Value\":\"" + fn[1] + "\"},{\"Id\":\"facility\",\"Value\":\"" + fn[0] + "\"}]}";
        }

        static string[] readHead(Stream s)
        {
            var lines = new List<string>(); var sb = new StringBuilder();
            int b;
            while ((b = s.ReadByte()) >= 0)
            {
                if (b == '\n')
                {
                    var l = sb.ToString().TrimEnd('\r'); sb.Clear();
                    if (l.Length == 0) return lines.Count > 0 ? lines.ToArray() : null;
                    lines.Add(l);
                }
                else sb.Append((char)b);
            }
            return null;
        }

        static string readBody(Stream s, int len)
        {
            var buf = new byte[len];
            for (int got = 0, n; got < len; got += n)
                if ((n = s.Read(buf, got, len - got)) <= 0) throw new IOException("body cut");
            return Encoding.UTF8.GetString(buf);
        }

        void upgrade(Stream s, string key)
        {
            var accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            var reply = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
            s.Write(reply, 0, reply.Length);
            lock (_sockets) _sockets.Add(s);
            send("Duty");
            // frames from the client: a close (opcode 8) or the end of the stream ends the socket
            while (true)
            {
                int b0 = s.ReadByte(), b1 = s.ReadByte();
                if (b0 < 0 || b1 < 0 || (b0 & 0x0F) == 8) break;
                long len = b1 & 0x7F;
                if (len == 126) len = (s.ReadByte() << 8) | s.ReadByte();
                else if (len == 127) { len = 0; for (int i = 0; i < 8; i++) len = (len << 8) | (uint)s.ReadByte(); }
                for (long i = 0; i < len + ((b1 & 0x80) != 0 ? 4 : 0); i++) s.ReadByte();
            }
            lock (_sockets) _sockets.Remove(s);
        }

        void send(string model)
        {
            var text = Encoding.UTF8.GetBytes("{\"Model\":\"" + model + "\"}");
            var frame = new List<byte> { 0x81 };
            if (text.Length < 126) frame.Add((byte)text.Length); else { frame.Add(126); frame.Add((byte)(text.Length >> 8)); frame.Add((byte)text.Length); }
            frame.AddRange(text);
            lock (_sockets)
                foreach (var s in _sockets) try { s.Write(frame.ToArray(), 0, frame.Count); } catch (IOException) { }
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            string arg(string name) => args.Select(a => a.Trim()).Where(a => a.StartsWith("--" + name + "=")).Select(a => a.Substring(name.Length + 3)).FirstOrDefault();
            using (var service = new CardReaderService(IPAddress.Parse(arg("ip") ?? "127.0.0.1"), int.Parse(arg("port") ?? "0")))
            {
                Console.WriteLine("listening on :" + service.Port);
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    var w = line.Split(' ');
                    if (w[0] == "card" && w.Length == 3) service.Card = w[1] + ":" + w[2];
                    else if (w[0] == "remove") service.Card = null;
                }
            }
        }
    }
}
