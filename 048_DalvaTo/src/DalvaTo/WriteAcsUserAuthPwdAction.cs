/*
 * Writes one card's password record over an SDK long-configuration session. It opens the session
 * with a condition for a single card, sends the stored NET_DVR_CARD_PASSWD_CFG, waits on
 * resetEvent for the callback, and then stops the session and frees both buffers.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class WriteAcsUserAuthPwdAction : SDKAction
    {
        NET_DVR_CARD_PASSWD_CFG _config;

        internal WriteAcsUserAuthPwdAction(IActionInitiator initiator, ref NET_DVR_CARD_PASSWD_CFG config, string echo = "")
            : base(initiator, TransportAction.WriteAuthPwd, echo)
        {
            _config = config;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            // GetSizedStruct supplies the condition, whose dwSize is the condition length. The
            // condition announces exactly one card and asks for card-number checking.
            NET_DVR_CARD_CFG_COND condStruct;
            MarshalUtils.GetSizedStruct<NET_DVR_CARD_CFG_COND>(out condStruct);
            condStruct.byCheckCardNo = ByteToBoolEnum.YES;
            condStruct.dwCardNum = 1;

            IntPtr condPtr = MarshalUtils.GetStructurePtr(ref condStruct);
            int handle = DalvaTo.NET_DVR_StartRemoteConfig(userId, SDKConsts.NET_DVR_SET_CARD_PASSWD_CFG, condPtr, condStruct.dwSize, callback, IntPtr.Zero);

            // -1 means the session did not open. Only the condition buffer exists at this point,
            // so only that buffer is freed.
            if (handle == -1)
            {
                Marshal.FreeHGlobal(condPtr);
                return false;
            }

            IntPtr ptrConfig = MarshalUtils.GetStructurePtr(ref _config);
            int result = DalvaTo.NET_DVR_SendRemoteConfig(handle, LongCfgSendDataTypesEnum.ACS_SEND_DATA, ptrConfig, _config.dwSize);

            // Waits up to 10 seconds, 10000 ms, for the callback. On a timeout, result is forced
            // to 0 so the action fails even if the send returned nonzero.
            if (!resetEvent.WaitOne(10000))
            {
                result = 0;
            }

            // The session is stopped before the buffers are freed, once the send has finished or
            // timed out.
            DalvaTo.NET_DVR_StopRemoteConfig(handle);

            Marshal.FreeHGlobal(condPtr);
            Marshal.FreeHGlobal(ptrConfig);

            return result != 0;
        }
    }
}
