// Stand-in for the core's data service (the original can't be had): the bulk channel on which
// the account manager (002, DataConnector) loads the core's tables. It listens on
// 127.0.0.1:32291 (the port DataConnector connects to) and answers requests
// [0x01][command][argument 0x02 ... columns each ended by 0x03][0x09] with frames
// [0x01][uint32 length][command][data]: FIELDS and OBJ_INFO a message text, DEV_TYPES names ended
// by 0x03, WT_FEATURE "N" 0x02, OBJ_DATA and EXTRA_TABLE one frame of rows (columns ended by
// 0x03, a table row ended by 0x04, a line by 0x05) and then COMPLETION "count" 0x02.
// The tables come from a file, one message line each (TYPE|ID|ACTION|name=value|...):
//   DEPARTMENT|1|ROW|name=Sales|guid=...     a row of a table (ID is its "id" column)
//   TIME_ZONE||INTERVAL|main_id=1|days=...    a row of the extra table INTERVAL of TIME_ZONE
//   PERSON||FIELDS|custom_params=0            the FIELDS answer for PERSON (OBJ_INFO alike)
//   ACR|GATE|DEV_TYPES                        GATE is a device type of the class ACR
//   CORE|10|WT_FEATURE                        the number of work-time tables
// The core keeps these tables: CREATE_OBJECT, UPDATE_OBJECT and DELETE_OBJECT from a module
// change them and are sent back to the modules with the object's whole row.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DRAREREX.Misc;

namespace Core
{
    static class DataService
    {
        const byte START = 0x01, ARGUMENT = 0x02, SEPARATOR = 0x03, ROW = 0x04, LINE = 0x05, STOP = 0x09;
        const byte FIELDS = 0xC1, OBJ_DATA = 0xC2, EXTRA_TABLE = 0xC3, OBJ_INFO = 0xC4, DEV_TYPES = 0xC5, WT_FEATURE = 0xC6, COMPLETION = 0xC7;
        internal const int Port = 32291;

        /// <summary>"TYPE.ACTION" -> its lines, in file order.</summary>
        static readonly Dictionary<string, List<Msg>> _tables = new Dictionary<string, List<Msg>>();

        static List<Msg> table(string key)
        {
            List<Msg> rows;
            if (!_tables.TryGetValue(key, out rows)) _tables[key] = rows = new List<Msg>();
            return rows;
        }

        internal static void Load(string file)
        {
            foreach (var raw in File.ReadAllLines(file))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                var msg = new Msg(line);
                table(msg.SourceType + "." + msg.Action).Add(msg);
            }
        }

