/*
 * Writes the parameters of one alarm output. The stored NET_DVR_ALARMOUT_PARAM is marshalled into
 * unmanaged memory, sent with NET_DVR_SET_ALARMOUT_PARAM and the output number as channel, and
 * released afterwards.
 */
using System;
using QuadeDor;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class SetOutputConfig : SDKAction
    {
        int _outputNumber;
        NET_DVR_ALARMOUT_PARAM _cfg;

        internal SetOutputConfig(IActionInitiator initiator, int outputNumber, NET_DVR_ALARMOUT_PARAM cfg, string echo = "")
            : base(initiator, TransportAction.SetOutputConfig, echo)
        {
            _outputNumber = outputNumber;
            _cfg = cfg;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ptrOutputCfg = MarshalUtils.GetStructurePtr(ref _cfg);
            // Unlike SetInputConfig, no initiator-specific offset is applied. The output number is
            // sent as given, and the length comes from _cfg.dwSize.
            bool ret = DalvaTo.NET_DVR_SetDVRConfig(userId,
                                           SDKConsts.NET_DVR_SET_ALARMOUT_PARAM,
                                           _outputNumber,
                                           ptrOutputCfg,
                                           _cfg.dwSize);
            // Freed only once the SDK call has returned.
            Marshal.FreeHGlobal(ptrOutputCfg);

            return ret;
        }
    }
}
