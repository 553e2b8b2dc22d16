// Stand-in for the core server (the original can't be had). It listens on 127.0.0.1 at a
// module's port, prints each message a module sends (one line: "<- " and the message text) and
// sends each line of its standard input to the connected modules, in the text of
// DRAREREX.Misc.Msg: TYPE|ID|ACTION|name=value|... . Lines read before a module connects wait
// for it; "sleep N" pauses N ms; "#" starts a comment. --set Name=Value writes a value under the
// core's registry key (e.g. Debug=1) before listening. --data FILE also serves the core's data
// service from the tables in FILE and keeps them (DataService.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DRAREREX.Misc;

namespace Core
{
    static class Program
    {
        static readonly List<StreamWriter> _modules = new List<StreamWriter>();
        static bool _data;

        static int Main(string[] args)
        {
            int port = 0;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--set")
                {
                    var pair = args[i + 1].Split(new[] { '=' }, 2);
                    DRAREREXRegInfo.SetValue(null, pair[0], pair.Length > 1 ? pair[1] : "");
                }
                else if (args[i] == "--data")
                {
                    DataService.Load(args[i + 1]);
                    DataService.Start();
                    _data = true;
                }
            }
            if (port == 0)
            {
                Console.Error.WriteLine("usage: Core.exe --port N [--set Name=Value ...] [--data FILE] < messages");
                return 2;
            }
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("core stand-in listening on 127.0.0.1:" + port);
            new Thread(() => accept(listener)) { IsBackground = true }.Start();

            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("sleep "))
                {
                    Thread.Sleep(int.Parse(line.Substring(6)));
                    continue;
                }
                while (count() == 0) Thread.Sleep(50);
                send(new Msg(line).ToString());
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        static int count() { lock (_modules) return _modules.Count; }

        static void send(string text)
        {
            lock (_modules)
                foreach (var writer in _modules.ToArray())
                {
                    try { writer.WriteLine(text); Console.WriteLine("-> " + text); }
                    catch (IOException) { _modules.Remove(writer); }
                }
        }

        static void accept(TcpListener listener)
        {
            while (true)
            {
                var client = listener.AcceptTcpClient();
                var stream = client.GetStream();
                var writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                Console.WriteLine("module connected from " + client.Client.RemoteEndPoint);
                lock (_modules) _modules.Add(writer);
                new Thread(() =>
                {
                    try
                    {
                        var reader = new StreamReader(stream, Encoding.UTF8);
                        string text;
                        while ((text = reader.ReadLine()) != null)
                        {
                            Console.WriteLine("<- " + text);
                            var echo = _data ? DataService.Apply(new Msg(text)) : null;
                            if (echo != null) send(echo.ToString());
                        }
                    }
                    catch (IOException) { }
                    lock (_modules) _modules.Remove(writer);
                    Console.WriteLine("module disconnected");
                }) { IsBackground = true }.Start();
            }
        }
    }
}
