/*
 * Runs a caller-supplied delegate as an SDK action, passing it the stored parameter and the
 * session user id; the delegate's return value is the action result, and userData is always null.
 */
namespace DalvaTo
{
    internal class ISAPICustomRoutineAction<T> : SDKAction
    {
        internal delegate bool ActionDelegate(T parameter, int sessionUserId);

        private readonly T _parameter;
        private readonly ActionDelegate _actionDelegate;

        internal ISAPICustomRoutineAction(IActionInitiator initiator, T parameter, ActionDelegate actiondelegate) :
            base(initiator, TransportAction.ISAPICustomRoutine, string.Empty)
        {
            _parameter = parameter;
            _actionDelegate = actiondelegate;
        }

        internal override bool DoAction(int userId, out object userData)
        {
            userData = null;
            return _actionDelegate.Invoke(_parameter, userId);
        }
    }
}
