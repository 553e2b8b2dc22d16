// Stands in for the access-control system that part 083 reaches only through two COM servers of
// the vendor's Windows installation (the administration API NCIHelperLib.Application and the
// communication server Accw.MTSCBServer, see Servers.cs). One site is kept in memory: its operator,
// account, devices, access levels, card holders and cards, read from winpak_site.txt in the working
// folder:
//   operator <login> <password>
//   account <id> <name>
//   device <DeviceID> <HWDeviceID of its panel> <device type> <name>   (panels: types 22..29)
//   level <id> <name>
//   panel_port <port>
// Commands change the devices as the panels would and the site reports to the registered callbacks
// in NLZ XML documents (EventID events, ADV_Status states). What happens at the panels is typed as
// lines on 127.0.0.1:<panel_port>:
//   card <hid> <number>          a card presented at a reader: VALID_CARD, CARD_EXPIRED or CARD_NOT_FOUND by the cards written
//   event <hid> <event id>       a plain event;   alarm <hid> <event id> <point>   an alarm to acknowledge
//   status <hid> <status>        a device state;  message <text> / error <text>    an operator message / a server error
//   stop / start                 the servers go away / come back
// Each call and line is printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.Linq;
using Accw;
using NCIHelperLib;

namespace WinPakCom
{
    public class Site
    {
        static Site _current;

        /// <summary>The site the servers work on: the one given, else read from winpak_site.txt.</summary>
        public static Site Current
        {
            get { lock (typeof(Site)) return _current ?? (_current = new Site(File.ReadAllLines("winpak_site.txt"))); }
            set { lock (typeof(Site)) _current = value; }
        }

        internal string Operator, Password;
        internal readonly Account Account = new Account();
        internal readonly List<HWDevice> Devices = new List<HWDevice>();
        internal readonly List<AccessLevel> Levels = new List<AccessLevel>();
        internal readonly Dictionary<int, CardHolder> Holders = new Dictionary<int, CardHolder>();
        internal readonly Dictionary<string, Card> Cards = new Dictionary<string, Card>();
        internal readonly List<IWPAVCallBack> Callbacks = new List<IWPAVCallBack>();
        internal readonly List<Tuple<int, int>> Alarms = new List<Tuple<int, int>>();
        int _lastHolderId, _lastAlarm;
        public bool Running = true;

        public Site(IEnumerable<string> lines)
        {
            foreach (var line in lines)
            {
                var f = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length < 2) continue;
                switch (f[0])
                {
                    case "operator": Operator = f[1]; Password = f.Length > 2 ? f[2] : ""; break;
                    case "account": Account.AccountID = int.Parse(f[1]); Account.AccountName = f[2]; break;
                    case "level": Levels.Add(new AccessLevel { AccessLevelID = int.Parse(f[1]), AccessLevelName = string.Join(" ", f.Skip(2)) }); break;
                    case "device":
                        var device = new HWDevice { DeviceID = int.Parse(f[1]), HWDeviceID = int.Parse(f[2]), DeviceType = int.Parse(f[3]), DeviceName = string.Join(" ", f.Skip(4)) };
                        device.Status = normalStatus(device);
                        Devices.Add(device);
                        break;
                    case "panel_port":
                        var listener = new TcpListener(IPAddress.Loopback, int.Parse(f[1]));
                        listener.Start();
                        new Thread(() => listen(listener)) { IsBackground = true }.Start();
                        break;
                }
            }
        }

        internal static void Print(string format, params object[] args)
        {
            Console.WriteLine("winpak: " + format, args);
        }

        internal void Check()
        {
            if (!Running) throw new COMException("The server is unavailable", unchecked((int)0x800706BA));
        }

        internal HWDevice Device(int hid)
        {
            var device = Devices.FirstOrDefault(d => d.DeviceID == hid);
            if (device == null) throw new COMException("Unknown device " + hid, unchecked((int)0x80070057));
            return device;
        }

        internal static bool IsEntrance(HWDevice d) { return d.DeviceType >= 50 && d.DeviceType <= 53; }

