// Missing from the part (written from its callers, in the shape of 021's StatesManager without
// its delay, which this part never configures): sends an object's state set to the core.
using DRAREREX.Misc;
using JaldeRen;

namespace MelsaNia.MelsaNiaRun.Objects
{
    internal class StatesManager
    {
        private static StatesManager _inst;
        private MessageSenderWrapper _messageSender;

        internal static StatesManager Inst
        {
            get { return _inst ?? (_inst = new StatesManager()); }
        }

        internal void Initialize(MessageSenderWrapper messageSender)
        {
            _messageSender = messageSender;
        }

        internal void UpdateState(string objectType, string objectId, string newState)
        {
            UpdateState(objectType, objectId, new[] { newState });
        }

        internal void UpdateState(string objectType, string objectId, string[] newStates)
        {
            Msg msg = CoreMessageHelper.GetSetStateMessage(objectType, objectId, newStates);
            _messageSender.SendEvent(msg);
        }
    }
}
