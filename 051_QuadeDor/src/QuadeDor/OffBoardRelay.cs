using System.Collections.Generic;
using CfgObjects;
using DRAREREX.Misc;

namespace QuadeDor
{
    class OffBoardRelay : DeviceChildGeneric<LNLOffBoardRelay>
    {
        internal OffBoardRelay(Msg prms) : base(prms) { }

        protected override string elrevexTypeName { get { return "Lnl_OffBoardRelay"; } }

        protected override IEnumerable<string> getStatesByStatus(long? status)
        {
            return new List<string>() { (status.HasValue && status.Value == 1) ? "ACTIVE" : "SECURE" };
        }

        protected override int getDeviceID(LNLOffBoardRelay cfgObject) { return cfgObject.DeviceID; }
        protected override int getSubDeviceID(LNLOffBoardRelay cfgObject) { return 0; }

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
