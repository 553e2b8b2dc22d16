/*
 * Sets one alarm host output to the requested state through NET_DVR_SetAlarmHostOut, passing index
 * and state unchanged and counting a nonzero return as success; userData is always null.
 */
namespace DalvaTo
{
    internal class OutputControlAction : SDKAction
    {
        private int _outputIndex;
        private OutputControlState _stateToSet;

        internal OutputControlAction(IActionInitiator initiator, int outputIndex, OutputControlState stateToSet, string echo = "") :
            base(initiator, TransportAction.OuptutControl, echo)
        {
            _outputIndex = outputIndex;
            _stateToSet = stateToSet;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;
            return DalvaTo.NET_DVR_SetAlarmHostOut(userId, _outputIndex, _stateToSet) != 0;
        }
    }
}
