/*
 * Writes the parameters of one alarm input. The constructor fixes the input number, shifting it up
 * by one for K1T605XF initiators. DoAction then marshals the NET_DVR_ALARMIN_PARAM_V50 and sends
 * it with NET_DVR_SET_ALARMIN_PARAM_V50.
 */
using System;
using QuadeDor;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class SetInputConfig : SDKAction
    {
        int _inputNumber;
        NET_DVR_ALARMIN_PARAM_V50 _cfg;

        internal SetInputConfig(IActionInitiator initiator, int inputNumber, NET_DVR_ALARMIN_PARAM_V50 cfg, string echo = "")
            : base(initiator, TransportAction.SetInputConfig, echo)
        {
            _inputNumber = inputNumber;

            // For a K1T605XF initiator the number sent is one higher than requested. For example,
            // input 3 goes to the device as 4.
            if (initiator is K1T605XF)
            {
                _inputNumber++;
            }

            _cfg = cfg;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ptrOutputCfg = MarshalUtils.GetStructurePtr(ref _cfg);

            // The length is _cfg.dwSize, so the caller must set that field. The pointer's name
            // mentions output, but it holds the input structure.
            bool ret = DalvaTo.NET_DVR_SetDVRConfig(userId,
                                           SDKConsts.NET_DVR_SET_ALARMIN_PARAM_V50,
                                           _inputNumber,
                                           ptrOutputCfg,
                                           _cfg.dwSize);
            Marshal.FreeHGlobal(ptrOutputCfg);

            return ret;
        }
    }
}
