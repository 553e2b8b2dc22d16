/*
 * Sends one gateway control command for a given gateway number to the device behind the session
 * user id, counting a nonzero return from NET_DVR_ControlGateway as success.
 */
namespace DalvaTo
{
    internal class GatewayControlAction : SDKAction
    {
        private SDKGatewayNumberEnum _gatewayNumber;
        private SDKGatewayCtrlCmdEnum _command;

        internal GatewayControlAction(IActionInitiator initiator, SDKGatewayNumberEnum gatewayNumber, SDKGatewayCtrlCmdEnum command, string echo = "") :
            base(initiator, TransportAction.GatewayControl, echo)
        {
            _gatewayNumber = gatewayNumber;
            _command = command;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            // No data comes back from this call, so userData is always null.
            userData = null;
            return DalvaTo.NET_DVR_ControlGateway(userId, _gatewayNumber, _command) != 0;
        }
    }
}
