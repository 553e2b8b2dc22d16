using System.Collections.Generic;
using CfgObjects;
using DRAREREX.Misc;

namespace QuadeDor
{
    class OnBoardRelay : DeviceChildGeneric<LNLOnBoardRelay>
    {
        internal OnBoardRelay(Msg prms) : base(prms) { }

        protected override string elrevexTypeName { get { return "Lnl_OnBoardRelay"; } }

        protected override IEnumerable<string> getStatesByStatus(long? status)
        {
            return new List<string>() { (status.HasValue && status.Value == 1) ? "ACTIVE" : "SECURE" };
        }

        protected override int getDeviceID(LNLOnBoardRelay cfgObject) { return cfgObject.DeviceID; }
        protected override int getSubDeviceID(LNLOnBoardRelay cfgObject) { return 0; }

        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                case "ACTIVATE": executeMethod("Activate"); break;
                case "DEACTIVATE": executeMethod("Deactivate"); break;
            }
        }

        protected override object getControlPropValueMap()
        {
            return new
            {
                PanelID = GetParent<Panel>().ElrevexID,
                DeviceID = ElrevexDeviceID,
                ID = ElrevexID
            };
        }
    }
}
