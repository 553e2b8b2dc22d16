// Stand-in for the fiber-optic perimeter sensors' .NET device SDK (namespace FSI.DeviceSDK), which
// can't be had: only the members part 012 calls, and the constructor of the APU device its Root
// uses. FiberDefenderAPUDevice connects over TCP to an APU head unit at IPAddress:ListeningPort
// (e.g. stubs/FiberApu) and speaks lines of tab-separated fields:
//   APU -> SDK  APU name | CHANNEL name | SET channel setting value | END (end of the set-up sent
//               on connect) | ALARM device type status (device: the APU's or a channel's name) |
//               OK channel (a configuration change is written)
//   SDK -> APU  SET channel setting value (staged by SetSetting) | COMMIT channel
// A SET after END is a change made at the APU: the channel raises APUSettingChangedEvent.
// A setting holds one value ("Enabled"/"Disabled" for switches, "Y"/"N" for flags, else a
// number); GetAllSettings gives each as the attributes CurrentValue and Enabled ("true"/"false").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FSI.DeviceSDK.Config;
using FSI.DeviceSDK.Connect;
using FSI.DeviceSDK.Input;

namespace FSI.DeviceSDK
{
    public interface IDevice
    {
        string Name { get; }
    }
}

namespace FSI.DeviceSDK.Input
{
    public class AlarmEventArgs : EventArgs
    {
        public AlarmEventArgs(string type, IDevice device, DateTime time, string status)
        {
            Type = type; Device = device; Time = time; Status = status;
        }

        public string Type { get; private set; }
        public IDevice Device { get; private set; }
        public DateTime Time { get; private set; }
        /// <summary>AlarmOn or AlarmOff.</summary>
        public string Status { get; private set; }
    }
}

namespace FSI.DeviceSDK.Config
{
    public class APUSettingChangedEventArgs : EventArgs
    {
        public APUSettingChangedEventArgs(string settingName, string newValue) { SettingName = settingName; NewValue = newValue; }

        public string SettingName { get; private set; }
        public string NewValue { get; private set; }
    }

    public interface IAPUConfigDevice
    {
        /// <summary>Setting name -> its attributes (CurrentValue, Enabled).</summary>
        Dictionary<string, Dictionary<string, string>> GetAllSettings();
        string GetSetting(string name);
        /// <summary>Stages a value; EndChangeConfig writes the staged values to the APU.</summary>
        void SetSetting(string name, string value);
    }
}

namespace FSI.DeviceSDK.Connect
{
    public interface INetConnectDevice
    {
        int ListeningPort { get; }
    }
}

namespace FSI.DeviceSDK.FiberDefenderDevice
{
    public interface IChannelDevice : IDevice, IAPUConfigDevice
    {
        event EventHandler<AlarmEventArgs> AlarmEvent;
        event EventHandler<APUSettingChangedEventArgs> APUSettingChangedEvent;
        void StartChangeConfig();
        /// <summary>Writes the staged settings and waits until the APU has taken them.</summary>
        void EndChangeConfig();
        bool IsConfigChangeInProcess { get; }
    }

    public interface IFiberDefenderAPUDevice : IDevice
    {
        IPAddress IPAddress { get; }
        IEnumerable<IDevice> ChildDevices { get; }
        bool IsConnected { get; }
        void NetConnect();
        void NetDisconnect();
        event EventHandler<AlarmEventArgs> AlarmEvent;
        event EventHandler NetDisconnectedEvent;
    }

    public class FiberDefenderAPUDevice : IFiberDefenderAPUDevice, INetConnectDevice
    {
        /// <summary>The port of APUs made without one (a setting of this stand-in).</summary>
        public static int DefaultListeningPort = 10001;
        const int Timeout = 3000;

        readonly List<ChannelDevice> _channels = new List<ChannelDevice>();
        volatile TcpClient _client;
        StreamWriter _writer;

        public FiberDefenderAPUDevice(IPAddress address) : this(address, DefaultListeningPort) { }

        public FiberDefenderAPUDevice(IPAddress address, int port)
        {
            IPAddress = address;
            ListeningPort = port;
        }

        public string Name { get; private set; }
        public IPAddress IPAddress { get; private set; }
        public int ListeningPort { get; private set; }
        public bool IsConnected { get { return _client != null; } }
        public IEnumerable<IDevice> ChildDevices { get { lock (_channels) return _channels.ToList<IDevice>(); } }

        public event EventHandler<AlarmEventArgs> AlarmEvent;
        public event EventHandler NetDisconnectedEvent;

