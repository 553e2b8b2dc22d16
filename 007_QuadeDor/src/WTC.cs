/*
 * Controller node for a palm-vein terminal that translates between device system parameters and
 * tree parameters. GetUpdateParamsDictionary reads six device values into named entries.
 * getCfgNative compares four of them with this node's settings. It writes any differences into the
 * current list and returns that full list for writing, or null when nothing has changed.
 */
using System;
using System.Collections.Generic;
using TorlaRel.DeviceSDK;
using TorlaRel.PVWTC2Params;
using Properties = QuadeDor.bsveins_run.Properties;

namespace QuadeDor
{
    class WTC : Controller
    {
        public WTC(DRAREREX.Misc.Msg prms) : base(prms)
        {
        }

        /// <summary>
        /// users_max and palms_max are only read from the device here. getCfgNative does not write
        /// them.
        /// </summary>
        internal static Dictionary<String, Object> GetUpdateParamsDictionary(List<DSDK_SYS_PARAMETER> sysParams)
        {
            return new Dictionary<String, Object>() { 
                {"users_max",        GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_USER_MAX).value},
			    {"palms_max",        GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_TEMPLATE_MAX).value},
                {"u_palms_count",    GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_TEMPLATES_PER_USER_MAX).value}, 
                {"no_req_time",      GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_PING_LIVE_MAX).value}, 
                {"acs_mode",         GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_IDENT_TYPE).value},  
                {"system_mode",      GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_IDENT_MODE).value}, 
            };
        }
      
        internal override Dictionary<string, object> GetUpdateParamsDictionaryNative(List<DSDK_SYS_PARAMETER> sysParams)
        {
            return WTC.GetUpdateParamsDictionary(sysParams);
        }

        private static DSDK_SYS_PARAMETER GetSysParameterByID(List<DSDK_SYS_PARAMETER> sysParams, SystemParametersKeys id)
        {
            // Compares the raw id with the enum value. This is the lookup for each of the six
            // entries above.
            return sysParams.Find(x => x.id == (Int32)id);
        }

        protected override List<DSDK_SYS_PARAMETER> getCfgNative(List<DSDK_SYS_PARAMETER> currentParams)
        {
            bool writeNeed = false;

            var newPanams = new List<DSDK_SYS_PARAMETER>() { 
            
                new DSDK_SYS_PARAMETER() { id = (UInt32)SystemParametersKeys.SYS_KEY_TEMPLATES_PER_USER_MAX, value = (UInt32)DrarerexParams.GetParamAsInt32("u_palms_count") },//6
                new DSDK_SYS_PARAMETER() { id = (UInt32)SystemParametersKeys.SYS_KEY_PING_LIVE_MAX, value = (UInt32)DrarerexParams.GetParamAsInt32("no_req_time") },//7
                new DSDK_SYS_PARAMETER() { id = (UInt32)SystemParametersKeys.SYS_KEY_IDENT_TYPE, value = (UInt32)DrarerexParams.GetParamAsInt32("acs_mode") },//8
                new DSDK_SYS_PARAMETER() { id = (UInt32)SystemParametersKeys.SYS_KEY_IDENT_MODE, value = (UInt32)DrarerexParams.GetParamAsInt32("system_mode") },//19
            };

            // Differences are merged into currentParams in place. Parameters the device did not
            // report are skipped.
            foreach (var parameter in newPanams)
            {
                // An id missing from currentParams gives index -1 and is skipped.
                var index = currentParams.FindIndex(delegate(DSDK_SYS_PARAMETER p) { return p.id == parameter.id; });
                if (index < 0)
                    continue;
                var currentParam = currentParams[index];

                if (currentParam.value != parameter.value)
                {
                    currentParams[index] = parameter;
                    writeNeed = true;
                }
            }

            // When all four values already match, the write is rejected with a system message and
            // null is returned.
            if (!writeNeed)
            {
                SendSysMessage(Properties.Resources.UniPassConfigWriteRejectedFullMatchWithCurrentConfig);

                return null;
            }

            // Returns the whole merged list, including parameters this node does not change, not
            // just the changed ones.
            return currentParams;
        }

        protected override List<DSDK_IO_EVENT> getIoEventNative()
        {
            return new List<DSDK_IO_EVENT>();
        }

        protected override void setIoEvents(List<DSDK_IO_EVENT> ioEventList, ref Dictionary<String, Object> paramList)
        {
        }
    }
}
