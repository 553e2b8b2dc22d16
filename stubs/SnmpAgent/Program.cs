// Stand-in for an SNMP-managed network device (the real devices can't be had), for the SNMP
// manager driver 068_QuadeDor. An agent on 127.0.0.1 that keeps its OID values in memory and
// answers GetRequest/SetRequest (v1 and v2c by community; v3 USM with MD5/SHA1 authentication
// and DES/AES privacy, RFC 3414/3826), and sends v1/v2c/v3 traps, with its own BER coder.
// Start: SnmpAgent.exe --port N [--community C] [--user USER ...] [OID=T:VALUE ...] < commands
// Commands (one a line on standard input; "#" starts a comment):
//   trap1 HOST:PORT ENTERPRISE GENERIC SPECIFIC [OID=T:VALUE ...]
//   trap2 HOST:PORT TRAPOID [OID=T:VALUE ...]        (TRAPOID "-": no snmpTrapOID.0 binding)
//   trap3 HOST:PORT USER noauth|auth|priv TRAPOID [OID=T:VALUE ...]
//   set OID=T:VALUE   (the device's own value changes; the next poll reads it)
//   sleep MS
// USER: NAME,ENGINEID,MD5|SHA,AUTHPASS,DES|AES|AES192|AES256,PRIVPASS (engine id as text, one byte a character).
// T: i INTEGER, u Gauge32, c Counter32, t TimeTicks, s OCTET STRING, o OID, a IpAddress, q Opaque (hex).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace SnmpAgent
{
    public static class Ber
    {
        public static List<byte> Tlv(int tag, IEnumerable<byte> content)
        {
            var c = content.ToList();
            var r = new List<byte> { (byte)tag };
            if (c.Count < 128) r.Add((byte)c.Count);
            else
            {
                var len = BitConverter.GetBytes(c.Count).Reverse().SkipWhile(b => b == 0).ToList();
                r.Add((byte)(0x80 | len.Count));
                r.AddRange(len);
            }
            r.AddRange(c);
            return r;
        }

        /// <summary>Minimal two's complement (INTEGER) or unsigned (Counter, Gauge, TimeTicks) content.</summary>
        public static byte[] Int(long v, bool unsigned = false)
        {
            var b = BitConverter.GetBytes(v).Reverse().ToList();
            while (b.Count > 1 && ((b[0] == 0 && (b[1] & 0x80) == 0) || (!unsigned && b[0] == 0xFF && (b[1] & 0x80) != 0)))
                b.RemoveAt(0);
            return b.ToArray();
        }

        public static long ToInt(byte[] b, int s, int l, bool unsigned)
        {
            long v = !unsigned && l > 0 && (b[s] & 0x80) != 0 ? -1 : 0;
            for (int i = 0; i < l; i++) v = (v << 8) | b[s + i];
            return v;
        }

        public static byte[] Oid(string text)
        {
            var a = text.Trim('.').Split('.').Select(uint.Parse).ToList();
            var r = new List<byte> { (byte)(a[0] * 40 + a[1]) };
            foreach (var n in a.Skip(2))
            {
                var g = new List<byte> { (byte)(n & 0x7F) };
                for (var v = n >> 7; v != 0; v >>= 7) g.Insert(0, (byte)(0x80 | (v & 0x7F)));
                r.AddRange(g);
            }
            return r.ToArray();
        }

        public static string OidText(byte[] b, int s, int l)
        {
            if (l == 0) return "";
            var a = new List<uint> { Math.Min(b[s] / 40u, 2u) };
            a.Add(b[s] - a[0] * 40);
            uint v = 0;
            for (int i = s + 1; i < s + l; i++)
            {
                v = (v << 7) | (uint)(b[i] & 0x7F);
                if ((b[i] & 0x80) == 0) { a.Add(v); v = 0; }
            }
            return string.Join(".", a);
        }

        /// <summary>Reads the TLV at pos: its tag, content start and length; pos moves past it.</summary>
        public static bool Read(byte[] b, int end, ref int pos, out int tag, out int start, out int len)
        {
            tag = start = len = 0;
            if (pos + 2 > end) return false;
            tag = b[pos++];
            len = b[pos++];
            if (len > 0x80)
            {
                int n = len & 0x7F;
                len = 0;
                for (int i = 0; i < n && pos < end; i++) len = (len << 8) | b[pos++];
            }
            start = pos;
            pos += len;
            return pos <= end;
        }

        public static byte[] Sub(byte[] b, int s, int l) { var r = new byte[l]; Array.Copy(b, s, r, 0, l); return r; }

        /// <summary>"T:VALUE" to a tag and content.</summary>
        public static Tuple<int, byte[]> Value(string tv)
        {
            var v = tv.Substring(2);
            switch (tv[0])
            {
                case 'i': return Tuple.Create(0x02, Int(long.Parse(v)));
                case 'u': return Tuple.Create(0x42, Int(long.Parse(v), true));
                case 'c': return Tuple.Create(0x41, Int(long.Parse(v), true));
                case 't': return Tuple.Create(0x43, Int(long.Parse(v), true));
                case 's': return Tuple.Create(0x04, Encoding.ASCII.GetBytes(v));
                case 'o': return Tuple.Create(0x06, Oid(v));
                case 'a': return Tuple.Create(0x40, IPAddress.Parse(v).GetAddressBytes());
                case 'q': return Tuple.Create(0x44, Enumerable.Range(0, v.Length / 2).Select(i => Convert.ToByte(v.Substring(2 * i, 2), 16)).ToArray());
            }
            throw new FormatException("unknown value type in " + tv);
        }

        public static string Text(int tag, byte[] b, int s, int l)
        {
            switch (tag)
            {
                case 0x02: return "i:" + ToInt(b, s, l, false);
                case 0x41: return "c:" + ToInt(b, s, l, true);
                case 0x42: return "u:" + ToInt(b, s, l, true);
                case 0x43: return "t:" + ToInt(b, s, l, true);
                case 0x04: return "s:" + Encoding.ASCII.GetString(b, s, l);
                case 0x06: return "o:" + OidText(b, s, l);
                case 0x40: return "a:" + new IPAddress(Sub(b, s, l));
                case 0x05: return "null";
            }
            return string.Format("0x{0:X2}:{1}", tag, BitConverter.ToString(b, s, l));
        }
    }

    /// <summary>An SNMPv3 user of the User-based Security Model.</summary>
    public class Usm
    {
        public string Name, Engine, Auth, AuthPass, Priv, PrivPass;

        public Usm(string spec)
        {
            var p = spec.Split(',');
            Name = p[0]; Engine = p[1]; Auth = p[2].ToUpperInvariant(); AuthPass = p[3];
            Priv = p.Length > 4 ? p[4].ToUpperInvariant() : "NONE"; PrivPass = p.Length > 5 ? p[5] : "";
        }

        HashAlgorithm hash() { return Auth == "SHA" ? (HashAlgorithm)SHA1.Create() : MD5.Create(); }

        /// <summary>Password to key (1 MB of the repeated password hashed), localized to the engine id.</summary>
        byte[] localize(byte[] pass)
        {
            var h = hash();
            var buf = new byte[1048576];
            for (int i = 0; i < buf.Length; i++) buf[i] = pass[i % pass.Length];
            var ku = h.ComputeHash(buf);
            return h.ComputeHash(ku.Concat(Encoding.GetEncoding(28591).GetBytes(Engine)).Concat(ku).ToArray());
        }

        public byte[] Mac(byte[] msg)
        {
            var key = localize(Encoding.ASCII.GetBytes(AuthPass));
            HMAC h = Auth == "SHA" ? (HMAC)new HMACSHA1(key) : new HMACMD5(key);
            return h.ComputeHash(msg).Take(12).ToArray();
        }

        /// <summary>Privacy key of n bytes; a short one is extended by localizing the key so far.</summary>
        byte[] privKey(int n)
        {
            var k = localize(Encoding.ASCII.GetBytes(PrivPass));
            while (k.Length < n) k = k.Concat(localize(k)).ToArray();
            return k.Take(n).ToArray();
        }

        int aesBytes { get { return Priv == "AES256" ? 32 : Priv == "AES192" ? 24 : 16; } }

        public byte[] Crypt(bool encrypt, byte[] data, long boots, long time, byte[] salt)
        {
            if (Priv == "DES")
            {
                var k = privKey(16);
                var des = DES.Create();
                des.Mode = CipherMode.CBC;
                des.Padding = encrypt ? PaddingMode.PKCS7 : PaddingMode.None;
                var iv = salt.Select((b, i) => (byte)(b ^ k[8 + i])).ToArray();
                var t = encrypt ? des.CreateEncryptor(k.Take(8).ToArray(), iv) : des.CreateDecryptor(k.Take(8).ToArray(), iv);
                return t.TransformFinalBlock(data, 0, data.Length);
            }
            // AES in CFB-128: the key stream is AES of the IV, then of each cipher block.
            var aes = Aes.Create();
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.None;
            var ecb = aes.CreateEncryptor(privKey(aesBytes), null);
            var fb = BitConverter.GetBytes((uint)boots).Reverse().Concat(BitConverter.GetBytes((uint)time).Reverse()).Concat(salt).ToArray();
            var o = new byte[16];
            var r = new byte[data.Length];
            for (int i = 0; i < data.Length; i += 16)
            {
                ecb.TransformBlock(fb, 0, 16, o, 0);
                int n = Math.Min(16, data.Length - i);
                for (int j = 0; j < n; j++) r[i + j] = (byte)(data[i + j] ^ o[j]);
                Array.Copy(encrypt ? r : data, i, fb, 0, n);
            }
            return r;
        }
    }

    public class Agent : IDisposable
    {
        static readonly DateTime _start = DateTime.Now;
        readonly Socket _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        readonly Dictionary<string, Tuple<int, byte[]>> _values = new Dictionary<string, Tuple<int, byte[]>>();
        readonly string _community;
        readonly List<Usm> _users;
        int _requestId;

        /// <summary>Get and Set requests answered so far.</summary>
        public int Requests { get; private set; }

        public Agent(int port, string community, List<Usm> users)
        {
            _community = community;
            _users = users;
            _socket.Bind(new IPEndPoint(IPAddress.Loopback, port));
            Log("agent listening on 127.0.0.1:" + port);
            new Thread(receive) { IsBackground = true }.Start();
        }

        public static void Log(string line) { Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.f ") + line); }

        static long ticks { get { return (long)(DateTime.Now - _start).TotalMilliseconds / 10; } }

        public void Set(string oid, string tv) { lock (_values) _values[oid.Trim('.')] = Ber.Value(tv); }

        public string Value(string oid)
        {
            Tuple<int, byte[]> v;
            lock (_values) if (!_values.TryGetValue(oid, out v)) return null;
            return Ber.Text(v.Item1, v.Item2, 0, v.Item2.Length);
        }

        void receive()
        {
            var buf = new byte[65536];
            while (true)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int n;
                try { n = _socket.ReceiveFrom(buf, ref from); }
                catch (SocketException) { continue; }
                catch (ObjectDisposedException) { return; }
                try
                {
                    var reply = handle(Ber.Sub(buf, 0, n));
                    if (reply != null) _socket.SendTo(reply.ToArray(), from);
                }
                catch (Exception ex) { Log("bad datagram from " + from + ": " + ex.Message); }
            }
        }

        List<byte> handle(byte[] b)
        {
            int pos = 0, tag, s, l, end = b.Length;
            Ber.Read(b, end, ref pos, out tag, out s, out l);
            pos = s;
            Ber.Read(b, end, ref pos, out tag, out s, out l);
            var version = Ber.ToInt(b, s, l, false);
            if (version == 3) return handleV3(b, pos);
            Ber.Read(b, end, ref pos, out tag, out s, out l);
            var community = Encoding.ASCII.GetString(b, s, l);
            if (community != _community) { Log("v" + (version + 1) + " request with wrong community '" + community + "' ignored"); return null; }
            var pdu = answer(b, ref pos, version);
            return Ber.Tlv(0x30, Ber.Tlv(2, Ber.Int(version)).Concat(Ber.Tlv(4, Encoding.ASCII.GetBytes(community))).Concat(pdu));
        }

        /// <summary>Answers a Get or Set PDU with a Response PDU.</summary>
        List<byte> answer(byte[] b, ref int pos, long version)
        {
            int tag, s, l, pduTag;
            Ber.Read(b, b.Length, ref pos, out pduTag, out s, out l);
            Requests++;
            int p = s, pduEnd = s + l;
            var fields = new List<byte[]>();
            for (int i = 0; i < 3; i++) { Ber.Read(b, pduEnd, ref p, out tag, out s, out l); fields.Add(Ber.Sub(b, s, l)); }
            Ber.Read(b, pduEnd, ref p, out tag, out s, out l);
            int vEnd = s + l, index = 0, error = 0, errorIndex = 0;
            p = s;
            var binds = new List<byte>();
            while (p < vEnd)
            {
                index++;
                Ber.Read(b, vEnd, ref p, out tag, out s, out l);
                int q = s, vt, vs, vl;
                Ber.Read(b, s + l, ref q, out tag, out vs, out vl);
                var oid = Ber.OidText(b, vs, vl);
                Ber.Read(b, s + l, ref q, out vt, out s, out l);
                Tuple<int, byte[]> v;
                lock (_values)
                {
                    if (pduTag == 0xA3) _values[oid] = Tuple.Create(vt, Ber.Sub(b, s, l));
                    _values.TryGetValue(oid, out v);
                }
                if (v == null && version == 0) { error = 2; errorIndex = index; }
                if (v == null) v = Tuple.Create(version == 0 ? 0x05 : 0x80, new byte[0]);
                Log((version == 0 ? "v1 " : version == 1 ? "v2c " : "v3 ") + (pduTag == 0xA3 ? "set " : "get ") + oid + (pduTag == 0xA3 ? " = " : " -> ") + (v.Item1 == 0x80 ? "noSuchObject" : Ber.Text(v.Item1, v.Item2, 0, v.Item2.Length)));
                binds.AddRange(Ber.Tlv(0x30, Ber.Tlv(6, Ber.Oid(oid)).Concat(Ber.Tlv(v.Item1, v.Item2))));
            }
            return Ber.Tlv(0xA2, Ber.Tlv(2, fields[0]).Concat(Ber.Tlv(2, Ber.Int(error))).Concat(Ber.Tlv(2, Ber.Int(errorIndex))).Concat(Ber.Tlv(0x30, binds)));
        }

        class V3Header { public byte[] MsgId; public int Flags, AuthAt, AuthLen, End; public string Engine, User; public long Boots, Time; public byte[] Salt; }

        static V3Header header(byte[] b, int pos)
        {
            int tag, s, l, end = b.Length;
            var h = new V3Header();
            Ber.Read(b, end, ref pos, out tag, out s, out l);
            int p = s;
            Ber.Read(b, end, ref p, out tag, out s, out l); h.MsgId = Ber.Sub(b, s, l);
            Ber.Read(b, end, ref p, out tag, out s, out l);
            Ber.Read(b, end, ref p, out tag, out s, out l); h.Flags = b[s];
            Ber.Read(b, end, ref pos, out tag, out s, out l);
            h.End = pos;
            p = s;
            Ber.Read(b, end, ref p, out tag, out s, out l);
            p = s;
            Ber.Read(b, end, ref p, out tag, out s, out l); h.Engine = Encoding.GetEncoding(28591).GetString(b, s, l);
            Ber.Read(b, end, ref p, out tag, out s, out l); h.Boots = Ber.ToInt(b, s, l, true);
            Ber.Read(b, end, ref p, out tag, out s, out l); h.Time = Ber.ToInt(b, s, l, true);
            Ber.Read(b, end, ref p, out tag, out s, out l); h.User = Encoding.ASCII.GetString(b, s, l);
            Ber.Read(b, end, ref p, out tag, out h.AuthAt, out h.AuthLen);
            Ber.Read(b, end, ref p, out tag, out s, out l); h.Salt = Ber.Sub(b, s, l);
            return h;
        }

        List<byte> handleV3(byte[] b, int pos)
        {
            var h = header(b, pos);
            var user = _users.FirstOrDefault(u => u.Name == h.User && u.Engine == h.Engine);
            if (user == null) { Log("v3 request of unknown user '" + h.User + "'/'" + h.Engine + "' ignored"); return null; }
            if ((h.Flags & 1) != 0)
            {
                var copy = (byte[])b.Clone();
                for (int i = 0; i < h.AuthLen; i++) copy[h.AuthAt + i] = 0;
                bool ok = h.AuthLen == 12 && user.Mac(copy).SequenceEqual(Ber.Sub(b, h.AuthAt, 12));
                Log("v3 request of " + h.User + ": authentication " + (ok ? "ok" : "FAILED"));
                if (!ok) return null;
            }
            int tag, s, l, p = h.End;
            Ber.Read(b, b.Length, ref p, out tag, out s, out l);
            var scoped = Ber.Sub(b, s, l);
            if ((h.Flags & 2) != 0)
            {
                scoped = user.Crypt(false, scoped, h.Boots, h.Time, h.Salt);
                p = 0;
                Ber.Read(scoped, scoped.Length, ref p, out tag, out s, out l);
                Log("v3 request of " + h.User + ": decrypted (" + user.Priv + ")");
            }
            p = s;
            Ber.Read(scoped, scoped.Length, ref p, out tag, out s, out l);
            Ber.Read(scoped, scoped.Length, ref p, out tag, out s, out l);
            var pdu = answer(scoped, ref p, 3);
            return v3(h.MsgId, h.Flags & 3, user, pdu);
        }

        /// <summary>A v3 message of user u (this engine authoritative) carrying pdu.</summary>
        static List<byte> v3(byte[] msgId, int flags, Usm u, List<byte> pdu)
        {
            long boots = 1, time = ticks / 100;
            var scoped = Ber.Tlv(0x30, Ber.Tlv(4, Encoding.GetEncoding(28591).GetBytes(u.Engine)).Concat(Ber.Tlv(4, new byte[0])).Concat(pdu)).ToArray();
            var salt = new byte[0];
            if ((flags & 2) != 0)
            {
                salt = Guid.NewGuid().ToByteArray().Take(8).ToArray();
                scoped = Ber.Tlv(4, u.Crypt(true, scoped, boots, time, salt)).ToArray();
            }
            var sec = Ber.Tlv(0x30, Ber.Tlv(4, Encoding.GetEncoding(28591).GetBytes(u.Engine)).Concat(Ber.Tlv(2, Ber.Int(boots))).Concat(Ber.Tlv(2, Ber.Int(time)))
                .Concat(Ber.Tlv(4, Encoding.ASCII.GetBytes(u.Name))).Concat(Ber.Tlv(4, new byte[(flags & 1) != 0 ? 12 : 0])).Concat(Ber.Tlv(4, salt)));
            var global = Ber.Tlv(0x30, Ber.Tlv(2, msgId).Concat(Ber.Tlv(2, Ber.Int(65507))).Concat(Ber.Tlv(4, new[] { (byte)flags })).Concat(Ber.Tlv(2, Ber.Int(3))));
            var msg = Ber.Tlv(0x30, Ber.Tlv(2, Ber.Int(3)).Concat(global).Concat(Ber.Tlv(4, sec)).Concat(scoped)).ToArray();
            if ((flags & 1) != 0)
            {
                int p = 0, t, s, l;
                Ber.Read(msg, msg.Length, ref p, out t, out s, out l);
                p = s;
                Ber.Read(msg, msg.Length, ref p, out t, out s, out l);
                var h = header(msg, p);
                Array.Copy(u.Mac(msg), 0, msg, h.AuthAt, 12);
            }
            return msg.ToList();
        }

        static List<byte> binds(IEnumerable<string> pairs)
        {
            var r = new List<byte>();
            foreach (var pair in pairs)
            {
                var kv = pair.Split(new[] { '=' }, 2);
                var v = Ber.Value(kv[1]);
                r.AddRange(Ber.Tlv(0x30, Ber.Tlv(6, Ber.Oid(kv[0])).Concat(Ber.Tlv(v.Item1, v.Item2))));
            }
            return r;
        }

        static IPEndPoint endPoint(string hostPort)
        {
            var p = hostPort.Split(':');
            return new IPEndPoint(IPAddress.Parse(p[0]), int.Parse(p[1]));
        }

        public void Trap1(string to, string enterprise, int generic, int specific, IEnumerable<string> vars)
        {
            var pdu = Ber.Tlv(0xA4, Ber.Tlv(6, Ber.Oid(enterprise)).Concat(Ber.Tlv(0x40, new byte[] { 127, 0, 0, 1 }))
                .Concat(Ber.Tlv(2, Ber.Int(generic))).Concat(Ber.Tlv(2, Ber.Int(specific))).Concat(Ber.Tlv(0x43, Ber.Int(ticks, true)))
                .Concat(Ber.Tlv(0x30, binds(vars))));
            send(to, Ber.Tlv(0x30, Ber.Tlv(2, Ber.Int(0)).Concat(Ber.Tlv(4, Encoding.ASCII.GetBytes(_community))).Concat(pdu)), "trap1");
        }

        List<byte> trapPdu(string trapOid, IEnumerable<string> vars)
        {
            var head = new List<string> { "1.3.6.1.2.1.1.3.0=t:" + ticks };
            if (trapOid != "-") head.Add("1.3.6.1.6.3.1.1.4.1.0=o:" + trapOid);
            return Ber.Tlv(0xA7, Ber.Tlv(2, Ber.Int(++_requestId)).Concat(Ber.Tlv(2, Ber.Int(0))).Concat(Ber.Tlv(2, Ber.Int(0)))
                .Concat(Ber.Tlv(0x30, binds(head.Concat(vars)))));
        }

        public void Trap2(string to, string trapOid, IEnumerable<string> vars)
        {
            send(to, Ber.Tlv(0x30, Ber.Tlv(2, Ber.Int(1)).Concat(Ber.Tlv(4, Encoding.ASCII.GetBytes(_community))).Concat(trapPdu(trapOid, vars))), "trap2");
        }

        public void Trap3(string to, Usm user, string level, string trapOid, IEnumerable<string> vars)
        {
            int flags = level == "priv" ? 3 : level == "auth" ? 1 : 0;
            send(to, v3(Ber.Int(++_requestId), flags, user, trapPdu(trapOid, vars)), "trap3 " + level);
        }

        void send(string to, List<byte> datagram, string what)
        {
            _socket.SendTo(datagram.ToArray(), endPoint(to));
            Log(what + " sent to " + to + " (" + datagram.Count + " bytes)");
        }

        public void Dispose() { _socket.Close(); }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            int port = 0;
            string community = "public";
            var users = new List<Usm>();
            var values = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i]);
                else if (args[i] == "--community") community = args[++i];
                else if (args[i] == "--user") users.Add(new Usm(args[++i]));
                else values.Add(args[i]);
            }
            if (port == 0)
            {
                Console.Error.WriteLine("usage: SnmpAgent.exe --port N [--community C] [--user USER ...] [OID=T:VALUE ...] < commands");
                return 2;
            }
            var agent = new Agent(port, community, users);
            foreach (var v in values) { var kv = v.Split(new[] { '=' }, 2); agent.Set(kv[0], kv[1]); }
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                var w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0 || w[0].StartsWith("#")) continue;
                try
                {
                    switch (w[0])
                    {
                        case "sleep": Thread.Sleep(int.Parse(w[1])); break;
                        case "set": var kv = w[1].Split(new[] { '=' }, 2); agent.Set(kv[0], kv[1]); Agent.Log("value " + kv[0] + " = " + kv[1]); break;
                        case "trap1": agent.Trap1(w[1], w[2], int.Parse(w[3]), int.Parse(w[4]), w.Skip(5)); break;
                        case "trap2": agent.Trap2(w[1], w[2], w.Skip(3)); break;
                        case "trap3": agent.Trap3(w[1], new Usm(w[2]), w[3], w[4], w.Skip(5)); break;
                        default: Agent.Log("unknown command: " + line); break;
                    }
                }
                catch (Exception ex) { Agent.Log("command failed: " + line + ": " + ex.Message); }
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
