// Stand-in for the key-cabinet controller that part 050 (keywatcher_run) drives over a serial line,
// on the device end of a socat pty pair. Frames: header 2 bytes (0xA55A user-logon session, 0x5AA5
// "BD" service session), CRC-16 2 bytes (0x1021, start 0xFFFF) over the bytes from 4 on, data
// length 2, command 2, data; numbers high byte first. The answer's command is the request's + 1
// (0xB4 -> 0x51); a refused frame gets command 0xF0 with two code bytes. Status byte 0 is success;
// a wrong user or PIN gets 0x05, a wrong serial 0x07, a command outside its session 0xF0 03 00.
// It keeps in memory the keys (number, name, in the cabinet or taken by whom), the users (id, PIN),
// the transaction log not yet downloaded (65-byte records: event id, day month year hour minute
// second, key, user), the alarms (18-byte records: id, code, date and time, key) and its clock.
//   0x0001 logon user pin, 0x0003 logoff; 0x1000 / 0x1002 BD logon / logoff
//   0x006A setup, 0x006E clock (d m y h mi, time format, date format), 0x0076 date, 0x0072 time
//   0x0090 + 0x0092 release keys (the session's user takes each listed key that is in: event 18)
//   0x00A0 + 0x00A2 return count keys (the first count keys out come back: event 17)
//   0x00F1 state machine status ('T': the operation has ended)
//   0x00C0 + 0x00C2 alarm records ('E' at the end), 0x00C4 acknowledge alarm ids (100 slots)
//   0x1006 serial, 0x1008 next transaction (0x44 at the end), 0x100B serial: the sent ones are confirmed
//   0x100F identify: serial (10 ASCII), revision major, minor
//   0x11E0 + 0x11E2 keys in the cabinet (0x2E when none; else count, then key number + 2 bytes each)
//   0x00B0 serial, 0x00B2 file, 0x00B4 next key record of the backup database (0x2E at the end)
// Start: KeyCabinetLine.exe <device end of the pty> [--serial 12345] [--user ID:PIN]... [--keys 1,2,3]
// Input lines: "take KEY [USER]" / "return KEY" (by hand at the cabinet: events 18 / 17), "add KEY
// [NAME]" (16), "delete KEY" (25), "event ID" (any other transaction; 97 also empties the key
// database), "alarm CODE [KEY]", "user ID PIN", "dump", "sleep MS".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace KeyCabinetLine
{
    public class Key
    {
        public string Name;
        public bool In = true;
        public ushort User;
    }

    public class Alarm
    {
        public ushort Id, Code, Key;
        public DateTime Time;
    }

    public class Cabinet
    {
        public string Serial = "12345";
        public readonly Dictionary<ushort, ushort> Users = new Dictionary<ushort, ushort>();
        public readonly SortedDictionary<ushort, Key> Keys = new SortedDictionary<ushort, Key>();
        public readonly List<byte[]> Transactions = new List<byte[]>();
        public readonly List<Alarm> Alarms = new List<Alarm>();
        public TimeSpan ClockOffset = TimeSpan.Zero;
        public Action<string> Log = Console.WriteLine;

        ushort _session;        // 0 none, 0xA55A user logon, 0x5AA5 BD
        ushort _user;
        int _sent, _alarmCursor, _dbCursor;
        ushort _nextAlarm = 1;

        public DateTime Now { get { return DateTime.Now + ClockOffset; } }

        /// <summary>Applies one input line (see the top comment).</summary>
        public void Operate(string line)
        {
            var w = line.Split(' ');
            lock (this)
            {
                ushort key = w.Length > 1 ? ushort.Parse(w[1]) : (ushort)0;
                switch (w[0])
                {
                    case "take":
                        Keys[key].In = false;
                        Keys[key].User = w.Length > 2 ? ushort.Parse(w[2]) : (ushort)0;
                        log(18, key, Keys[key].User);
                        break;
                    case "return":
                        Keys[key].In = true;
                        log(17, key, 0);
                        break;
                    case "add":
                        Keys[key] = new Key { Name = w.Length > 2 ? w[2] : "Key " + key };
                        log(16, key, 0);
                        break;
                    case "delete":
                        Keys.Remove(key);
                        log(25, key, 0);
                        break;
                    case "event":
                        if (key == 97) Keys.Clear();
                        log(key, 0, 0);
                        break;
                    case "alarm":
                        Alarms.Add(new Alarm { Id = _nextAlarm++, Code = key, Key = w.Length > 2 ? ushort.Parse(w[2]) : (ushort)0, Time = Now });
                        break;
                    case "user":
                        Users[key] = ushort.Parse(w[2]);
                        break;
                    case "dump":
                        Log("keys: " + string.Join(", ", Keys.Select(k => k.Key + (k.Value.In ? " in" : " out (" + k.Value.User + ")"))));
                        Log("alarms: " + string.Join(", ", Alarms.Select(a => a.Id + ":" + a.Code)));
                        Log("transactions to send: " + Transactions.Count + ", clock " + Now.ToString("dd-MM-yy HH:mm:ss"));
                        break;
                    case "sleep":
                        Thread.Sleep(key);
                        break;
                    default:
                        throw new ArgumentException(w[0]);
                }
            }
        }

        void log(ushort eventId, ushort key, ushort user)
        {
            var record = new byte[65];
            be(record, 0, eventId);
            time(record, 2, Now);
            be(record, 8, key);
            be(record, 10, user);
            Transactions.Add(record);
        }

        static void be(byte[] buffer, int offset, ushort value)
        {
            buffer[offset] = (byte)(value >> 8);
            buffer[offset + 1] = (byte)value;
        }

        static void time(byte[] buffer, int offset, DateTime t)
        {
            buffer[offset] = (byte)t.Day;
            buffer[offset + 1] = (byte)t.Month;
            buffer[offset + 2] = (byte)(t.Year % 100);
            buffer[offset + 3] = (byte)t.Hour;
            buffer[offset + 4] = (byte)t.Minute;
            buffer[offset + 5] = (byte)t.Second;
        }

        static ushort word(byte[] d, int offset) { return (ushort)(d[offset] << 8 | d[offset + 1]); }

        static byte[] ok(int size) { return new byte[size]; }

        /// <summary>The answer's command and data to one request, or command 0xF0 with two codes.</summary>
        public KeyValuePair<ushort, byte[]> Answer(ushort header, ushort command, byte[] d)
        {
            lock (this)
            {
                ushort answer = (ushort)(command == 0xB4 ? 0x51 : command + 1);
                if (command == 0x0001 || command == 0x1000)
                {
                    if (header != (command == 1 ? 0xA55A : 0x5AA5))
                        return new KeyValuePair<ushort, byte[]>(0xF0, new byte[] { 3, 0 });
                    if (command == 0x0001)
                    {
                        ushort pin;
                        if (!Users.TryGetValue(word(d, 0), out pin) || pin != word(d, 2))
                        {
                            Log("logon refused: user " + word(d, 0));
                            return new KeyValuePair<ushort, byte[]>(answer, new byte[] { 5, 0 });
                        }
                        _user = word(d, 0);
                    }
                    _session = header;
                    return new KeyValuePair<ushort, byte[]>(answer, ok(2));
                }
                if (_session == 0 || header != _session)
                    return new KeyValuePair<ushort, byte[]>(0xF0, new byte[] { 3, 0 });
                return new KeyValuePair<ushort, byte[]>(answer, answerInSession(command, d));
            }
        }

        byte[] answerInSession(ushort command, byte[] d)
        {
            switch (command)
            {
                case 0x0003:
                case 0x1002:
                    _session = 0;
                    return ok(2);
                case 0x006A:
                    return ok(9);
                case 0x006E:
                {
                    var t = Now;
                    return new byte[] { (byte)t.Day, (byte)t.Month, (byte)(t.Year % 100), (byte)t.Hour, (byte)t.Minute, 1, 0 };
                }
                case 0x0076:
                    ClockOffset = new DateTime(2000 + d[2] % 100, d[1], d[0]) + Now.TimeOfDay - DateTime.Now;
                    return ok(2);
                case 0x0072:
                    ClockOffset = Now.Date + new TimeSpan(d[0], d[1], d[2]) - DateTime.Now;
                    Log("clock set to " + Now.ToString("dd-MM-yy HH:mm:ss"));
                    return ok(2);
                case 0x0090:
                case 0x00A0:
                case 0x00C0:
                    _alarmCursor = 0;
                    return ok(8);
                case 0x0092:
                {
                    var taken = new List<ushort>();
                    for (int i = 0; i < d[8]; i++)
                    {
                        ushort number = word(d, 9 + i * 4);
                        Key key;
                        if (Keys.TryGetValue(number, out key) && key.In)
                        {
                            key.In = false;
                            key.User = _user;
                            log(18, number, _user);
                            taken.Add(number);
                        }
                    }
                    Log("user " + _user + " took keys " + string.Join(",", taken));
                    return ok(3);
                }
                case 0x00A2:
                {
                    var back = Keys.Where(k => !k.Value.In).Take(d[0]).Select(k => k.Key).ToList();
                    foreach (var number in back)
                    {
                        Keys[number].In = true;
                        log(17, number, _user);
                    }
                    Log("user " + _user + " returned keys " + string.Join(",", back));
                    return ok(2);
                }
                case 0x00F1:
                    return new byte[] { (byte)'T', 0, 0, 0, 0, 0 };
                case 0x00C2:
                {
                    if (d[0] == 1) _alarmCursor = 0;
                    if (_alarmCursor >= Alarms.Count)
                        return new byte[] { (byte)'E', 0 };
                    var alarm = Alarms[_alarmCursor++];
                    var record = new byte[19];
                    be(record, 1, alarm.Id);
                    be(record, 3, alarm.Code);
                    time(record, 5, alarm.Time);
                    be(record, 11, alarm.Key);
                    return record;
                }
                case 0x00C4:
                {
                    var ids = Enumerable.Range(0, 100).Select(i => word(d, i * 2)).Where(id => id != 0).ToList();
                    int removed = Alarms.RemoveAll(a => ids.Contains(a.Id));
                    Log("alarms acknowledged: " + removed);
                    return ok(200);
                }
                case 0x1006:
                case 0x00B0:
                    if ((uint)(word(d, 0) << 16 | word(d, 2)) != uint.Parse(Serial))
                        return new byte[] { 7, 0 };
                    _sent = 0;
                    _dbCursor = 0;
                    return ok(command == 0x1006 ? 2 : 18);
                case 0x1008:
                {
                    if (_sent >= Transactions.Count)
                        return new byte[] { 0x44, 0 };
                    return new byte[] { 0 }.Concat(Transactions[_sent++]).ToArray();
                }
                case 0x100B:
                    Transactions.RemoveRange(0, _sent);
                    _sent = 0;
                    return ok(2);
                case 0x100F:
                {
                    var record = new byte[31];
                    Encoding.ASCII.GetBytes(Serial.PadRight(10, '\0')).CopyTo(record, 2);
                    record[12] = 2;
                    record[13] = 15;
                    return record;
                }
                case 0x11E0:
                    return ok(2);
                case 0x11E2:
                {
                    var present = Keys.Where(k => k.Value.In).Select(k => k.Key).ToList();
                    if (present.Count == 0)
                        return new byte[] { 0x2E, 0 };
                    var list = new List<byte> { 0, (byte)present.Count };
                    foreach (var number in present)
                        list.AddRange(new byte[] { (byte)(number >> 8), (byte)number, 0, 0 });
                    return list.ToArray();
                }
                case 0x00B2:
                    _dbCursor = 0;
                    return ok(2);
                case 0x00B4:
                {
                    if (_dbCursor >= Keys.Count)
                        return new byte[] { 0x2E, 0 };
                    var key = Keys.ElementAt(_dbCursor++);
                    var record = new byte[49];
                    be(record, 1, key.Key);
                    Encoding.ASCII.GetBytes(key.Value.Name ?? "").Take(46).ToArray().CopyTo(record, 3);
                    return record;
                }
                default:
                    return null;
            }
        }

        public static ushort Crc(IList<byte> data, int start)
        {
            ushort crc = 0xFFFF;
            for (int i = start; i < data.Count; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (int b = 0; b < 8; b++)
                    crc = (crc & 0x8000) != 0 ? (ushort)(crc << 1 ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }

        /// <summary>Reads requests from the line and answers them until the stream ends.</summary>
        public void Serve(Stream line)
        {
            var buffer = new List<byte>();
            var chunk = new byte[512];
            int n;
            while ((n = line.Read(chunk, 0, chunk.Length)) > 0)
            {
                buffer.AddRange(chunk.Take(n));
                while (buffer.Count >= 8)
                {
                    ushort header = (ushort)(buffer[0] << 8 | buffer[1]);
                    if (header != 0xA55A && header != 0x5AA5)
                    {
                        buffer.RemoveAt(0);
                        continue;
                    }
                    int length = buffer[4] << 8 | buffer[5];
                    if (buffer.Count < 8 + length)
                        break;
                    var frame = buffer.Take(8 + length).ToList();
                    if (Crc(frame, 4) != (frame[2] << 8 | frame[3]))
                    {
                        buffer.RemoveAt(0);
                        continue;
                    }
                    buffer.RemoveRange(0, 8 + length);
                    ushort command = (ushort)(frame[6] << 8 | frame[7]);
                    var answer = Answer(header, command, frame.Skip(8).ToArray());
                    if (answer.Value == null)
                        answer = new KeyValuePair<ushort, byte[]>(0xF0, new byte[] { 1, 0 });
                    var reply = new List<byte> { frame[0], frame[1], 0, 0, (byte)(answer.Value.Length >> 8), (byte)answer.Value.Length,
                        (byte)(answer.Key >> 8), (byte)answer.Key };
                    reply.AddRange(answer.Value);
                    ushort crc = Crc(reply, 4);
                    reply[2] = (byte)(crc >> 8);
                    reply[3] = (byte)crc;
                    line.Write(reply.ToArray(), 0, reply.Count);
                    line.Flush();
                }
            }
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            var cabinet = new Cabinet();
            var keys = "1,2,3";
            for (int i = 1; i + 1 < args.Length; i += 2)
                switch (args[i])
                {
                    case "--serial": cabinet.Serial = args[i + 1]; break;
                    case "--user":
                        var p = args[i + 1].Split(':');
                        cabinet.Users[ushort.Parse(p[0])] = ushort.Parse(p[1]);
                        break;
                    case "--keys": keys = args[i + 1]; break;
                }
            if (cabinet.Users.Count == 0) cabinet.Users[1] = 1234;
            foreach (var k in keys.Split(',').Where(k => k.Length > 0))
                cabinet.Keys[ushort.Parse(k)] = new Key { Name = "Key " + k };
            var line = new FileStream(args[0], FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            new Thread(() =>
            {
                string input;
                while ((input = Console.ReadLine()) != null)
                    if (input.Trim().Length > 0 && !input.StartsWith("#"))
                    {
                        Console.WriteLine("input: " + input);
                        try { cabinet.Operate(input.Trim()); }
                        catch (Exception e) { Console.WriteLine("bad input: " + e.Message); }
                    }
            }) { IsBackground = true }.Start();
            Console.WriteLine("key cabinet stand-in on " + args[0] + ": serial " + cabinet.Serial + ", keys " + keys);
            cabinet.Serve(line);
        }
    }
}
