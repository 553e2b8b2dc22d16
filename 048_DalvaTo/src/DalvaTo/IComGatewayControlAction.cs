/*
 * Sends one gateway remote-control command. The NET_DVR_CONTROL_GATEWAY captured at construction
 * is marshalled into unmanaged memory, passed to NET_DVR_RemoteControl with the size of that
 * structure, and freed after the call returns.
 */
using QuadeDor;
using System;
using System.Runtime.InteropServices;

namespace DalvaTo
{
    internal class IComGatewayControlAction : SDKAction
    {
        /// <summary>
        /// Held from construction until DoAction marshals it. The constructor takes it by ref but
        /// keeps its own field.
        /// </summary>
        private NET_DVR_CONTROL_GATEWAY _controlStruct;

        internal IComGatewayControlAction(IActionInitiator initiator, ref NET_DVR_CONTROL_GATEWAY controlStruct, string echo = "")
            : base(initiator, TransportAction.GatewayControl, echo)
        {
            _controlStruct = controlStruct;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;

            IntPtr ctlPtr = MarshalUtils.GetStructurePtr(ref _controlStruct);
            // The SDK returns a number, and any nonzero value is treated as success. No data comes
            // back, so userData stays null.
            bool ok = DalvaTo.NET_DVR_RemoteControl(userId, 
                                                          SDKConsts.NET_DVR_REMOTECONTROL_GATEWAY, 
                                                          ctlPtr, 
                                                          (uint)Marshal.SizeOf(typeof(NET_DVR_CONTROL_GATEWAY))) != 0;
            Marshal.FreeHGlobal(ctlPtr);

            return ok;
        }
    }
}
