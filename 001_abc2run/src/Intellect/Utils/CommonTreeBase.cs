/*
 * Maps the tree's init, parameter, disable, delete and release callbacks onto three simpler hooks.
 * It also adds helpers for sending event and state messages under this object's CoreType and
 * CoreId.
 */
using System;
using System.Linq;
using DRAREREX.Misc;
using JaldeRen;

namespace abc_2_run.Intellect.Utils
{
    abstract class CommonTreeBase : TreeBase
    {
        protected Boolean _isInitialized { get; private set; }

        internal CommonTreeBase(string id, CreateChildDelegate createChild, bool deleteOnDisable = true) : base(id, createChild, deleteOnDisable) { }
        internal CommonTreeBase(Msg msg) : base(msg) { }

        /// <summary>
        /// onFirstInit runs before the first onParamsChanged. The flag is set only after it
        /// returns, so if it throws, the next init tries it again.
        /// </summary>
        protected override void onInit(Msg message)
        {
            if (!_isInitialized)
            {
                onFirstInit(message);
                _isInitialized = true;
            }

            onParamsChanged();
        }

        protected override void onSetParams(Msg oldParams)
        {
            onParamsChanged();
        }

        protected override void onDisable()
        {
            onDisableDeleteOrRelease();
        }

        protected override void onDelete()
        {
            onDisableDeleteOrRelease();
        }

        /// <summary>
        /// The hook runs before base.Release. It can run more than once for one object, such as
        /// after onDisable and then Release; detaching an event handler that is no longer attached
        /// changes nothing.
        /// </summary>
        public override void Release()
        {
            onDisableDeleteOrRelease();

            base.Release();
        }

        protected virtual void onFirstInit(Msg msg) { }
        protected virtual void onParamsChanged() { }
        protected virtual void onDisableDeleteOrRelease() { }

        protected virtual void sendEventMessage(String action, String param0 = null)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            // param0 is added only when given, so a message without detail has no param0 at all.
            Msg msg = new Msg(CoreType, CoreId, action);
            if (param0 != null)
                msg.SetParam("param0", param0);

            SendMessage(msg);
        }

        protected virtual void sendSetState(ObjectState state)
        {
            if (state == null)
                throw new ArgumentNullException("state");

            SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, state.ToArray()));
        }
    }
}
