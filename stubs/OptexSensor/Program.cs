// Stand-in for the perimeter sensors that part 025 (QuadeDor.run) listens to, and for the Onvif
// event service of its camera-type sensor; neither can be had here. It talks to 127.0.0.1 only.
// Each line of standard input is a command:
//   tcp PORT FRAME    sends the alarm frame (device, 3-digit address, alarm type, last area,
//                     multi-detect, 7 alarm slots; padded with spaces to the 26 characters of the
//                     layout) over a TCP connection to PORT, kept open for the next frames
//   udp PORT FRAME    sends the frame as one datagram to PORT
//   close PORT        closes the TCP connection to PORT
//   video NAME true|false, input NAME true|false
//                     sets a video source (motion) or an input of the camera; subscribers get a
//                     "Changed" notification
//   drop              closes the connections of the Onvif subscribers
//   sleep N           pauses N ms;  # starts a comment
// With --onvif PORT [--login L --pass P] it serves Onvif event subscriptions on 127.0.0.1:PORT:
// a subscriber sends its login and password as two lines; on a match it gets "OK" and an
// "Initialized" notification of every source and input (VS1 and IN1 to start with), else the connection is
// closed. Each notification is one line: <Message PropertyOperation=".."><Source><SimpleItem
// Name=".." Value=".."/></Source><Data><SimpleItem Name="State" Value=".."/></Data></Message>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace OptexSensor
{
    static class Program
    {
        static readonly Dictionary<int, TcpClient> _tcp = new Dictionary<int, TcpClient>();
        static readonly List<StreamWriter> _subscribers = new List<StreamWriter>();
        // The camera's sources: key "video NAME" or "input NAME", value its state.
        static readonly Dictionary<string, bool> _sources = new Dictionary<string, bool> { { "video VS1", false }, { "input IN1", false } };
        static string _login = "", _pass = "";

        static void Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--onvif") { var port = int.Parse(args[i + 1]); new Thread(() => serveOnvif(port)) { IsBackground = true }.Start(); }
                else if (args[i] == "--login") _login = args[i + 1];
                else if (args[i] == "--pass") _pass = args[i + 1];
            }
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ');
                try
                {
                    switch (words[0])
                    {
                        case "tcp": sendTcp(int.Parse(words[1]), frame(line)); break;
                        case "udp": using (var udp = new UdpClient()) { var f = frame(line); udp.Send(f, f.Length, "127.0.0.1", int.Parse(words[1])); } break;
                        case "close": if (_tcp.TryGetValue(int.Parse(words[1]), out var c)) { c.Close(); _tcp.Remove(int.Parse(words[1])); } break;
                        case "video": case "input": setSource(words[0] + " " + words[1], bool.Parse(words[2])); break;
                        case "drop": lock (_subscribers) { _subscribers.ForEach(s => s.BaseStream.Close()); _subscribers.Clear(); } break;
                        case "sleep": Thread.Sleep(int.Parse(words[1])); break;
                        default: if (words[0].Length > 0 && !words[0].StartsWith("#")) Console.WriteLine("? " + line); continue;
                    }
                    Console.WriteLine("-> " + line);
                }
                catch (Exception ex) { Console.WriteLine("! " + line + ": " + ex.Message); }
            }
        }

        /// <summary>The text after "tcp|udp PORT ", padded to the 26 characters of a frame.</summary>
        static byte[] frame(string line)
        {
            var text = line.TrimStart();
            text = text.Substring(text.IndexOf(' ', text.IndexOf(' ') + 1) + 1);
            return Encoding.ASCII.GetBytes(text.PadRight(26));
        }

        static void sendTcp(int port, byte[] data)
        {
            if (!_tcp.TryGetValue(port, out var client) || !client.Connected)
                _tcp[port] = client = new TcpClient("127.0.0.1", port);
            client.GetStream().Write(data, 0, data.Length);
            // The sensor reads each frame alone: give it the time to read one before the next.
            Thread.Sleep(50);
        }

        static string notification(string operation, string key, bool state)
        {
            var kind = key.Split(' ');
            return new XElement("Message", new XAttribute("PropertyOperation", operation),
                new XElement("Source", new XElement("SimpleItem", new XAttribute("Name", kind[0] == "video" ? "VideoSourceToken" : "InputToken"), new XAttribute("Value", kind[1]))),
                new XElement("Data", new XElement("SimpleItem", new XAttribute("Name", "State"), new XAttribute("Value", state ? "true" : "false"))))
                .ToString(SaveOptions.DisableFormatting);
        }

        static void setSource(string key, bool state)
        {
            lock (_subscribers)
            {
                _sources[key] = state;
                foreach (var s in _subscribers.ToList())
                    try { s.WriteLine(notification("Changed", key, state)); } catch (IOException) { _subscribers.Remove(s); }
            }
        }

        static void serveOnvif(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => { try { subscribe(client); } catch (IOException) { client.Close(); } }) { IsBackground = true }.Start();
            }
        }

        static void subscribe(TcpClient client)
        {
            var stream = client.GetStream();
            var reader = new StreamReader(stream);
            var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" };
            string login = reader.ReadLine(), pass = reader.ReadLine();
            if (login != _login || pass != _pass)
            {
                Console.WriteLine("onvif: refused subscriber " + login);
                client.Close();
                return;
            }
            lock (_subscribers)
            {
                writer.WriteLine("OK");
                foreach (var s in _sources) writer.WriteLine(notification("Initialized", s.Key, s.Value));
                _subscribers.Add(writer);
            }
            Console.WriteLine("onvif: subscriber " + login);
        }
    }
}
