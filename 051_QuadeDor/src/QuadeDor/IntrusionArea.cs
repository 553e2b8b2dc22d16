using System.Collections.Generic;
using CfgObjects;
using DRAREREX.Misc;

namespace QuadeDor
{
    class IntrusionArea : DeviceChildGeneric<LNLIntrusionArea>
    {
        internal IntrusionArea(Msg prms) : base(prms) { }

        protected override string elrevexTypeName { get { return "Lnl_IntrusionArea"; } }

        protected override IEnumerable<string> getStatesByStatus(long? status)
        {
            return new List<string>() { (status.HasValue && status.Value == 1) ? "LINK_OK" : "LINK_LOST" };
        }

        protected override int getDeviceID(LNLIntrusionArea cfgObject) { return cfgObject.AreaNumber; }
        protected override int getSubDeviceID(LNLIntrusionArea cfgObject) { return 0; }

        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                case "DISARM": executeMethod("Disarm"); break;
                case "SILENCE": executeMethod("SilenceAlarms"); break;
                default:
                    {
                        int type;
                        if (message.Action.StartsWith("ARM_") &&
                            int.TryParse(message.Action.Substring("ARM_".Length), out type) &&
                            type >= 1 && type <= 12 && type != 8)
                        {
                            executeMethod("Arm", new { Type = type });
                        }

                        break;
                    }
            }
        }

        protected override object getControlPropValueMap()
        {
            return new
            {
                PanelID = GetParent<Panel>().ElrevexID,
                ID = ElrevexID
            };
        }
    }
}
