/*
 * Adds state tracking and message helpers to tree nodes: a node keeps its current state names,
 * compares a proposed set with them, and announces the set only when it changes.
 */
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
    internal class SNMPTreeBase : TreeBase
    {
        protected List<string> _currentStates;

        internal SNMPTreeBase(string id, CreateChildDelegate creator) : base(id, creator, true, false) { }

        internal SNMPTreeBase(Msg prms) : base(prms) { }

        protected override void onInit(Msg message)
        {
            _currentStates = new List<string>();
            if (message.ContainsParam("initial_state"))
            {
                // initial_state is split on '+' with empty pieces dropped, e.g. "STATE1++NORMAL"
                // gives STATE1 and NORMAL.
                _currentStates.AddRange(message.GetParam("initial_state").Split(new[] { '+' }, System.StringSplitOptions.RemoveEmptyEntries));
            }
        }

        internal bool CheckStatesEqual(List<string> states)
        {
            // A set comparison that ignores order and duplicates, so [A, B] equals [B, A, A].
            return states.Except(_currentStates).Count() == 0 && _currentStates.Except(states).Count() == 0;
        }

        protected void sendStates()
        {
            TreeBase.SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, _currentStates.ToArray()));
        }

        protected void compareAndSendNewStates(List<string> newStates)
        {
            if (!CheckStatesEqual(newStates))
            {
                // The caller's list is kept by reference as the new current states.
                _currentStates = newStates;
                sendStates();
            }
        }

        protected void sendSystemMessage(string param0)
        {
            sendMessage("SYSTEM_MESSAGE", param0);
        }

        protected void sendMessage(string action, string param0 = "")
        {
            Msg sendMsg = new Msg(CoreType, CoreId, action);
            // An empty param0 leaves the parameter out entirely.
            if (!string.IsNullOrEmpty(param0))
            {
                sendMsg.SetParam("param0", param0);
            }
            TreeBase.SendMessage(sendMsg);
        }

        public override void Release() { }
    }
}
