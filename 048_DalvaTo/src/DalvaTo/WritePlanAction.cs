/*
 * Writes one card-right plan template with NET_DVR_SetDeviceConfig. DoAction passes the number and
 * template stored at construction to the static DoActionDirect, which can also be called without
 * building an action. DoActionDirect marshals the template and a condition holding the template
 * number, issues a single-item request with a uint-sized output buffer, and frees all three
 * unmanaged buffers before returning.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class WritePlanAction : SDKAction
    {
        private uint _number;
        private NET_DVR_PLAN_TEMPLATE _config;

        internal WritePlanAction(IActionInitiator initiator, uint number, NET_DVR_PLAN_TEMPLATE config, string echo = "")
            : base(initiator, TransportAction.WritePlan, echo)
        {
            _number = number;
            _config = config;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;
            // No data is returned to the caller, so userData stays null and only the boolean
            // matters.
            return DoActionDirect(userId, _number, ref _config);
        }

        /// <summary>
        /// sessionUserId is the login handle that DoAction passes in as userId. The config is taken
        /// by ref and marshalled as it stands, so its dwSize must already be set.
        /// </summary>
        internal static bool DoActionDirect(int sessionUserId, uint number, ref NET_DVR_PLAN_TEMPLATE config)
        {
            IntPtr confPtr = MarshalUtils.GetStructurePtr(ref config);

            NET_DVR_PLAN_TEMPLATE_COND Condition;
            // GetSizedStruct provides the condition, whose dwSize becomes the condition length.
            // Only the template number is filled in.
            MarshalUtils.GetSizedStruct<NET_DVR_PLAN_TEMPLATE_COND>(out Condition);
            Condition.dwPlanTemplateNumber = number;
            IntPtr condPtr = MarshalUtils.GetStructurePtr(ref Condition);

            // A uint-sized output buffer for the call. It is freed without being read, so only the
            // overall return value decides success.
            var uiOutPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(uint)));

            // The count of 1 matches the single condition and the single template passed with it.
            int status = DalvaTo.NET_DVR_SetDeviceConfig(sessionUserId,
                                                               SDKConsts.NET_DVR_SET_CARD_RIGHT_PLAN_TEMPLATE_V50,
                                                               1,
                                                               condPtr,
                                                               Condition.dwSize,
                                                               uiOutPtr,
                                                               confPtr,
                                                               config.dwSize);

            // All three buffers are freed after the call, whatever its result.
            Marshal.FreeHGlobal(uiOutPtr);
            Marshal.FreeHGlobal(confPtr);
            Marshal.FreeHGlobal(condPtr);

            // Any nonzero status counts as success. For example, 0 returns false.
            return status != 0;
        }
    }
}