        static int normalStatus(HWDevice d)
        {
            var t = d.DeviceType;
            return t <= 10 ? 803 : t <= 21 ? 603 : t <= 29 ? 903 : t <= 34 ? 404 : t <= 43 ? 502 : t <= 53 ? 303 : t == 95 ? 1002 : 703;
        }

        void push(params object[] content)
        {
            var xml = new XElement("NLZ", content).ToString(SaveOptions.DisableFormatting);
            foreach (var callback in Callbacks.ToArray()) callback.OnEvent(xml);
        }

        static object[] now()
        {
            return new object[] { new XElement("Date", DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)), new XElement("Time", DateTime.Now.ToString("HH:mm:ss")) };
        }

        internal void SetStatus(HWDevice device, int status)
        {
            device.Status = status;
            push(new XElement("ADV_Hid", device.DeviceID), new XElement("ADV_Status", status));
        }

        internal void SetNormal(HWDevice device) { SetStatus(device, normalStatus(device)); }

        internal void Event(int hid, int eventId, string card = null, int idx = -1, int point = 0)
        {
            push(new XElement("HID", hid), new XElement("Idx", idx), idx == -1 ? null : new XElement("Point", point),
                new XElement("EventID", eventId), card == null ? null : new XElement("CardNumber", card), now());
        }

        /// <summary>Keeps the alarm until it is acknowledged.</summary>
        internal void Alarm(int hid, int eventId, int point)
        {
            Alarms.Add(Tuple.Create(hid, point));
            Event(hid, eventId, null, ++_lastAlarm, point);
        }

        internal void Acknowledge(int hid, int point)
        {
            if (Alarms.RemoveAll(a => a.Item1 == hid && a.Item2 == point) == 0)
                throw new COMException(string.Format("No alarm at {0} point {1}", hid, point), unchecked((int)0x80070057));
        }

        /// <summary>A card at a reader: valid while written with a level and not past its expiry (MM/dd/yyy).</summary>
        internal void Present(int hid, string number)
        {
            Device(hid);
            Card card;
            if (!Cards.TryGetValue(number, out card) || card.CardStatus != 1) { Event(hid, 715, number); return; }
            var date = card.ExpirationDate.Split('/');
            if (date.Length == 3 && new DateTime(2000 + int.Parse(date[2]), int.Parse(date[0]), int.Parse(date[1])) < DateTime.Today)
                Event(hid, 740, number);
            else
                Event(hid, 701, number);
        }

        internal int AddHolder(CardHolder holder)
        {
            holder.CardHolderID = ++_lastHolderId;
            Holders[holder.CardHolderID] = holder;
            return holder.CardHolderID;
        }

        void listen(TcpListener listener)
        {
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() =>
                {
                    using (var reader = new StreamReader(client.GetStream()))
                        for (string line; (line = reader.ReadLine()) != null;)
                            try { Panel(line.Trim()); }
                            catch (Exception e) { Print("{0}: {1}", line, e.Message); }
                }) { IsBackground = true }.Start();
            }
        }

        /// <summary>One line of what happens at the panels (see the top of this file).</summary>
        public void Panel(string line)
        {
            lock (this) panel(line);
        }

        void panel(string line)
        {
            Print("panel {0}", line);
            var f = line.Split(new[] { ' ' }, 2);
            var a = f.Length > 1 ? f[1].Split(' ') : new string[0];
            switch (f[0])
            {
                case "card": Present(int.Parse(a[0]), a[1]); break;
                case "event": Event(int.Parse(a[0]), int.Parse(a[1])); break;
                case "alarm": Alarm(int.Parse(a[0]), int.Parse(a[1]), int.Parse(a[2])); break;
                case "status": SetStatus(Device(int.Parse(a[0])), int.Parse(a[1])); break;
                case "message": push(new XElement("Message", f[1]), now()); break;
                case "error":
                    var xml = new XElement("Error", f[1]).ToString(SaveOptions.DisableFormatting);
                    foreach (var callback in Callbacks.ToArray()) callback.OnError(xml);
                    break;
                case "stop": Running = false; Callbacks.Clear(); break;
                case "start": Running = true; break;
            }
        }
    }
}
