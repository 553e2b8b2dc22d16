using System.Runtime.InteropServices;

namespace DalvaTo
{
    class ClearAcsDataAction : SDKAction
    {
        internal ClearAcsDataAction(IActionInitiator initiator, string echo = "")
         : base(initiator, TransportAction.ClearAcsData, echo)
        { 
        }

        /// <summary>
        /// Clears card data and card passwords stored on the device; other parameter types are
        /// kept.
        /// </summary>
        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;
            NET_DVR_ACS_PARAM_TYPE clearPack;
            MarshalUtils.GetSizedStruct(out clearPack);
             
            /* 3 - ACS_PARAM_TYPE добавляется ко всем конфигам вида NET_DVR_ACS_*
               2112 - NET_DVR_GET_GROUP_CFG  NET_DVR_ACS_GROUP_CFG  dwParamType = 3
               2113 - NET_DVR_SET_GROUP_CFG
               2114 - NET_DVR_GET_MULTI_CARD_CFG  NET_DVR_ACS_MULTI_CARD_CFG  dwParamType = 3
               2115 - NET_DVR_SET_MULTI_CARD_CFG
               2118 - NET_DVR_CLEAR_ACS_PARAM   NET_DVR_ACS_PARAM_TYPE  dwParamType = 3
               2119 - NET_DVR_GET_SNEAK_CFG
               2120 - NET_DVR_SET_SNEAK_CFG
               2121 - NET_DVR_GET_MULTI_DOOR_INTERLOCK_CFG
               2122 - NET_DVR_SET_MULTI_DOOR_INTERLOCK_CFG
               2124 - NET_DVR_GET_VERIFY_WEEK_PLAN NET_DVR_ACS_VERIFY_WEEK_PLAN dwParamType = 3
               2125 - NET_DVR_SET_VERIFY_WEEK_PLAN
               2146 - NET_DVR_GET_CARD_READER_ANTI_SNEAK_CFG
               2147 - NET_DVR_SET_CARD_READER_ANTI_SNEAK_CFG
               2150 - NET_DVR_GET_FINGERPRINT_CFG  NET_DVR_FINGERPRINT_COND_V40  dwParamType = 3 
               2151 - NET_DVR_SET_FINGERPRINT_CFG
               2152 - NET_DVR_DEL_FINGERPRINT_CFG
               2155 - NET_DVR_GET_ANTI_SNEAK_HOST_CFG
               2156 - NET_DVR_SET_ANTI_SNEAK_HOST_CFG
               2157 - NET_DVR_GET_READER_ANTI_SNEAK_HOST_CFG
               2158 - NET_DVR_SET_READER_ANTI_SNEAK_HOST_CFG
               2161 - NET_DVR_GET_CARD_PASSWD_CFG
               2162 - NET_DVR_SET_CARD_PASSWD_CFG
               2178 - NET_DVR_GET_CARD_CFG_V50	NET_DVR_ACS_CARD_CFG_COND  dwParamType = 0x3
               2179 - NET_DVR_SET_CARD_CFG_V50
               2180 - NET_DVR_GET_ACS_WORK_STATUS_V50
               2304 - NET_DVR_GET_CARD_RIGHT_WEEK_PLAN_V50
               2305 - NET_DVR_SET_CARD_RIGHT_WEEK_PLAN_V50
               2322 - NET_DVR_GET_CARD_RIGHT_PLAN_TEMPLATE_V50
               2323 - NET_DVR_SET_CARD_RIGHT_PLAN_TEMPLATE_V50
               2550 - NET_DVR_JSON_CONFIG
               NET_DVR_ACS_PARAM_TYPE  dwParamType = 3
               ACS_PARAM_TYPE  FLAG  DATA
               0x0001   CARD  NET_DVR_CARD_CFG_V50
               0x0002  CARD_PASSWD_CFG  NET_DVR_CARD_PASSWD_CFG
            */
            clearPack.dwParamType = 
                AcsParamsFlags.CARD | 
                AcsParamsFlags.CARD_PASSWD_CFG;
            // The buffer must be freed after the call, whatever result the call returns.
            var clearPackPointer = MarshalUtils.GetStructurePtr(ref clearPack);
            var result = DalvaTo.NET_DVR_RemoteControl(userId, SDKConsts.NET_DVR_CLEAR_ACS_PARAM,
                clearPackPointer,
                (uint)Marshal.SizeOf(typeof(NET_DVR_ACS_PARAM_TYPE))) != 0;
            Marshal.FreeHGlobal(clearPackPointer);
            return result;
        }

    }

}
