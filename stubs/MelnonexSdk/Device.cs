// Stand-in for the link end of a network access controller driven by part 010: it listens on 127.0.0.1:PORT,
// checks the login the SDK stand-in (NETClient.cs) sends, answers "ok SERIAL DOORS GEN", then passes each input
// line on as the controller's event and prints what the driver changes on the controller ("< ..." lines). Lines
// typed while no driver is linked are kept and sent as "log ..." at the next login (the controller's logs), ended by "logged".
// It also answers the SDK's device search ("search" on UDP 127.0.0.1:6010) with "device SERIAL IP PORT DOORS".
// Start: MelnonexDevice.exe [--port 6010] [--login admin] [--password admin] [--serial SN0001] [--doors 2] [--gen 2]
// Input: card DOOR CARDHEX [exit] | door N open|close|abnormal | alarm notclose|breakin|repeat|duress|tamper|local|malicious DOOR [CARDHEX] [end]
//        | finger CHANNEL HEX|fail | drop
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MelnonexDevice
{
    static class Program
    {
        static StreamWriter _link;
        static readonly List<string> _missed = new List<string>();
        static readonly object _lock = new object();

        static int Main(string[] args)
        {
            var opt = new Dictionary<string, string> { { "port", "6010" }, { "login", "admin" }, { "password", "admin" }, { "serial", "SN0001" }, { "doors", "2" }, { "gen", "2" } };
            for (int i = 0; i + 1 < args.Length; i += 2) opt[args[i].TrimStart('-')] = args[i + 1];
            int port = int.Parse(opt["port"]);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("controller " + opt["serial"] + " on 127.0.0.1:" + port);
            new Thread(() => searchLoop(opt, port)) { IsBackground = true }.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => serve(client, opt)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("sleep ")) { Thread.Sleep(int.Parse(line.Substring(6))); continue; }
                lock (_lock)
                {
                    if (_link == null) { _missed.Add(line); Console.WriteLine("kept " + line); continue; }
                    try { _link.WriteLine(line); Console.WriteLine("-> " + line); } catch (IOException) { _missed.Add(line); }
                }
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        static void searchLoop(Dictionary<string, string> opt, int port)
        {
            try
            {
                using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 6010)))
                    while (true)
                    {
                        IPEndPoint from = null;
                        if (Encoding.ASCII.GetString(udp.Receive(ref from)) != "search") continue;
                        var answer = Encoding.UTF8.GetBytes("device " + opt["serial"] + " 127.0.0.1 " + port + " " + opt["doors"]);
                        udp.Send(answer, answer.Length, from);
                    }
            }
            catch (SocketException e) { Console.WriteLine("search port: " + e.Message); }
        }

        static void serve(TcpClient client, Dictionary<string, string> opt)
        {
            var stream = client.GetStream();
            var reader = new StreamReader(stream, Encoding.UTF8);
            var writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
            var f = (reader.ReadLine() ?? "").Split(' ');
            if (f.Length < 3 || f[0] != "login" || f[1] != opt["login"]) { writer.WriteLine("error user"); Console.WriteLine("login refused: user"); client.Close(); return; }
            if (f[2] != opt["password"]) { writer.WriteLine("error password"); Console.WriteLine("login refused: password"); client.Close(); return; }
            lock (_lock)
            {
                if (_link != null) { writer.WriteLine("error busy"); client.Close(); return; }
                writer.WriteLine("ok " + opt["serial"] + " " + opt["doors"] + " " + opt["gen"]);
                foreach (var m in _missed) writer.WriteLine("log " + m);
                writer.WriteLine("logged");
                _missed.Clear();
                _link = writer;
            }
            Console.WriteLine("linked");
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null) Console.WriteLine(line);
            }
            catch (IOException) { }
            lock (_lock) _link = null;
            client.Close();
            Console.WriteLine("unlinked");
        }
    }
}
