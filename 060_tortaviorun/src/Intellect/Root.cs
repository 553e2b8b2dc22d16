// The root object TORTAVIO and its controller objects TORTAVIO_DEVICE, declared nowhere in the
// part and written from what the rest of it implies: the root runs the controller server
// (TCPServer, params _ip_address/_ip_port) as its ILogicProcessor and hands each controller's events
// to the object with its MAC (_mac_address); the objects map the reacts OPEN/CLOSE/SET_TIME/GET_TIME
// and the param "analysis" to the server's commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using DRAREREX.Misc;
using JaldeRen;
using tortavio.run.BusinessLayer;
using tortavio.run.BusinessLayer.Protocol;
using tortavio.run.Intellect.Notices;
using tortavio.run.Properties;

namespace tortavio.run.Intellect
{
    internal sealed class Root : TreeBase, ILogicProcessor
    {
        internal readonly TCPServer Server;

        internal Root(string id, CreateChildDelegate creator) : base(id, creator)
        {
            Server = new TCPServer(this);
        }

        protected override void onInit(Msg message) { start(); }

        protected override void onSetParams(Msg oldParams)
        {
            if (oldParams.GetParam(Params.IP_ADDRESS) != DrarerexParams.GetParam(Params.IP_ADDRESS)
                || oldParams.GetParam(Params.IP_PORT) != DrarerexParams.GetParam(Params.IP_PORT))
                start();
        }

        protected override void onDelete() { stop(); }
        protected override void onDisable() { stop(); }
        protected override void onEnable(Msg message) { start(); }

        void start()
        {
            if (!IPAddress.TryParse(DrarerexParams.GetParam(Params.IP_ADDRESS), out var address))
                address = IPAddress.Any;
            var endPoint = new IPEndPoint(address, DrarerexParams.GetParamAsInt32(Params.IP_PORT));
            if (Server.Start(endPoint))
                SendMessage(Events.SERVER_RUNNING, endPoint.ToString());
            else
                SendMessage(Events.SYSTEM_MESSAGE, Resources.RequestError + ": " + endPoint);
        }

        void stop()
        {
            Server.Stop();
            SendMessage(Events.SERVER_SHUTDOWN);
        }

        Device find(PhysicalAddress mac) => FindFirstChild<Device>(d => d.Mac.Equals(mac));

        // the object of the controller, or a note on the root that an unknown controller is there
        void toDevice(PhysicalAddress mac, Action<Device> action)
        {
            var device = find(mac);
            if (device != null)
                action(device);
            else
                SendMessage(Events.SYSTEM_MESSAGE, string.Format(Resources.DiscoveryParam0Format, mac));
        }

        public void ProcessConnected(PhysicalAddress mac, string version) => toDevice(mac, d => d.OnConnected(version));

        public void ProcessDisconnection(PhysicalAddress mac, Exception ex)
        {
            var device = find(mac);
            if (device != null) device.OnDisconnected(ex);
        }

        public void ProcessQrCode(PhysicalAddress mac, QrCodeInfo info) =>
            toDevice(mac, d => d.SendMessage(Events.BARCODE_READ, new Dictionary<string, object> { { Params.BARCODE, info.Code } }));

        public void ProcessCard(PhysicalAddress mac, CardInfo info) =>
            toDevice(mac, d => d.SendMessage(Events.BARCODE_READ, new Dictionary<string, object> {
                { Params.BARCODE, info.Card.ToString() }, { "reader", info.Reader } }));

        public void ProcessRecords(PhysicalAddress mac, List<RecordInfo> records) =>
            toDevice(mac, d => records.ForEach(r => d.SendMessage(Events.BARCODE_READ, r.DT, new Dictionary<string, object> {
                { Params.BARCODE, r.Card.ToString() }, { "reader", r.Reader }, { "event", r.Event } })));

        public void ProcessReactResult(PhysicalAddress mac, RawPackage react, RawPackage answer) =>
            toDevice(mac, d => d.OnReactResult(react, answer));

        public void ProcessDeviceList(IReadOnlyDictionary<PhysicalAddress, Tuple<string, IPAddress>> devices)
        {
            SendMessage(Events.DEVICES, new Dictionary<string, object> {
                { Params.LIST, string.Join(";", devices.Select(d => d.Key + "," + d.Value.Item1 + "," + d.Value.Item2)) } });
        }
    }

    internal sealed class Device : TreeBase
    {
        internal PhysicalAddress Mac { get; private set; } = PhysicalAddress.None;

        internal Device(Msg message) : base(message) { }

        TCPServer server => GetParent<Root>().Server;

        protected override void onInit(Msg message) { setup(); }
        protected override void onSetParams(Msg oldParams) { setup(); }

        void setup()
        {
            var text = DrarerexParams.GetParam(Params.MAC_ADDRESS).Replace(":", "").Replace("-", "").ToUpperInvariant();
            try { Mac = PhysicalAddress.Parse(text); }
            catch (FormatException) { Mac = PhysicalAddress.None; }
            bool connected = server.IsConnected(Mac, out var version);
            setState(connected ? States.CONNECTED : States.DISCONNECTED);
            if (connected) setupAnalysis();
        }

        void setupAnalysis()
        {
            if (DrarerexParams.ContainsParam(Params.ANALYSIS))
                server.SetupAnalysis(Mac, DrarerexParams.GetParamAsByte(Params.ANALYSIS));
        }

        void setState(string state) => TreeBase.SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, state));

        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                case Reacts.OPEN: server.ControlDoor(Mac, true); break;
                case Reacts.CLOSE: server.ControlDoor(Mac, false); break;
                case Reacts.SET_TIME: server.SyncTime(Mac); break;
                case Reacts.GET_TIME: server.RequestTime(Mac); break;
            }
        }

        internal void OnConnected(string version)
        {
            SendMessage(Events.CONNECTED, version);
            setState(States.CONNECTED);
            setupAnalysis();
        }

        internal void OnDisconnected(Exception ex)
        {
            SendMessage(Events.DISCONNECTED, ex == null ? "" : ex.Message);
            setState(States.DISCONNECTED);
        }

        internal void OnReactResult(RawPackage react, RawPackage answer)
        {
            if (answer.ReturnValue != ReturnValues.SuccessCommand)
            {
                SendMessage(Events.SYSTEM_MESSAGE, Resources.RequestError + ": " + react.Command + " " + answer.ReturnValue);
                return;
            }
            switch (react.Command)
            {
                case Command.RemoteOpenDoor:
                    SendMessage(Events.OPEN);
                    setState(States.OPEN);
                    break;
                case Command.RemoteCloseDoor:
                    SendMessage(Events.CLOSED);
                    setState(States.CLOSED);
                    break;
                case Command.SetDeviceTime:
                    SendMessage(Events.SYSTEM_MESSAGE, Resources.TimeSet);
                    break;
                case Command.ReadDeviceTime:
                    var time = Utility.TortavioDateTime.Parse(answer.Data.ToArray(), 0);
                    SendMessage(Events.SYSTEM_MESSAGE, Resources.GetTime + ": " + time.ToString("yyyy-MM-dd HH:mm:ss"));
                    break;
            }
        }
    }
}
