using System;
using DRAREREX.Misc;
using QuadeDor.Base.Utils;
using SharpHandlers;

namespace QuadeDor.Base
{
    /// <summary>
    /// The program's handler of the core's messages: INIT of an unknown object makes it with the
    /// devices factory and keeps it in App.Inst.Storage; SET_PARAMS, DELETE and every other action
    /// go to the object named by the message's type and id.
    /// </summary>
    internal class DevicesHandler : IntellectMessageHandler
    {
        private readonly IDevicesFactory _factory;

        public DevicesHandler(string id, IDevicesFactory factory)
            : base(id)
        {
            _factory = factory;
            App.Init(this, id);
        }

        public override void OnMessage(ref Msg msg)
        {
            string type = msg.SourceType, id = msg.SourceId;
            BaseDevice device = App.Inst.Storage.FindFirst<BaseDevice>(x => x.IntellectType == type && x.IntellectId == id);
            try
            {
                switch (msg.Action)
                {
                    case "INIT":
                        if (device != null)
                        {
                            device.OnSetParams(msg);
                            return;
                        }
                        device = _factory.Create(type);
                        if (device == null)
                            return;
                        device.IntellectType = type;
                        device.IntellectId = id;
                        App.Inst.Storage.Add(device);
                        device.OnInit(msg);
                        break;
                    case "SET_PARAMS":
                        if (device != null)
                            device.OnSetParams(msg);
                        break;
                    case "DELETE":
                        if (device == null)
                            return;
                        App.Inst.Storage.Remove(device);
                        device.OnDelete();
                        break;
                    default:
                        if (device != null)
                            device.OnMessage(msg);
                        break;
                }
            }
            catch (Exception exc)
            {
                Logging.Log.ErrorFormat("{0}: {1}", msg, exc);
            }
        }

        public override void Release()
        {
            foreach (BaseDevice device in App.Inst.Storage.FindAll<BaseDevice>())
                device.OnDelete();
            App.Inst.Storage.RemoveAll();
        }
    }
}
