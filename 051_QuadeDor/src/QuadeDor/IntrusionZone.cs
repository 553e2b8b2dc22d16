using System.Collections.Generic;
using CfgObjects;
using DRAREREX.Misc;

namespace QuadeDor
{
    class IntrusionZone : DeviceChildGeneric<LNLIntrusionZone>
    {
        internal IntrusionZone(Msg prms) : base(prms) { }

        protected override string elrevexTypeName { get { return "Lnl_IntrusionZone"; } }

        protected override IEnumerable<string> getStatesByStatus(long? status)
        {
            return new List<string>() { (status.HasValue && status.Value == 1) ? "LINK_OK" : "LINK_LOST" };
        }

        protected override int getDeviceID(LNLIntrusionZone cfgObject) { return cfgObject.DeviceID; }
        protected override int getSubDeviceID(LNLIntrusionZone cfgObject) { return 0; }

        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                case "BYPASS": executeMethod("Bypass"); break;
                case "UNBYPASS": executeMethod("UnBypass"); break;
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
