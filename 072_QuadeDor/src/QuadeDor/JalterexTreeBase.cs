/*
 * Base for tree objects here that adds a list of current state names and helpers for building and
 * sending messages. The state list is created in onInit from the optional initial_state parameter,
 * and compareAndSendNewState replaces it and publishes it. Release is overridden with an empty
 * body.
 */
using System;
using System.Collections.Generic;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
    internal abstract class JalterexTreeBase : TreeBase
    {
        protected List<string> _currentStates;

        internal JalterexTreeBase(string id, CreateChildDelegate creator) : base(id, creator, true, false)
        {
        }

        internal JalterexTreeBase(Msg prms) : base(prms)
        {
        }

        /// <summary>
        /// Sends only when the list is not exactly this one state: [A, B] with A is reduced to [A]
        /// and sent, while [A] with A sends nothing. Returns whether a message went out.
        /// </summary>
        protected bool compareAndSendNewState(string newState)
        {
            if (!_currentStates.Contains(newState) || _currentStates.Count != 1)
            {
                _currentStates = new List<string> { newState };
                SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, _currentStates.ToArray()));
                return true;
            }
            return false;
        }

        internal void SendSysMessage(string message)
        {
            SendMessage(new Msg(CoreType, CoreId, "SYSTEM_MESSAGE", string.Format("param0<{0}>", message)));
        }

        /// <summary>
        /// An empty or null param0 is left out of the message.
        /// </summary>
        protected void sendMessage(string action, string param0 = "")
        {
            Msg msg = new Msg(CoreType, CoreId, action);
            if (!string.IsNullOrEmpty(param0))
            {
                msg.SetParam("param0", param0);
            }
            SendMessage(msg);
        }

        protected override void onInit(Msg message)
        {
            _currentStates = new List<string>();
            if (message.ContainsParam("initial_state"))
            {
                // Splits on '+' and drops empty parts, e.g. "LINK_OK++ALARM" gives two states.
                _currentStates.AddRange(message.GetParam("initial_state").Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        public override void Release()
        {
        }
    }
}
