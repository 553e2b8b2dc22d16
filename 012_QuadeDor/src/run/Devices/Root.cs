using FSI.DeviceSDK.FiberDefenderDevice;
using JaldeRen;
using System.Collections.Generic;
using System.Linq;
using ResMessage = QuadeDor.run.Properties.Resources;

namespace QuadeDor.run.Devices
{
    /// <summary>
    /// The program's root (missing from the part, written from its callers): holds the connected
    /// APUs; when the core passes the inits of a head device (its CHECK_INITS, sent at init and
    /// after an address change), connects the APU at the head's address and sets the head up.
    /// </summary>
    internal class Root : TreeBase
    {
        internal List<IFiberDefenderAPUDevice> APUs { get; } = new List<IFiberDefenderAPUDevice>();

        internal Root(string id, CreateChildDelegate creator, bool returnMessage, bool extended)
            : base(id, creator, returnMessage, extended) { }

        public override void OnMessage(ref DRAREREX.Misc.Msg msg)
        {
            string id = msg.SourceId;
            HeadDevice head = msg.Action == "INITS_PASSED" && msg.GetParam("ID_CHILD").Length == 0
                ? FindFirstChild<HeadDevice>(x => x.SourceId == id) : null;
            if (head == null) base.OnMessage(ref msg);
            else connect(head);
        }

        private void connect(HeadDevice head)
        {
            lock (APUs)
            {
                APUs.Remove(head.APUDevice);
                if (APUs.Any(x => x.IPAddress.Equals(head.IPAddress))) { head.SendMessage("ERROR", ResMessage.DuplicateDevice); return; }
            }
            var device = new FiberDefenderAPUDevice(head.IPAddress);
            device.NetConnect();
            if (!device.IsConnected) { head.SendMessage("SYS_INFO", ResMessage.NotConnect); return; }
            lock (APUs) APUs.Add(device);
            head.SendMessage("SYS_INFO", string.Format(ResMessage.AddDevice, device.Name));
            var setup = head.SetSetupDevice(device);
        }
    }
}
