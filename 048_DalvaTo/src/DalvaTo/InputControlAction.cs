/*
 * Arms or disarms one alarm input of an alarm host by flagging only that input in a 512-entry
 * selection array; ARMED selects the setup call, any other state selects the close call, and a
 * nonzero return counts as success.
 */
namespace DalvaTo
{
    internal class InputControlAction : SDKAction
    {
        private int _inputIndex;
        private ByteToArmDisarm _stateToSet;

        internal InputControlAction(IActionInitiator initiator, int inputIndex, ByteToArmDisarm stateToSet, string echo = "") :
            base(initiator, TransportAction.InputControl, echo)
        {
            _inputIndex = inputIndex;
            _stateToSet = stateToSet;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;
            var setupData = new NET_DVR_ALARMIN_SETUP()
            {
                byAssiciateAlarmIn = new ByteToBoolEnum[512],
                byRes = new byte[100]
            };
            // _inputIndex must lie in 0 to 511, otherwise an IndexOutOfRangeException is thrown
            // before any SDK call.
            setupData.byAssiciateAlarmIn[_inputIndex] = ByteToBoolEnum.YES;

            return _stateToSet == ByteToArmDisarm.ARMED ?
                DalvaTo.NET_DVR_AlarmHostSetupAlarmChan(userId, ref setupData) != 0 :
                DalvaTo.NET_DVR_AlarmHostCloseAlarmChan(userId, ref setupData) != 0;
        }
    }
}