        internal static void Start()
        {
            var listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            Console.WriteLine("data service listening on 127.0.0.1:" + Port);
            new Thread(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        static void serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    var stream = client.GetStream();
                    var request = new List<byte>();
                    int b;
                    while ((b = stream.ReadByte()) >= 0)
                    {
                        if (request.Count == 0 && b != START) continue;
                        request.Add((byte)b);
                        if (b != STOP || request.Count < 2) continue;
                        answer(stream, request[1], split(request.Skip(2).Take(request.Count - 3).ToList()));
                        request.Clear();
                    }
                }
            }
            catch (IOException) { }
        }

        /// <summary>The arguments (ended by 0x02), the last one the list of columns (each ended by 0x03).</summary>
        static List<string> split(List<byte> payload)
        {
            return Encoding.Default.GetString(payload.ToArray()).Split((char)ARGUMENT).ToList();
        }

        static string[] columns(string text)
        {
            return text.Split(new[] { (char)SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
        }

        static void answer(Stream stream, byte command, List<string> args)
        {
            string type = args[0];
            Console.WriteLine("data <- " + command.ToString("X2") + " " + string.Join(" ", args.Select(a => a.Replace((char)SEPARATOR, ','))));
            lock (_tables)
                switch (command)
                {
                    case FIELDS:
                    case OBJ_INFO:
                        var info = table(type + "." + (command == FIELDS ? "FIELDS" : "OBJ_INFO")).FirstOrDefault();
                        if (info == null)
                        {
                            info = new Msg(type, "", "");
                            if (command == OBJ_INFO) { info.SetParam("name", type); info.SetParam("count", "0"); }
                        }
                        frame(stream, command, Encoding.Default.GetBytes(info.ToString()));
                        break;
                    case DEV_TYPES:
                        frame(stream, command, Encoding.Default.GetBytes(string.Concat(table(type + ".DEV_TYPES").Select(t => t.SourceId + (char)SEPARATOR))));
                        break;
                    case WT_FEATURE:
                        var count = _tables.Where(t => t.Key.EndsWith(".WT_FEATURE")).SelectMany(t => t.Value).Select(t => t.SourceId).FirstOrDefault() ?? "0";
                        frame(stream, command, Encoding.Default.GetBytes(count + (char)ARGUMENT));
                        break;
                    case OBJ_DATA:
                        rows(stream, command, table(type + ".ROW"), columns(args.Last()), SEPARATOR);
                        break;
                    case EXTRA_TABLE:
                        rows(stream, command, table(type + "." + args[1]), columns(args.Last()), ROW);
                        break;
                }
        }

        /// <summary>All rows in one frame (a table's rows each a line, an extra table's rows on one line), then COMPLETION with their count.</summary>
        static void rows(Stream stream, byte command, List<Msg> rows, string[] names, byte rowEnd)
        {
            var data = new List<byte>();
            foreach (var row in rows)
            {
                foreach (var name in names)
                {
                    data.AddRange(Encoding.Default.GetBytes(name == "id" && !row.ContainsParam("id") ? row.SourceId : row.GetParam(name)));
                    data.Add(SEPARATOR);
                }
                if (rowEnd == ROW) data.Add(ROW);
                else data.Add(LINE);
            }
            if (rowEnd == ROW && rows.Count > 0) data.Add(LINE);
            if (rows.Count > 0) frame(stream, command, data.ToArray());
            frame(stream, COMPLETION, Encoding.Default.GetBytes(rows.Count.ToString() + (char)ARGUMENT));
        }

        static void frame(Stream stream, byte command, byte[] data)
        {
            var head = new byte[6];
            head[0] = START;
            BitConverter.GetBytes((uint)data.Length).CopyTo(head, 1);
            head[5] = command;
            stream.Write(head, 0, head.Length);
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }

        /// <summary>
        /// A module's CREATE_OBJECT, UPDATE_OBJECT or DELETE_OBJECT applied to the table named by
        /// "objtype": a new object without "objid" gets the next free id and, without "guid", a new
        /// guid. Returns the message sent back to the modules (the object's whole row), null for
        /// other messages.
        /// </summary>
        internal static Msg Apply(Msg change)
        {
            string action = change.Action, type = change.GetParam("objtype"), id = change.GetParam("objid");
            if ((action != "CREATE_OBJECT" && action != "UPDATE_OBJECT" && action != "DELETE_OBJECT") || type.Length == 0)
                return null;
            lock (_tables)
            {
                var rows = table(type + ".ROW");
                if (action == "CREATE_OBJECT" && id.Length == 0)
                {
                    int next = 1, n;
                    foreach (var r in rows) if (int.TryParse(r.SourceId, out n) && n >= next) next = n + 1;
                    id = next.ToString();
                }
                var row = rows.FirstOrDefault(r => r.SourceId == id);
                if (action == "DELETE_OBJECT")
                {
                    if (row == null) return null;
                    rows.Remove(row);
                }
                else
                {
                    if (row == null)
                    {
                        rows.Add(row = new Msg(type, id, "ROW"));
                        if (change.GetParam("guid").Length == 0) row.SetParam("guid", Guid.NewGuid().ToString());
                    }
                    foreach (var p in change)
                        if (p.Key != "objtype" && p.Key != "objid" && p.Key != "core_global" && !p.Key.StartsWith("__"))
                            row.SetParam(p.Key, p.Value);
                }
                // This core has no operators' restrictions: every department is the operator's.
                if (type == "DEPARTMENT") row.SetParam("is_visible_for_user", "1");
                var echo = new Msg("CORE", "", action);
                echo.SetParam("objtype", type);
                echo.SetParam("objid", id);
                foreach (var p in row) if (p.Key != "id") echo.SetParam(p.Key, p.Value);
                return echo;
            }
        }
    }
}
