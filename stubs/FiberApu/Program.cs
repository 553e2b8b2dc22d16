// Stand-in for the APU head unit of the fiber-optic perimeter sensors that part 012 drives through
// the device SDK (stubs/FiberSdk); the unit can't be had. It listens on 127.0.0.1 (--port, default
// 10001) and speaks the SDK stand-in's lines: on connect it sends its name, its channels
// ("<apu>.Ch<n>", --channels, default 2) with their settings and END; it takes SET lines and writes
// them on COMMIT (answering OK). Each line of standard input is a command:
//   alarm DEVICE TYPE STATUS   an alarm of the APU or a channel (STATUS AlarmOn / AlarmOff)
//   set CHANNEL NAME=VALUE     a setting changed at the unit
//   drop                       closes the connections
//   sleep N                    pauses N ms;  # starts a comment
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace FiberApu
{
    public class Apu
    {
        static readonly string[] Defaults =
        {
            "Gain=10", "Wind Processing=Enabled", "Wind Reject Factor=3", "Sensitivity=5",
            "XML report interval=60", "Comb Reject Filter=0", "Sensor on Fence=N",
            "Enable User Controlled Relay Mode=N", "Fault Relay=Disabled"
        };
        static readonly string[] Processor =
        {
            "Processor {0}=Enabled", "Proc {0} Level of Signal=40", "Proc {0} Low Freq Limit=100",
            "Proc {0} High Freq Limit=900", "Proc {0} Duration of Signal=2", "Proc {0} Low Level Tolerance=1",
            "Proc {0} Event Count=3", "Proc {0} Event Window=30", "Proc {0} Event Mask=5"
        };

        readonly string _name;
        // Channel name -> setting name -> value.
        readonly Dictionary<string, Dictionary<string, string>> _channels = new Dictionary<string, Dictionary<string, string>>();
        readonly List<StreamWriter> _clients = new List<StreamWriter>();
        readonly List<TcpClient> _connections = new List<TcpClient>();

        public Apu(string name, int channels)
        {
            _name = name;
            for (int n = 1; n <= channels; n++)
                _channels[name + ".Ch" + n] = Defaults.Concat(Processor.Select(p => string.Format(p, 1)))
                    .Concat(Processor.Select(p => string.Format(p, 2))).Select(s => s.Split('='))
                    .ToDictionary(s => s[0], s => s[1]);
        }

        /// <summary>The value of a channel's setting as the unit holds it.</summary>
        public string Setting(string channel, string name) { lock (_channels) return _channels[channel][name]; }

        public void Serve(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() => talk(client)) { IsBackground = true }.Start();
            }
        }

        void talk(TcpClient client)
        {
            var writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
            var staged = new Dictionary<string, Dictionary<string, string>>();
            lock (_channels)
            {
                writer.WriteLine("APU\t" + _name);
                foreach (var channel in _channels)
                {
                    writer.WriteLine("CHANNEL\t" + channel.Key);
                    foreach (var s in channel.Value) writer.WriteLine(string.Join("\t", "SET", channel.Key, s.Key, s.Value));
                }
                writer.WriteLine("END");
                _clients.Add(writer);
                _connections.Add(client);
            }
            Console.WriteLine("client connected");
            try
            {
                var reader = new StreamReader(client.GetStream());
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Console.WriteLine("-> " + line.Replace('\t', ' '));
                    var f = line.Split('\t');
                    if (f[0] == "SET" && f.Length == 4)
                    {
                        if (!staged.ContainsKey(f[1])) staged[f[1]] = new Dictionary<string, string>();
                        staged[f[1]][f[2]] = f[3];
                    }
                    else if (f[0] == "COMMIT" && _channels.ContainsKey(f[1]))
                    {
                        lock (_channels)
                            if (staged.ContainsKey(f[1]))
                                foreach (var s in staged[f[1]]) _channels[f[1]][s.Key] = s.Value;
                        staged.Remove(f[1]);
                        send("OK", f[1]);
                    }
                }
            }
            catch (Exception) { }
            lock (_channels) { _clients.Remove(writer); _connections.Remove(client); }
            client.Close();
        }

        void send(params string[] fields)
        {
            lock (_channels)
                foreach (var writer in _clients)
                    try { writer.WriteLine(string.Join("\t", fields)); } catch (Exception) { }
        }

        public void Operate(string command)
        {
            var words = command.Split(new[] { ' ' }, 3);
            switch (words[0])
            {
                case "alarm":
                    var rest = words[2].Split(' ');
                    send("ALARM", words[1], rest[0], rest[1]);
                    break;
                case "set":
                    var pair = words[2].Split('=');
                    lock (_channels) _channels[words[1]][pair[0]] = pair[1];
                    send("SET", words[1], pair[0], pair[1]);
                    break;
                case "drop":
                    lock (_channels) foreach (var client in _connections) client.Close();
                    break;
                case "sleep":
                    Thread.Sleep(int.Parse(words[1]));
                    break;
            }
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            int port = 10001, channels = 2;
            string name = "APU1";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--channels") channels = int.Parse(args[i + 1]);
                else if (args[i] == "--name") name = args[i + 1];
            }
            var apu = new Apu(name, channels);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("APU " + name + " listening on 127.0.0.1:" + port);
            new Thread(() => apu.Serve(listener)) { IsBackground = true }.Start();
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length > 0 && !line.StartsWith("#")) apu.Operate(line);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
