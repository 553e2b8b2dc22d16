using DRAREREX.Misc;
using Elrevex;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using CfgObjects;
using CfgObjects.Misc;
using QuadeDor.lenelog_run;

namespace QuadeDor
{
    class AlarmPanel : DeviceChildGeneric<LNLAlarmPanel>
    {
        [Flags]
        private enum AlarmPanelStates : long { ONLINE_STATUS = 1, OPTIONS_MISMATCH_STATUS = 2, CABINET_TAMPER = 4, POWER_FAIL = 8, DOWNLOADING_FIRMWARE = 16 };

        private static readonly Dictionary<AlarmPanelStates, string> _statesDescrs = new Dictionary<AlarmPanelStates, string>()
        {
            { AlarmPanelStates.ONLINE_STATUS            , "LINK_OK"         },
            { AlarmPanelStates.OPTIONS_MISMATCH_STATUS  , "OPTS_MISMATCH"   },
            { AlarmPanelStates.CABINET_TAMPER           , "CABINET_TAMPER"  },
            { AlarmPanelStates.POWER_FAIL               , "POWER_FAIL"      }
        };

        internal AlarmPanel(Msg prms) : base(prms) {}

        #region *** Object methods ***
        internal bool IsOffline() { return _currentStates == null || _currentStates.Count == 0 || _currentStates.Contains("LINK_LOST"); }
        #endregion

        #region *** Abstract implemetations ***
        protected override string elrevexTypeName { get { return "LNL_AlarmPanel"; } }

        protected override object getControlPropValueMap() { return new { PanelID = GetParent<Panel>().ElrevexID, ID = ElrevexDeviceID }; }
        protected override int getDeviceID(LNLAlarmPanel cfgObject) { return cfgObject.ID; }
        protected override int getSubDeviceID(LNLAlarmPanel cfgObject) { return 0; }

        protected override IEnumerable<string> getStatesByStatus(long? status)
        {
            var retVal = new List<string>();
            if (status.HasValue)
            {
                var statesFlags = (AlarmPanelStates)status.Value;
                retVal.AddRange
                (
                    from s in _statesDescrs
                    where statesFlags.HasFlag(s.Key)
                    select s.Value
                );
            }
            if (!retVal.Contains("LINK_OK"))
                retVal.Add("LINK_LOST");
            return retVal;
        }
        #endregion
    }
}
