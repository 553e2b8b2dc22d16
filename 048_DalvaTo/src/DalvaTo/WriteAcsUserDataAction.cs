/*
 * Writes one card record over a remote configuration session: it opens the session with a one-card
 * condition, sends the stored NET_DVR_CARD_CFG_V50, and waits up to ten seconds for the SDKAction
 * callback to signal resetEvent before stopping the session.
 */
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class WriteAcsUserDataAction : SDKAction
    {
        private NET_DVR_CARD_CFG_V50 _config; 

        internal WriteAcsUserDataAction(IActionInitiator initiator, ref NET_DVR_CARD_CFG_V50 config, string echo = "") :
            base(initiator, TransportAction.WritePerson, echo)
        {
             _config = config;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            NET_DVR_CARD_CFG_COND cardCfgCond;
            MarshalUtils.GetSizedStruct(out cardCfgCond);
            cardCfgCond.byCheckCardNo = ByteToBoolEnum.YES;
            cardCfgCond.dwCardNum = 1;
            IntPtr cardCfgCondPtr = MarshalUtils.GetStructurePtr(ref cardCfgCond);

            // in case the semaphore is not required, this could be a lambda expression
            var callbackLocal = new DalvaTo.fRemoteConfigCallback(callback);
            int sessionId = DalvaTo.NET_DVR_StartRemoteConfig(userId, (uint)DalvaTo.NET_SDK_CONFIG_NUMS.NET_DVR_SET_CARD_CFG_V50, cardCfgCondPtr, cardCfgCond.dwSize, callbackLocal, IntPtr.Zero);
            // A session id of -1 means the session did not open; only the condition buffer exists
            // at this point, so only it is freed.
            if (sessionId == -1)
            {
                Marshal.FreeHGlobal(cardCfgCondPtr);
                return false;
            }

            IntPtr cardCfgDataPtr = MarshalUtils.GetStructurePtr(ref _config);
            byte[] dataBytes = new byte[_config.dwSize];
            Marshal.Copy(cardCfgDataPtr, dataBytes, 0, dataBytes.Length);

            int sendResult = DalvaTo.NET_DVR_SendRemoteConfig(sessionId, LongCfgSendDataTypesEnum.ACS_SEND_DATA, cardCfgDataPtr, _config.dwSize);
            // Success needs both a nonzero send result and the signal within ten seconds; since
            // setEventOnError stays false here, a FAILED status also ends in the timeout.
            if (!resetEvent.WaitOne(10 * 1000))
                sendResult = 0;
            DalvaTo.NET_DVR_StopRemoteConfig(sessionId);
            GC.KeepAlive(callbackLocal);

            // The buffers are freed only after the session is stopped, so they stay valid while it
            // is open.
            Marshal.FreeHGlobal(cardCfgCondPtr);
            Marshal.FreeHGlobal(cardCfgDataPtr);

            return sendResult != 0;
        }
    }
}
