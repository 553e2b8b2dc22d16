/*
 * Writes one week plan configuration to the device. DoAction passes the stored number and config
 * to the static DoActionDirect, which can also be called with just a session user id and no action
 * object.
 */
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class WriteWeekAction : SDKAction
    {
        private uint _number;
        private NET_DVR_WEEK_PLAN_CFG _config;

        internal WriteWeekAction(IActionInitiator initiator, uint number, NET_DVR_WEEK_PLAN_CFG config, string echo = "") :
            base(initiator, TransportAction.WriteWeek, echo)
        {
            _number = number;
            _config = config;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;
            return DoActionDirect(userId, _number, ref _config);
        }

        internal static bool DoActionDirect(int sessionUserId, uint number, ref NET_DVR_WEEK_PLAN_CFG config)
        {
            IntPtr configPtr = MarshalUtils.GetStructurePtr(ref config);

            NET_DVR_WEEK_PLAN_COND condition;
            MarshalUtils.GetSizedStruct(out condition);
            // The plan number goes into the condition and config into the data buffer, each
            // marshalled into its own unmanaged copy.
            condition.dwWeekPlanNumber = number;
            IntPtr conditionPtr = MarshalUtils.GetStructurePtr(ref condition);

            // A four-byte result buffer is passed with a count of 1 and freed unread, so success
            // rests only on a nonzero return value.
            IntPtr resultBuffer = Marshal.AllocHGlobal(sizeof(uint));
            int result = DalvaTo.NET_DVR_SetDeviceConfig(sessionUserId, (uint)DalvaTo.NET_SDK_CONFIG_NUMS.NET_DVR_SET_WEEK_PLAN_CFG, 1, conditionPtr, condition.dwSize, resultBuffer, configPtr, config.dwSize);
            Marshal.FreeHGlobal(resultBuffer);

            Marshal.FreeHGlobal(configPtr);
            Marshal.FreeHGlobal(conditionPtr);

            return result != 0;
        }
    }
}