        /// <summary>Connects and reads the APU's set-up; a failed attempt leaves it disconnected.</summary>
        public void NetConnect()
        {
            if (IsConnected) return;
            var client = new TcpClient();
            try
            {
                if (!client.ConnectAsync(IPAddress, ListeningPort).Wait(Timeout)) throw new TimeoutException();
                client.ReceiveTimeout = Timeout;
                var reader = new StreamReader(client.GetStream());
                string line;
                while ((line = reader.ReadLine()) != "END")
                {
                    if (line == null) throw new IOException("the APU closed the connection");
                    handle(line.Split('\t'), false);
                }
                client.ReceiveTimeout = 0;
                _writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
                _client = client;
                new Thread(() => read(client, reader)) { IsBackground = true }.Start();
            }
            catch (Exception)
            {
                client.Close();
                Thread.Sleep(1000); // a refused attempt takes as long as a short connect timeout
            }
        }

        public void NetDisconnect()
        {
            var client = _client;
            _client = null;
            if (client != null) client.Close();
        }

        void read(TcpClient client, StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null) handle(line.Split('\t'), true);
            }
            catch (Exception) { }
            client.Close();
            if (_client != client) return;
            _client = null;
            var handler = NetDisconnectedEvent;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        ChannelDevice channel(string name)
        {
            lock (_channels)
            {
                var found = _channels.FirstOrDefault(c => c.Name == name);
                if (found == null) _channels.Add(found = new ChannelDevice(this, name));
                return found;
            }
        }

        void handle(string[] f, bool connected)
        {
            switch (f[0])
            {
                case "APU": Name = f[1]; break;
                case "CHANNEL": channel(f[1]); break;
                case "SET": channel(f[1]).Changed(f[2], f[3], connected); break;
                case "OK": channel(f[1]).Written(); break;
                case "ALARM":
                    IDevice device = f[1] == Name ? (IDevice)this : channel(f[1]);
                    var args = new AlarmEventArgs(f[2], device, DateTime.Now, f[3]);
                    if (device == this) { var h = AlarmEvent; if (h != null) h(this, args); }
                    else ((ChannelDevice)device).Alarm(args);
                    break;
            }
        }

        internal void Send(params string[] fields)
        {
            var writer = _writer;
            if (!IsConnected || writer == null) throw new InvalidOperationException("APU " + IPAddress + " is not connected");
            lock (writer) writer.WriteLine(string.Join("\t", fields));
        }
    }

    class ChannelDevice : IChannelDevice
    {
        readonly FiberDefenderAPUDevice _apu;
        readonly Dictionary<string, string> _settings = new Dictionary<string, string>();
        readonly Dictionary<string, string> _staged = new Dictionary<string, string>();
        readonly ManualResetEventSlim _written = new ManualResetEventSlim(true);

        internal ChannelDevice(FiberDefenderAPUDevice apu, string name) { _apu = apu; Name = name; }

        public string Name { get; private set; }
        public bool IsConfigChangeInProcess { get { return !_written.IsSet; } }

        public event EventHandler<AlarmEventArgs> AlarmEvent;
        public event EventHandler<APUSettingChangedEventArgs> APUSettingChangedEvent;

        public Dictionary<string, Dictionary<string, string>> GetAllSettings()
        {
            lock (_settings)
                return _settings.ToDictionary(s => s.Key, s => new Dictionary<string, string>
                {
                    { "CurrentValue", s.Value },
                    { "Enabled", s.Value == "Enabled" ? "true" : "false" }
                });
        }

        public string GetSetting(string name)
        {
            string value;
            lock (_settings) return _settings.TryGetValue(name, out value) ? value : null;
        }

        public void SetSetting(string name, string value)
        {
            if (!_apu.IsConnected) throw new InvalidOperationException("APU " + _apu.IPAddress + " is not connected");
            lock (_staged) _staged[name] = value;
        }

        public void StartChangeConfig() { _written.Reset(); }

        public void EndChangeConfig()
        {
            List<KeyValuePair<string, string>> staged;
            lock (_staged) { staged = _staged.ToList(); _staged.Clear(); }
            foreach (var s in staged) _apu.Send("SET", Name, s.Key, s.Value);
            _apu.Send("COMMIT", Name);
            if (!_written.Wait(5000)) return;
            lock (_settings) foreach (var s in staged) _settings[s.Key] = s.Value;
        }

        internal void Written() { _written.Set(); }

        internal void Changed(string name, string value, bool connected)
        {
            string old;
            lock (_settings)
            {
                if (_settings.TryGetValue(name, out old) && old == value) return;
                _settings[name] = value;
            }
            var handler = APUSettingChangedEvent;
            if (connected && handler != null) handler(this, new APUSettingChangedEventArgs(name, value));
        }

        internal void Alarm(AlarmEventArgs args)
        {
            var handler = AlarmEvent;
            if (handler != null) handler(this, args);
        }
    }
}
