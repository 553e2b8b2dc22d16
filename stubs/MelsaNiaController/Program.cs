// Stand-in for a MELSANIA networked access controller (018): answers the driver's framed TCP
// protocol on 127.0.0.1 (frame E1 addr seq cmd... crcH crcL E2, E1-E4 escaped as E3 + complement)
// and plays the controller's side of its dbNAS database: it writes events to kdLogs and applies
// what the driver writes to kdUpdateConf (the confirmation codes the driver waits for), the reader
// commands in kdReaders, the virtual reader commands in kdVirtualReaders and the service settings
// of gc_scripts (the code in nas_mode's paramValue3) and the zone commands queued in kolejka. The device's state
// (status bits, inputs, outputs, DEC, clock, peripheral firmware, event log) is kept in memory.
//
// Usage: MelsaNiaController.exe --port 5018 --db "SERVER=127.0.0.1;PORT=6018;DATABASE=dbNAS;UID=dbUser;PASSWORD=...;SslMode=None"
//        [--version 46] [--readers N] [--ftp-dir DIR] [--address 127.0.0.1]
// With --ftp-dir (the folder of stubs/MelsaNiaFtp) a firmware file the driver uploaded to /files is
// installed when the driver writes its code to extOpt (1 kdApp, 5 PICfw.hex): extOpt becomes code+200
// and "installed NAME N bytes" is printed; a code whose file is missing is answered with 0.
// Input lines (stdin):
//   event CODE READER [CARD PREFIX [PERSON_ID]]   a row in kdLogs, status bit 0
//   card READER CARD [FACILITY]   an online access request (0x58); the answer is printed as
//                    "request ID granted|denied at reader N"
//   input N 0|1      input N off/on (status bit 2)
//   output N 0|1     output N off/on (status bit 3)
//   fw ADDRESS VERSION   firmware of the reader or IO16 module at ADDRESS (an update of ADDRESS, 0x30 0x01,
//                    is answered only where one is; its progress polls print "update progress STATE SUB PERCENT")
//   io16 N 0|1       IO16 module N unlinked/linked (byte 35+N of the reader states)
//   voltage V        the supply voltage reported by command 40
//   dump             prints the state
//   drop             closes the driver's connections
//   sleep MS
// Output: every command received but the status poll ("< 1B ..."), and what it did ("time set ...", "dec on",
// "zone 5 arm by 7", ...).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MySql.Data.MySqlClient;

namespace MelsaNiaControllerStandIn
{
    internal static class Program
    {
        static readonly object Lock = new object();
        static readonly List<TcpClient> Clients = new List<TcpClient>();
        static string _db;
        static string _ftpDir;
        static int _version = 46;
        static int _readers = 52;
        static byte _status;
        static int _statusSeq;
        static int _requestId;
        static int _inputs;
        static int _outputs;
        static bool _dec;
        static string _voltage = "12.4";
        static readonly SortedDictionary<int, string> Firmware = new SortedDictionary<int, string>();
        /// <summary>The IO16 modules linked to the controller, by number.</summary>
        static readonly HashSet<int> Io16 = new HashSet<int>();
        /// <summary>The progress answers (state, sub-state, percent) of the peripheral update under way, the next first.</summary>
        static readonly Queue<byte[]> Progress = new Queue<byte[]>();
        static byte[] _progress = { 0, 0, 0 };

        static void Print(string text) { lock (Lock) Console.WriteLine(text); }

