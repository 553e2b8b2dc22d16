/*
 * Opens a remote configuration session that reads card records from the device, lets it run for a
 * fixed five seconds while reports arrive through the SDKAction callback, then stops it.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace DalvaTo
{
    internal class ReadAcsUserDataAction : SDKAction
    {
        private string _cardNumberString;

        internal ReadAcsUserDataAction(IActionInitiator initiator, string cardNumberString, string echo = "") :
            base(initiator, TransportAction.ReadPerson, echo)
        {
            _cardNumberString = cardNumberString;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;            

            NET_DVR_CARD_CFG_COND cardCfgCond;
            MarshalUtils.GetSizedStruct(out cardCfgCond);
            cardCfgCond.byCheckCardNo = ByteToBoolEnum.YES;
            cardCfgCond.dwCardNum = uint.MaxValue;

            IntPtr cardCfgCondPtr = MarshalUtils.GetStructurePtr(ref cardCfgCond);

            // in case the semaphore is not required, this could be a lambda expression
            var callbackLocal = new DalvaTo.fRemoteConfigCallback(callback);
            int sessionId = DalvaTo.NET_DVR_StartRemoteConfig(userId, (uint)DalvaTo.NET_SDK_CONFIG_NUMS.NET_DVR_GET_CARD_CFG_V50, cardCfgCondPtr, cardCfgCond.dwSize, callbackLocal, IntPtr.Zero);

            // The wait is a fixed sleep, not a wait on resetEvent, so the action always takes at
            // least five seconds, whatever the callback reports.
            Thread.Sleep(5000);

            DalvaTo.NET_DVR_StopRemoteConfig(sessionId);
            // KeepAlive keeps the callback delegate reachable until the session is stopped, since
            // the garbage collector cannot see a reference held by native code.
            GC.KeepAlive(callbackLocal);
            Marshal.FreeHGlobal(cardCfgCondPtr);

            return true;
        }
    }
}
