using Elrevex;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using DRAREREX.Misc;
using CfgObjects.Misc;
using QuadeDor.lenelog_run;

namespace QuadeDor
{
    class Panel : ElrevexLinkedTreeBase
    {
        [Flags]
        private enum PanelStates : long { ONLINE_STATUS = 1, OPTIONS_MISMATCH_STATUS = 2, CABINET_TAMPER = 4, POWER_FAIL = 8, DOWNLOADING_FIRMWARE = 16 };

        private static readonly Dictionary<PanelStates, string> _statesDescrs = new Dictionary<PanelStates, string>()
        {
            { PanelStates.ONLINE_STATUS          , "LINK_OK"      },
            { PanelStates.OPTIONS_MISMATCH_STATUS, "OPTS_MISMATCH"},
            { PanelStates.CABINET_TAMPER         , "CABINET_TAMPER"},
            { PanelStates.POWER_FAIL             , "POWER_FAIL"   },
            { PanelStates.DOWNLOADING_FIRMWARE   , "DWNL_FIRMWARE"}
        };

        protected override string elrevexTypeName { get { return "LNL_Panel"; } }
        #region *** Constructors ***

        internal Panel(Msg prms) : base(prms) {}

        #endregion// Constructors

        #region *** Abstract implemetations ***

        protected override IEnumerable<string> getStatesByStatus(long? status)
        {
            var retVal = new List<string>();
            if (!status.HasValue)
                retVal.Add("LINK_LOST");
            else
            {
                var statesFlags = (PanelStates) status.Value;
                retVal.AddRange(from s in _statesDescrs where statesFlags.HasFlag(s.Key) select s.Value);
            }
            return retVal;
        }

        #endregion

        private async Task checkStatus(IElrevexSession session, CancellationToken token)
        {
            try
            {
                await session.ExecuteMethodAsync("Lnl_Panel", "UpdateHardwareStatus", new { PanelID = ElrevexID });
                await Task.Delay(500);

                var ret = await session.ExecuteMethodAsync("Lnl_Panel", "GetHardwareStatus", new { PanelID = ElrevexID });
                SetupStates((ret == null) ? null : (ret.Out_parameter_value_map as JObject).ToObject<LNLStatus>().Status);

                FindAllChildren<DeviceChildBase>(true).ForEach(c => c.RefreshStates());
            }
            catch (ElrevexOnGuard<Error>)
            {
                SetupStates(null);
                SendSysMessage("Unable to update status");
            }
        }

        protected override void onInit(Msg message)
        {

            base.onInit(message);
        }
        private async Task control(IElrevexSession session, CancellationToken token, string command)
        {
            try
            {
                var ret = await session.ExecuteMethodAsync("Lnl_Panel", command, new { PanelID = ElrevexID });
                if (ret == null)
                {
                    SendSysMessage(string.Format("Unable to execute command '{0}'", command));
                    return;
                }
                SendSysMessage(string.Format("Command '{0}' executed", command));
            }
            catch (ElrevexOnGuard<Error> e)
            {
                SendSysMessage(string.Format("Fail to execute '{0}': {1}", command, e.Result.Error1.Message));
            }
        }

        internal override void preProcessEvent(long eventSubType)
        {
            var retVal = new HashSet<string>(_currentStates);

            switch (eventSubType)
            {
                case 76:
                    retVal.Add("LINK_LOST");
                    retVal.Remove("LINK_OK");
                    break;
                case 77:
                    retVal.Add("LINK_OK");
                    retVal.Remove("LINK_LOST");
                    break;
                default:
                    return;
            }
            CompareAndSendNewStates(retVal.ToList(), "preProcessEvent");
        }

        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                case "DOWNLOAD_FW": GetParent<Root>().AddTask((s, t) => control(s, t, "DownloadFirmware")); break;
                case "DOWNLOAD_DB": GetParent<Root>().AddTask((s, t) => control(s, t, "DownloadDatabase")); break;
                case "UPDATE_STATUS": GetParent<Root>().AddTask(checkStatus); break;
                case "SET_CLOCK": GetParent<Root>().AddTask((s, t) => control(s, t, "SetClock")); break;
            }
        }

        protected override object getControlPropValueMap()
        {
            return new { PanelID = ElrevexID };
        }
    }
}