        static int Main(string[] args)
        {
            int port = 5018;
            var address = IPAddress.Loopback;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--db": _db = args[i + 1]; break;
                    case "--ftp-dir": _ftpDir = args[i + 1]; break;
                    case "--version": _version = int.Parse(args[i + 1]); break;
                    case "--readers": _readers = int.Parse(args[i + 1]); break;
                    case "--address": address = IPAddress.Parse(args[i + 1]); break;
                }
            }
            var listener = new TcpListener(address, port);
            listener.Start();
            Print("listening " + ((IPEndPoint)listener.LocalEndpoint).Port);
            new Thread(() => accept(listener)) { IsBackground = true }.Start();
            if (_db != null) new Thread(dbLoop) { IsBackground = true }.Start();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try { command(line.Trim()); }
                catch (Exception ex) { Print("error " + ex.Message); }
            }
            return 0;
        }

        static void command(string line)
        {
            if (line.Length == 0 || line.StartsWith("#")) return;
            var p = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (p[0])
            {
                case "event":
                    using (var c = open())
                    using (var cmd = c.CreateCommand())
                    {
                        cmd.CommandText = "INSERT INTO kdLogs (czas, kod_zdarzenia, adres_czytnika, numer, prefix, osoba_id) VALUES (NOW(), @code, @reader, @card, @prefix, @person)";
                        cmd.Parameters.AddWithValue("@code", int.Parse(p[1]));
                        cmd.Parameters.AddWithValue("@reader", int.Parse(p[2]));
                        cmd.Parameters.AddWithValue("@card", p.Length > 3 ? p[3] : "");
                        cmd.Parameters.AddWithValue("@prefix", p.Length > 4 ? p[4] : "");
                        cmd.Parameters.AddWithValue("@person", p.Length > 5 ? p[5] : "");
                        cmd.ExecuteNonQuery();
                    }
                    lock (Lock) raise(0x01);
                    Print("logged " + p[1]);
                    break;
                case "card":
                    {
                        // an online access request (0x58): event id, reader, card (8 bytes), facility (4 bytes)
                        ulong card = ulong.Parse(p[2]);
                        uint facility = p.Length > 3 ? uint.Parse(p[3]) : 0;
                        int id = Interlocked.Increment(ref _requestId);
                        var cmd = new List<byte> { 0x58, (byte)(id >> 24), (byte)(id >> 16), (byte)(id >> 8), (byte)id, byte.Parse(p[1]), 0x00 };
                        for (int i = 7; i >= 0; i--) cmd.Add((byte)(card >> (8 * i)));
                        for (int i = 3; i >= 0; i--) cmd.Add((byte)(facility >> (8 * i)));
                        var frame = frameOf(0x01, 0x00, cmd.ToArray());
                        lock (Lock)
                            foreach (var c in Clients) { try { c.GetStream().Write(frame, 0, frame.Length); } catch (Exception) { } }
                        Print("request " + id);
                    }
                    break;
                case "input":
                    lock (Lock) { _inputs = set(_inputs, int.Parse(p[1]), p[2] == "1"); raise(0x04); }
                    break;
                case "output":
                    lock (Lock) { _outputs = set(_outputs, int.Parse(p[1]), p[2] == "1"); raise(0x08); }
                    break;
                case "fw":
                    lock (Lock) Firmware[int.Parse(p[1])] = p[2];
                    break;
                case "io16":
                    lock (Lock) { if (p[2] == "1") Io16.Add(int.Parse(p[1])); else Io16.Remove(int.Parse(p[1])); }
                    break;
                case "voltage":
                    _voltage = p[1];
                    break;
                case "sleep":
                    Thread.Sleep(int.Parse(p[1]));
                    break;
                case "drop":
                    lock (Lock) { foreach (var c in Clients) c.Close(); Clients.Clear(); }
                    Print("dropped");
                    break;
                case "dump":
                    lock (Lock)
                        Print(string.Format("state status={0:X2} inputs={1:X6} outputs={2:X4} dec={3} voltage={4} fw={5}",
                            _status, _inputs, _outputs, _dec ? 1 : 0, _voltage, string.Join(",", Firmware.Select(f => f.Key + ":" + f.Value))));
                    break;
                default:
                    Print("unknown " + p[0]);
                    break;
            }
        }

        /// <summary>Sets status bits; each change gets a new sequence number.</summary>
        static void raise(byte bits)
        {
            _status |= bits;
            _statusSeq = (_statusSeq + 1) & 0xFFFF;
        }

        static int set(int mask, int number, bool on) { return on ? mask | (1 << (number - 1)) : mask & ~(1 << (number - 1)); }

        static void accept(TcpListener listener)
        {
            while (true)
            {
                var client = listener.AcceptTcpClient();
                lock (Lock) Clients.Add(client);
                Print("connected");
                new Thread(() => serve(client)) { IsBackground = true }.Start();
            }
        }

        static void serve(TcpClient client)
        {
            try
            {
                var stream = client.GetStream();
                var frame = new List<byte>();
                int b;
                while ((b = stream.ReadByte()) >= 0)
                {
                    if (b == 0xE1) frame.Clear();
                    frame.Add((byte)b);
                    if (b != 0xE2 || frame[0] != 0xE1) continue;
                    var bytes = unescape(frame);
                    frame.Clear();
                    if (bytes.Count < 6) continue;
                    ushort crc = Crc(bytes, 1, bytes.Count - 4);
                    if (bytes[bytes.Count - 3] != hi(crc) || bytes[bytes.Count - 2] != lo(crc)) { Print("bad crc"); continue; }
                    byte address = bytes[1], seq = bytes[2];
                    var cmd = bytes.Skip(3).Take(bytes.Count - 6).ToArray();
                    if (cmd[0] != 0x24) // the status poll comes every few ms: not printed
                        Print("< " + BitConverter.ToString(cmd).Replace("-", " "));
                    byte[] answer = handle(cmd);
                    if (answer == null) continue;
                    var reply = frameOf(address, seq, answer);
                    stream.Write(reply, 0, reply.Length);
                    if (cmd[0] == 0x31) break;
                }
            }
            catch (Exception) { }
            finally
            {
                lock (Lock) Clients.Remove(client);
                client.Close();
                Print("disconnected");
            }
        }

        /// <summary>The controller's answer to one command.</summary>
        static byte[] handle(byte[] cmd)
        {
            lock (Lock)
            {
                switch (cmd[0])
                {
                    case 0x11: // firmware version: 24 ASCII bytes with "RCnn"
                        return ascii(string.Format("KDAPP 4.{0}.0 RC{0}", _version), 24);
                    case 0x20:
                        if (cmd.Length > 1 && cmd[1] == 0x03) return new byte[] { 0x00, 0x00, 0x12, 0x34, 0x56, 0x78, 0x9A, 0xBC }; // serial number
                        if (cmd.Length > 1 && cmd[1] == 0x02) return ascii("PIC 2.0.1", 10);
                        // peripheral firmware: "ADDRESS:VERSION;..."
                        return Encoding.ASCII.GetBytes(string.Join(";", Firmware.Select(f => f.Key + ":" + f.Value)));
                    case 0x24: // status byte and the sequence of its last change
                        return new byte[] { _status, (byte)(_statusSeq >> 8), (byte)_statusSeq };
                    case 0x25: // clear status byte: only the state that was read (a change since keeps its bits)
                        if (cmd.Length >= 3 && ((cmd[1] << 8) | cmd[2]) == _statusSeq) _status = 0;
                        return new byte[] { 0x00 };
                    case 0x1B: // set time (BCD)
                        Print(string.Format("time set 20{0:X2}-{1:X2}-{2:X2} {3:X2}:{4:X2}:{5:X2}", cmd[1], cmd[2], cmd[3], cmd[4], cmd[5], cmd[6]));
                        return new byte[] { 0x00 };
                    case 0x1C: // inputs: 24 bits, bit set = input idle
                        int idle = ~_inputs & 0xFFFFFF;
                        return new byte[] { (byte)(idle >> 16), (byte)(idle >> 8), (byte)idle };
                    case 0x1D: // DEC on/off/impulse
                        if (cmd[1] == 0x00) _dec = true; else if (cmd[1] == 0x01) _dec = false;
                        Print(cmd[1] == 0x00 ? "dec on" : cmd[1] == 0x01 ? "dec off" : string.Format("dec impulse {0} x{1}", cmd[2], cmd[3]));
                        return new byte[] { 0x00 };
                    case 0x1E: // reader states: two bytes a reader; byte 35+N is 0x80 while IO16 module N is linked
                        var states = new byte[_readers * 2];
                        foreach (var n in Io16) if (35 + n < states.Length) states[35 + n] = 0x80;
                        return states;
                    case 0x21: // restart kdApp (1) / full (2): echoes the type
                        Print(cmd[1] == 0x01 ? "restart kdapp" : "restart full");
                        return new byte[] { cmd[1] };
                    case 0x23:
                        if (cmd[1] == 0xFF) return new byte[] { 0x00, (byte)(_outputs >> 8), (byte)_outputs, (byte)(_dec ? 1 : 0) };
                        if (cmd[1] == 0x01)
                        {
                            int time = (cmd[3] << 8) | cmd[4];
                            _outputs = set(_outputs, cmd[2], time != 0);
                            Print(string.Format("output {0} {1} time {2} count {3}", cmd[2], time != 0 ? "on" : "off", time, cmd[5]));
                        }
                        else if (cmd[1] == 0x02)
                        {
                            _outputs ^= 1 << (cmd[2] - 1);
                            Print(string.Format("output {0} inverse", cmd[2]));
                        }
                        return new byte[] { cmd[2] }; // echoes the output number
                    case 0x27: // PC info (1), time (2), up time (3)
                        if (cmd.Length > 1 && cmd[1] == 0x02) return Encoding.ASCII.GetBytes(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\n");
                        if (cmd.Length > 1 && cmd[1] == 0x03) return Encoding.ASCII.GetBytes("up 1 day\n");
                        return Encoding.ASCII.GetBytes("stand-in controller\n");
                    case 0x28: return Encoding.ASCII.GetBytes(_voltage);             // environment: voltage
                    case 0x29: return new byte[] { cmd[0], cmd.Length > 1 ? cmd[1] : (byte)0, 0x00 }; // IAS: no zones
                    case 0x2B: return new byte[] { 0x00 };                          // no KONE controllers
                    case 0x2F: Print("scripts reloaded"); return new byte[] { 0x01 };
                    case 0x1F: // online mode: the answers to access requests
                        if ((cmd[1] == 0x02 || cmd[1] == 0x07) && cmd.Length > 14)
                        {
                            int id = (cmd[2] << 24) | (cmd[3] << 16) | (cmd[4] << 8) | cmd[5];
                            // a granted access enables the output (byte 14 is 1), a refusal does not
                            Print(string.Format("request {0} {1} at reader {2}", id, cmd[14] == 1 ? "granted" : "denied", cmd[8]));
                        }
                        else if (cmd[1] == 0x03) Print("pin asked at reader " + cmd[7]);
                        else if (cmd[1] == 0x05) Print("request delayed");
                        return new byte[] { 0x00 };
                    case 0x30:
                        if (cmd.Length >= 7 && cmd[1] == 0x01) return startPeripheralUpdate(cmd);
                        if (cmd.Length >= 2 && cmd[1] == 0x02) // update progress: the next step at each poll, the last one kept
                        {
                            if (Progress.Count > 0)
                            {
                                _progress = Progress.Dequeue();
                                Print(string.Format("update progress {0} {1} {2}", _progress[0], _progress[1], _progress[2]));
                            }
                            return _progress;
                        }
                        return new byte[] { 0x00 };
                    case 0x31: Print("closing connection"); return new byte[] { 0x01 }; // close connection: acknowledged (1), then closed
                    default:
                        return new byte[] { 0x00 };
                }
            }
        }

        /// <summary>
        /// Starts the update of the reader or IO16 module at cmd[2] (0x30 0x01 ADDRESS BAUD TABLE BANK
        /// FRAME) with the hex file named in devInfoConfig's pathToReaderUpdateHexFile, which the
        /// driver uploaded to the FTP folder: the progress polls then go through initialisation, reset,
        /// bootloader, cleaning and writing (50 %, 100 %) to "update succeeded" (0 6); a missing file
        /// ends in "missing hex file" (0 253), an address without a peripheral is refused (226).
        /// </summary>
        static byte[] startPeripheralUpdate(byte[] cmd)
        {
            if (!Firmware.ContainsKey(cmd[2])) { Print("update refused: no peripheral " + cmd[2]); return new byte[] { 226 }; }
            string path = null;
            try
            {
                using (var c = open())
                using (var q = new MySqlCommand("SELECT paramValue FROM devInfoConfig WHERE paramName = 'pathToReaderUpdateHexFile'", c))
                    path = q.ExecuteScalar() as string;
            }
            catch (Exception e) { Print("db: " + e.Message); }
            var file = _ftpDir == null || string.IsNullOrEmpty(path) ? null : Path.Combine(_ftpDir, "files", Path.GetFileName(path));
            Print(string.Format("update peripheral {0} baud {1} frame {2} file {3}", cmd[2], cmd[3], cmd[6], path));
            Progress.Clear();
            Progress.Enqueue(new byte[] { 1, 1, 0 });
            if (file == null || !File.Exists(file))
                Progress.Enqueue(new byte[] { 0, 253, 0 });
            else
            {
                foreach (var step in new[] { 2, 3, 4, 5 }) Progress.Enqueue(new byte[] { 2, (byte)step, 0 });
                Progress.Enqueue(new byte[] { 2, 10, 50 });
                Progress.Enqueue(new byte[] { 2, 10, 100 });
                Progress.Enqueue(new byte[] { 0, 6, 0 });
                Print(string.Format("peripheral {0} written from {1} {2} bytes", cmd[2], Path.GetFileName(file), new FileInfo(file).Length));
            }
            return new byte[] { 0x00 };
        }

        static byte[] ascii(string text, int length)
        {
            var result = new byte[length];
            var bytes = Encoding.ASCII.GetBytes(text);
            Array.Copy(bytes, result, Math.Min(bytes.Length, length));
            return result;
        }

        static MySqlConnection open()
        {
            var c = new MySqlConnection(_db);
            c.Open();
            return c;
        }

        /// <summary>The controller's side of kdUpdateConf: applies what the driver asked for.</summary>
        static void dbLoop()
        {
            while (true)
            {
                Thread.Sleep(200);
                try
                {
                    using (var c = open())
                    {
                        int extOpt = 0, readers = 0;
                        using (var cmd = c.CreateCommand())
                        {
                            cmd.CommandText = "SELECT extOpt, kdReaders FROM kdUpdateConf LIMIT 1";
                            using (var r = cmd.ExecuteReader())
                                if (r.Read()) { extOpt = Convert.ToInt32(r[0]); readers = Convert.ToInt32(r[1]); }
                        }
                        if ((extOpt == 1 || extOpt == 5) && _ftpDir != null)
                        {
                            // the firmware the driver uploaded over FTP: installed and removed
                            var name = extOpt == 1 ? "kdApp" : "PICfw.hex";
                            var file = Path.Combine(_ftpDir, "files", name);
                            bool there = File.Exists(file);
                            exec(c, "UPDATE kdUpdateConf SET extOpt=" + (there ? extOpt + 200 : 0));
                            Print(there ? string.Format("installed {0} {1} bytes", name, new FileInfo(file).Length) : "missing " + name);
                            if (there) File.Delete(file);
                        }
                        else if (extOpt == 2000 || extOpt == 2001 || (extOpt > 0 && extOpt != 201 && extOpt != 202 && extOpt != 203 && extOpt != 205))
                        {
                            int done = extOpt == 2000 ? 202 : extOpt == 2001 ? 203 : 0;
                            exec(c, "UPDATE kdUpdateConf SET extOpt=" + done);
                            Print("applied " + extOpt);
                        }
                        if (readers == 2)
                        {
                            using (var cmd = c.CreateCommand())
                            {
                                cmd.CommandText = "SELECT numRdr, rozkaz, rozkaz_id FROM kdReaders WHERE rozkaz<>0";
                                using (var r = cmd.ExecuteReader())
                                    while (r.Read()) Print(string.Format("reader {0} command {1:X2} by {2}", r[0], Convert.ToInt32(r[1]), r[2]));
                            }
                            exec(c, "UPDATE kdReaders SET rozkaz=0");
                        }
                        if (readers == 3)
                        {
                            using (var cmd = c.CreateCommand())
                            {
                                cmd.CommandText = "SELECT numVirtualRdr, commandRdr, commandRdrId FROM kdVirtualReaders WHERE commandRdr<>0";
                                using (var r = cmd.ExecuteReader())
                                    while (r.Read()) Print(string.Format("virtual reader {0} command {1:X2} by {2}", r[0], Convert.ToInt32(r[1]), r[2]));
                            }
                            exec(c, "UPDATE kdVirtualReaders SET commandRdr=0");
                        }
                        var queue = new List<string>();
                        using (var cmd = c.CreateCommand())
                        {
                            cmd.CommandText = "SELECT id, rozkaz, dane1, dane2, pochodzenie FROM kolejka ORDER BY id";
                            using (var r = cmd.ExecuteReader())
                                while (r.Read())
                                {
                                    int order = Convert.ToInt32(r[1]);
                                    queue.Add(r[0].ToString());
                                    if (order == 5003 || order == 5004)
                                        Print(string.Format("zone {0} input {1} {2} by {3}", r[2], r[3], order == 5003 ? "blocked" : "unblocked", r[4]));
                                    else
                                        Print(string.Format("zone {0} {1} by {2}", r[2], order == 5000 ? "arm" : order == 5001 ? "disarm" : order == 5002 ? "clear alarms" : "command " + order, r[3]));
                                }
                        }
                        if (queue.Count > 0) exec(c, "DELETE FROM kolejka WHERE id IN (" + string.Join(",", queue) + ")");
                        string mode = null;
                        using (var cmd = c.CreateCommand())
                        {
                            cmd.CommandText = "SELECT paramValue3 FROM gc_scripts WHERE paramValue1='nas_mode'";
                            var v = cmd.ExecuteScalar();
                            if (v != null && v != DBNull.Value) mode = v.ToString();
                        }
                        if (!string.IsNullOrEmpty(mode) && mode != "0")
                        {
                            // SSH keys: the installed public keys are answered with "OK <id>"
                            if (mode == "107")
                                exec(c, "UPDATE gc_scripts SET paramValue4='OK 1', paramValue5='OK 2' WHERE paramValue1='ssh_cmd'");
                            if (mode == "100A")
                                exec(c, "UPDATE gc_scripts SET paramValue5='OK 3' WHERE paramValue1='nas_mode'");
                            exec(c, "UPDATE gc_scripts SET paramValue3='0' WHERE paramValue1='nas_mode'");
                            Print("service settings applied " + mode);
                        }
                        if (readers != 0)
                        {
                            exec(c, "UPDATE kdUpdateConf SET kdReaders=0");
                            if (readers == 1) Print("reader settings applied");
                        }
                    }
                }
                catch (Exception ex) { Print("db " + ex.Message); Thread.Sleep(2000); }
            }
        }

        static void exec(MySqlConnection c, string sql)
        {
            using (var cmd = c.CreateCommand()) { cmd.CommandText = sql; cmd.ExecuteNonQuery(); }
        }

        static List<byte> unescape(List<byte> frame)
        {
            var res = new List<byte>();
            for (int i = 0; i < frame.Count; i++)
            {
                if (frame[i] == 0xE3 && i + 1 < frame.Count) { res.Add((byte)~frame[i + 1]); i++; }
                else res.Add(frame[i]);
            }
            return res;
        }

        static byte[] frameOf(byte address, byte seq, byte[] command)
        {
            var plain = new List<byte> { 0xE1, address, seq };
            plain.AddRange(command);
            ushort crc = Crc(plain, 1, plain.Count - 1);
            var res = new List<byte> { 0xE1, address, seq };
            foreach (var b in command.Concat(new[] { hi(crc), lo(crc) }))
            {
                if (b >= 0xE1 && b <= 0xE4) { res.Add(0xE3); res.Add((byte)~b); }
                else res.Add(b);
            }
            res.Add(0xE2);
            return res.ToArray();
        }

        // The protocol's CRC: a table-driven CRC16 from 0xFFFF whose two bytes are then folded
        // into the frame's check bytes.
        static readonly ushort[] Table =
        {
            0x0000, 0xC1C0, 0x81C1, 0x4001, 0x01C3, 0xC003, 0x8002, 0x41C2, 0x01C6, 0xC006, 0x8007, 0x41C7, 0x0005, 0xC1C5, 0x81C4, 0x4004,
            0x01CC, 0xC00C, 0x800D, 0x41CD, 0x000F, 0xC1CF, 0x81CE, 0x400E, 0x000A, 0xC1CA, 0x81CB, 0x400B, 0x01C9, 0xC009, 0x8008, 0x41C8,
            0x01D8, 0xC018, 0x8019, 0x41D9, 0x001B, 0xC1DB, 0x81DA, 0x401A, 0x001E, 0xC1DE, 0x81DF, 0x401F, 0x01DD, 0xC01D, 0x801C, 0x41DC,
            0x0014, 0xC1D4, 0x81D5, 0x4015, 0x01D7, 0xC017, 0x8016, 0x41D6, 0x01D2, 0xC012, 0x8013, 0x41D3, 0x0011, 0xC1D1, 0x81D0, 0x4010,
            0x01F0, 0xC030, 0x8031, 0x41F1, 0x0033, 0xC1F3, 0x81F2, 0x4032, 0x0036, 0xC1F6, 0x81F7, 0x4037, 0x01F5, 0xC035, 0x8034, 0x41F4,
            0x003C, 0xC1FC, 0x81FD, 0x403D, 0x01FF, 0xC03F, 0x803E, 0x41FE, 0x01FA, 0xC03A, 0x803B, 0x41FB, 0x0039, 0xC1F9, 0x81F8, 0x4038,
            0x0028, 0xC1E8, 0x81E9, 0x4029, 0x01EB, 0xC02B, 0x802A, 0x41EA, 0x01EE, 0xC02E, 0x802F, 0x41EF, 0x002D, 0xC1ED, 0x81EC, 0x402C,
            0x01E4, 0xC024, 0x8025, 0x41E5, 0x0027, 0xC1E7, 0x81E6, 0x4026, 0x0022, 0xC1E2, 0x81E3, 0x4023, 0x01E1, 0xC021, 0x8020, 0x41E0,
            0x01A0, 0xC060, 0x8061, 0x41A1, 0x0063, 0xC1A3, 0x81A2, 0x4062, 0x0066, 0xC1A6, 0x81A7, 0x4067, 0x01A5, 0xC065, 0x8064, 0x41A4,
            0x006C, 0xC1AC, 0x81AD, 0x406D, 0x01AF, 0xC06F, 0x806E, 0x41AE, 0x01AA, 0xC06A, 0x806B, 0x41AB, 0x0069, 0xC1A9, 0x81A8, 0x4068,
            0x0078, 0xC1B8, 0x81B9, 0x4079, 0x01BB, 0xC07B, 0x807A, 0x41BA, 0x01BE, 0xC07E, 0x807F, 0x41BF, 0x007D, 0xC1BD, 0x81BC, 0x407C,
            0x01B4, 0xC074, 0x8075, 0x41B5, 0x0077, 0xC1B7, 0x81B6, 0x4076, 0x0072, 0xC1B2, 0x81B3, 0x4073, 0x01B1, 0xC071, 0x8070, 0x41B0,
            0x0050, 0xC190, 0x8191, 0x4051, 0x0193, 0xC053, 0x8052, 0x4192, 0x0196, 0xC056, 0x8057, 0x4197, 0x0055, 0xC195, 0x8194, 0x4054,
            0x019C, 0xC05C, 0x805D, 0x419D, 0x005F, 0xC19F, 0x819E, 0x405E, 0x005A, 0xC19A, 0x819B, 0x405B, 0x0199, 0xC059, 0x8058, 0x4198,
            0x0188, 0xC048, 0x8049, 0x4189, 0x004B, 0xC18B, 0x818A, 0x404A, 0x004E, 0xC18E, 0x818F, 0x404F, 0x018D, 0xC04D, 0x804C, 0x418C,
            0x0044, 0xC184, 0x8185, 0x4045, 0x0187, 0xC047, 0x8046, 0x4186, 0x0182, 0xC042, 0x8043, 0x4183, 0x0041, 0xC181, 0x8180, 0x4040
        };

        static ushort Crc(IList<byte> bytes, int start, int end)
        {
            ushort crc = 0xFFFF;
            for (int i = start; i <= end; i++)
                crc = (ushort)((ushort)(crc << 8) ^ Table[(ushort)((ushort)(crc >> 8) ^ bytes[i])]);
            return crc;
        }

        static byte hi(ushort crc)
        {
            int v = crc & 0xFF;
            return (byte)(((v >> 4) << 4) + (~v & 0x0F) + 0x28);
        }

        static byte lo(ushort crc)
        {
            int v = (crc >> 8) & 0xFF;
            return (byte)(((~(v >> 4) & 0x0F) << 4) + (v & 0x0F) - 0x94);
        }
    }
}
