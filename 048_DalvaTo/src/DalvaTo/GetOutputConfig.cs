/*
 * Reads the parameters of one alarm output by number. NET_DVR_GetDVRConfig fills an unmanaged
 * buffer the size of NET_DVR_ALARMOUT_PARAM, which is copied into userData and freed.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class GetOutputConfig : SDKAction
    {
        /// <summary>
        /// Passed unchanged as the channel argument.
        /// </summary>
        private int _outputNumber;

        internal GetOutputConfig(IActionInitiator initiator, int outputNumber, string echo = "")
            : base(initiator, TransportAction.GetOutputConfig, echo)
        {
            _outputNumber = outputNumber;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ptrOutputCfg = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NET_DVR_ALARMOUT_PARAM)));
            uint pRetLen = 0;
            // The command is a bare number here, not an SDKConsts name. SetOutputConfig uses the
            // named NET_DVR_SET_ALARMOUT_PARAM instead.
            bool ret = DalvaTo.NET_DVR_GetDVRConfig(userId,
                                           1185,
                                           _outputNumber,
                                           ptrOutputCfg,
                                           (uint)Marshal.SizeOf(typeof(NET_DVR_ALARMOUT_PARAM)),
                                           ref pRetLen);
            // Must run before the buffer is freed. Callers check the returned boolean before using
            // userData.
            userData = MarshalUtils.GetStructure<NET_DVR_ALARMOUT_PARAM>(ptrOutputCfg);
            Marshal.FreeHGlobal(ptrOutputCfg);

            return ret;
        }
    }
}
