// Stands in for the controller maker's native pull SDK that part 084 (zk.run) calls through its
// PULLSdk.Wrapper: a handle from Connect, then one call a request. Each call is one text line to
// the controller stand-in (Program.cs) over TCP and one line back: "code<TAB>text", fields escaped
// (\\ \t \r \n). Codes: >= 0 done (a count where one is asked), < 0 the errors below.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace ZkController
{
    public static class PullSdk
    {
        public const int NoLink = -1, TableNotExist = -2, BadRequest = -3, Refused = -4;

        sealed class Link
        {
            public TcpClient Client;
            public StreamReader Reader;
            public StreamWriter Writer;
        }

        static readonly ConcurrentDictionary<long, Link> _links = new ConcurrentDictionary<long, Link>();
        static long _lastHandle;

        internal static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        internal static string[] Split(string line)
        {
            return line.Split('\t').Select(Regex.Unescape).ToArray();
        }

        static int call(Link link, out string text, params string[] request)
        {
            text = string.Empty;
            try
            {
                lock (link)
                {
                    link.Writer.WriteLine(string.Join("\t", request.Select(f => Escape(f ?? string.Empty))));
                    string line = link.Reader.ReadLine();
                    if (line == null)
                        return NoLink;
                    string[] reply = Split(line);
                    text = reply.Length > 1 ? reply[1] : string.Empty;
                    return int.Parse(reply[0]);
                }
            }
            catch (Exception)
            {
                return NoLink;
            }
        }

        static int call(IntPtr handle, out string text, params string[] request)
        {
            Link link;
            text = string.Empty;
            return _links.TryGetValue(handle.ToInt64(), out link) ? call(link, out text, request) : NoLink;
        }

        static int call(IntPtr handle, params string[] request)
        {
            string text;
            return call(handle, out text, request);
        }

        /// <summary>"protocol=TCP,ipaddress=A,port=N,timeout=MS,passwd=P"; IntPtr.Zero when not connected.</summary>
        public static IntPtr Connect(string parameters)
        {
            var p = parameters.Split(',').Select(x => x.Split(new[] { '=' }, 2))
                .ToDictionary(x => x[0].ToLowerInvariant(), x => x.Length > 1 ? x[1] : string.Empty);
            var client = new TcpClient();
            try
            {
                int timeout = int.Parse(p["timeout"]);
                if (!client.ConnectAsync(p["ipaddress"], int.Parse(p["port"])).Wait(timeout))
                    throw new TimeoutException();
                client.ReceiveTimeout = timeout;
                var stream = client.GetStream();
                var link = new Link { Client = client, Reader = new StreamReader(stream), Writer = new StreamWriter(stream) { AutoFlush = true } };
                string text;
                if (call(link, out text, "LOGIN", p["passwd"]) != 0)
                    throw new UnauthorizedAccessException();
                long handle = Interlocked.Increment(ref _lastHandle);
                _links[handle] = link;
                return new IntPtr(handle);
            }
            catch (Exception)
            {
                client.Close();
                return IntPtr.Zero;
            }
        }

        public static void Disconnect(IntPtr handle)
        {
            Link link;
            if (_links.TryRemove(handle.ToInt64(), out link))
                link.Client.Close();
        }

        /// <summary>names "a,b"; text "a=1,b=2".</summary>
        public static int GetDeviceParam(IntPtr handle, out string text, string names)
        {
            return call(handle, out text, "GETPARAM", names);
        }

        /// <summary>"a=1,b=2".</summary>
        public static int SetDeviceParam(IntPtr handle, string nameValues)
        {
            return call(handle, "SETPARAM", nameValues);
        }

        public static int ControlDevice(IntPtr handle, int operation, int param1, int param2, int param3, int param4, string options)
        {
            return call(handle, "CONTROL", operation.ToString(), param1.ToString(), param2.ToString(), param3.ToString(), param4.ToString());
        }

        /// <summary>rows "\r\n", fields "Name=value" "\t".</summary>
        public static int SetDeviceData(IntPtr handle, string table, string rows, string options)
        {
            return call(handle, "SETDATA", table, rows);
        }

        /// <summary>conditions: rows as in SetDeviceData, each deleting the rows it matches; "*" all.</summary>
        public static int DeleteDeviceData(IntPtr handle, string table, string conditions, string options)
        {
            return call(handle, "DELDATA", table, conditions);
        }

        public static int GetDeviceDataCount(IntPtr handle, string table, string filter, string options)
        {
            return call(handle, "COUNT", table);
        }

        /// <summary>text: the events logged since the last call, or else the door states, a line each.</summary>
        public static int GetRTLog(IntPtr handle, out string text)
        {
            return call(handle, out text, "RTLOG");
        }
    }
}
