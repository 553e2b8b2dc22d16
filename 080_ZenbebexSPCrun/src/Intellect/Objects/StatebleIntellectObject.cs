/*
 * Holds a typed state and sends a set-state message whenever it changes; the message text comes
 * from the derived OnStateChangedMsg.
 */
using DRAREREX.Misc;
using JaldeRen;

namespace Zenbebex.SPC.run.Intellect.Objects
{
    abstract class StatebleIntellectObject<T> : IntellectObjectBase
    {
        internal StatebleIntellectObject(string id, CreateChildDelegate creator) : base(id, creator)
        {
        }

        internal StatebleIntellectObject(Msg prms) : base(prms)
        {
        }

        private T _state;

        internal virtual T State
        {
            get { return _state; }
            set
            {
                // Assigning an equal value sends nothing. The field is updated before
                // OnStateChangedMsg runs, so State already reads the new value inside it.
                if (!_state.Equals(value))
                {
                    var oldValue = _state;
                    _state = value;
                    TreeBase.SendMessage(
                        CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, OnStateChangedMsg(oldValue, value)));
                }
            }
        }

        protected abstract string OnStateChangedMsg(T oldValue, T newValue);
    }
}
