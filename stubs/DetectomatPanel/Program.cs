// Stand-in for the fire-alarm panel that part 019 (detectomat_run) polls over TCP; the panel can't
// be had. It listens on 127.0.0.1 (--port, default 4001) as the panel with id --id (default
// "<JD1>") and answers each request "<id><command>" with one 64-character packet
// "<id><cmd>#dd-MM-yy#HH:mm:ss#SS#PPPPPPPP#E#OK#0#IIIIIIII#M#OOOO#" (status, params, more events
// Y/N, inputs, main power, outputs):
//   S----  status (SS 00, E = Y while events wait)
//   M----  the next waiting event (its SS and PPPPPPPP), or status FF when none is left
//   HS<n>-- / HD<n>--  switch output n on / off, echoed with the new outputs
// Each line of standard input is a command:
//   event SS PPPPPPPP   queues an event (hex status and params, e.g. "event 01 03010407": alarm of
//                       detector 1 in zone 3)
//   power 0|1           main power;  input N 0|1   an input
//   down / up           stops listening and drops connections / listens again
//   sleep N             pauses N ms;  # starts a comment
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DetectomatPanel
{
    public class Panel
    {
        readonly string _id;
        readonly int _port;
        readonly Queue<string[]> _events = new Queue<string[]>();
        readonly List<Socket> _connections = new List<Socket>();
        readonly char[] _inputs = "00000000".ToCharArray(), _outputs = "0000".ToCharArray();
        bool _power = true;
        TcpListener _listener;

        public Panel(string id, int port) { _id = id; _port = port; }

        /// <summary>The outputs as the panel holds them, e.g. "1000" (output 1 on).</summary>
        public string Outputs { get { lock (_events) return new string(_outputs); } }

        public void Up()
        {
            _listener = new TcpListener(IPAddress.Loopback, _port);
            _listener.Start();
            var listener = _listener;
            new Thread(() =>
            {
                while (true)
                {
                    Socket socket;
                    try { socket = listener.AcceptSocket(); }
                    catch (Exception) { return; }
                    lock (_events) _connections.Add(socket);
                    new Thread(() => talk(socket)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        public void Down()
        {
            _listener.Stop();
            lock (_events) { foreach (var s in _connections) s.Close(); _connections.Clear(); }
        }

        void talk(Socket socket)
        {
            var buffer = new byte[1024];
            try
            {
                int n;
                while ((n = socket.Receive(buffer)) > 0)
                {
                    var request = Encoding.ASCII.GetString(buffer, 0, n);
                    Console.WriteLine("-> " + request);
                    if (!request.StartsWith(_id)) continue;
                    var reply = answer(request.Substring(_id.Length));
                    if (reply != null) socket.Send(Encoding.ASCII.GetBytes(reply));
                }
            }
            catch (Exception) { }
            socket.Close();
        }

        string answer(string command)
        {
            lock (_events)
            {
                string status = "00", param = "00000000";
                if (command == "M----")
                {
                    if (_events.Count == 0) status = "FF";
                    else { var e = _events.Dequeue(); status = e[0]; param = e[1]; }
                }
                else if (command.Length == 5 && (command.StartsWith("HS") || command.StartsWith("HD")) && command[2] >= '1' && command[2] <= '4')
                    _outputs[command[2] - '1'] = command[1] == 'S' ? '1' : '0';
                else if (command != "S----") return null;
                var now = DateTime.Now;
                return string.Format("{0}{1}#{2:dd-MM-yy}#{2:HH:mm:ss}#{3}#{4}#{5}#OK#0#{6}#{7}#{8}#", _id, command, now, status, param,
                    _events.Count > 0 ? "Y" : "N", new string(_inputs), _power ? "1" : "0", new string(_outputs));
            }
        }

        public void Operate(string command)
        {
            var w = command.Split(' ');
            lock (_events)
                switch (w[0])
                {
                    case "event": _events.Enqueue(new[] { w[1], w[2] }); break;
                    case "power": _power = w[1] == "1"; break;
                    case "input": _inputs[int.Parse(w[1]) - 1] = w[2][0]; break;
                }
            if (w[0] == "down") Down();
            else if (w[0] == "up") Up();
            else if (w[0] == "sleep") Thread.Sleep(int.Parse(w[1]));
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            int port = 4001;
            string id = "<JD1>";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--id") id = args[i + 1];
            }
            var panel = new Panel(id, port);
            panel.Up();
            Console.WriteLine("panel " + id + " listening on 127.0.0.1:" + port);
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length > 0 && !line.StartsWith("#")) panel.Operate(line);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
