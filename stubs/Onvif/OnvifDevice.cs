// Stand-in for the camera-side Onvif event client library (dralaria.lib.onvif), which can't be had:
// only the members part 025 calls. OnvifDevice subscribes to a device's event service at
// DeviceIp:Port and raises each notification it gets as an OnvifEventMessage. The real library
// speaks Onvif SOAP over HTTP; this one sends the login and password as two lines over TCP and then
// reads one notification message element a line, as Onvif writes it (attribute PropertyOperation,
// Source/SimpleItem and Data/SimpleItem with Name and Value), e.g. from stubs/OptexSensor --onvif.
// A lost or refused subscription raises OnIsConnectedChanged(false) and is retried every second.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;

namespace dralaria.lib.onvif
{
    public class DeviceConnectInfo
    {
        public IPAddress DeviceIp { get; set; }
        public ushort Port { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
    }

    public class SimpleItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class ItemList
    {
        public SimpleItem SimpleItem { get; set; }
    }

    public class NotificationMessage
    {
        public string PropertyOperation { get; set; }
        public ItemList Source { get; set; }
        public ItemList Data { get; set; }
    }

    public class OnvifEventMessage
    {
        public NotificationMessage Msg { get; set; }

        /// <summary>Reads one notification element: &lt;Message PropertyOperation=".."&gt;&lt;Source&gt;&lt;SimpleItem Name=".." Value=".."/&gt;..</summary>
        public static OnvifEventMessage Parse(string xml)
        {
            var e = XElement.Parse(xml);
            Func<string, ItemList> items = name =>
            {
                var item = e.Element(name)?.Element("SimpleItem");
                return new ItemList { SimpleItem = item == null ? null : new SimpleItem { Name = (string)item.Attribute("Name"), Value = (string)item.Attribute("Value") } };
            };
            return new OnvifEventMessage { Msg = new NotificationMessage { PropertyOperation = (string)e.Attribute("PropertyOperation"), Source = items("Source"), Data = items("Data") } };
        }
    }

    public class OnvifDevice
    {
        readonly DeviceConnectInfo _info;
        CancellationTokenSource _cts;
        Thread _thread;
        TcpClient _client;
        bool? _connected;

        public event EventHandler<OnvifEventMessage> OnSubscriptionEvent;
        public event Action<bool> OnIsConnectedChanged;

        public OnvifDevice(DeviceConnectInfo info) { _info = info; }

        public IPAddress Ip { get { return _info.DeviceIp; } }
        public ushort Port { get { return _info.Port; } }

        /// <summary>Starts the subscription on a thread of its own (the flag of the real library is not used here).</summary>
        public void StartEvents(bool pullPoint)
        {
            StopEvents();
            var cts = _cts = new CancellationTokenSource();
            _thread = new Thread(() => run(cts.Token)) { IsBackground = true };
            _thread.Start();
        }

        public void StopEvents()
        {
            var cts = _cts;
            if (cts == null) return;
            _cts = null;
            cts.Cancel();
            _client?.Close();
            _thread.Join();
            _connected = null;
        }

        void setConnected(bool connected)
        {
            if (_connected == connected) return;
            _connected = connected;
            OnIsConnectedChanged?.Invoke(connected);
        }

        void run(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    using (var client = _client = new TcpClient())
                    {
                        client.Connect(Ip, Port);
                        var stream = client.GetStream();
                        var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\n" };
                        writer.WriteLine(_info.Login ?? "");
                        writer.WriteLine(_info.Password ?? "");
                        var reader = new StreamReader(stream);
                        // The device answers "OK" to a subscription it takes and closes on wrong credentials.
                        if (reader.ReadLine() != "OK") throw new IOException("subscription refused");
                        setConnected(true);
                        string line;
                        while (!token.IsCancellationRequested && (line = reader.ReadLine()) != null)
                            OnSubscriptionEvent?.Invoke(this, OnvifEventMessage.Parse(line));
                    }
                }
                catch (Exception) when (!token.IsCancellationRequested) { }
                catch (Exception) { return; }
                if (token.IsCancellationRequested) return;
                setConnected(false);
                token.WaitHandle.WaitOne(1000);
            }
        }
    }
}
