/*
 * Reads the parameters of one alarm input. The input number becomes the channel of a
 * NET_DVR_GET_ALARMIN_PARAM_V50 request, the SDK fills an unmanaged buffer of the matching size,
 * and the buffer is copied into userData and released.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class GetInputConfig : SDKAction
    {
        /// <summary>
        /// Used as given. SetInputConfig adds one to its own input number for K1T605XF initiators,
        /// but this read does not.
        /// </summary>
        private int _inputNumber;

        internal GetInputConfig(IActionInitiator initiator, int inputNumber, string echo = "")
            : base(initiator, TransportAction.GetInputConfig, echo)
        {
            _inputNumber = inputNumber;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ptrInCfg = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_DVR_ALARMIN_PARAM_V50)));
            uint pRetLen = 0;
            bool ret = DalvaTo.NET_DVR_GetDVRConfig(userId,
                                           SDKConsts.NET_DVR_GET_ALARMIN_PARAM_V50,
                                           _inputNumber,
                                           ptrInCfg,
                                           (uint)Marshal.SizeOf(typeof(NET_DVR_ALARMIN_PARAM_V50)),
                                           ref pRetLen);
            // Copied into a managed NET_DVR_ALARMIN_PARAM_V50 before the buffer is released,
            // because reading after FreeHGlobal would touch freed memory.
            userData = MarshalUtils.GetStructure<NET_DVR_ALARMIN_PARAM_V50>(ptrInCfg);
            Marshal.FreeHGlobal(ptrInCfg);

            return ret;
        }
    }
}
