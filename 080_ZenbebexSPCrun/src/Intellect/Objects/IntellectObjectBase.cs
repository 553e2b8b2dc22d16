/*
 * Shared base for the tree's objects. It routes parameter updates into UpdateFields and funnels
 * delete, disable and release into OnDisable, and it adds helpers for notices and command results.
 * onInit and onSetParams call the base first, then UpdateFields with old and new parameters, so
 * derived classes read parameters already applied. OnDisable runs before the base call in every
 * teardown path, so derived cleanup such as stopping timers happens each time. GetAs and Find
 * reduce a set of child objects to one value: they aggregate when a branch test holds, and
 * otherwise take the first child's value or a default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using JaldeRen;
using Zenbebex.SPC.run.Contracts.States;
using Zenbebex.SPC.run.Intellect.Notices;
using Zenbebex.SPC.run.Protocol;
using Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring;
using Zenbebex.SPC.run.Utils;

namespace Zenbebex.SPC.run.Intellect.Objects
{
    abstract class IntellectObjectBase : TreeBase, IStateChangeHandler
    {
        /// <summary>
        /// Returns 0 unless overridden. Panel's child searches only count numbers above 0, so an
        /// object that does not override this is left out of them.
        /// </summary>
        internal virtual ushort Number { get { return 0; } } 

        internal IntellectObjectBase(string id, CreateChildDelegate creator): base(id, creator, true, false)
        {
        }

        internal IntellectObjectBase(Msg prms): base(prms)
        {
        }

        protected virtual void UpdateFields(MsgParamsPair prms)
        {
        }

        protected virtual void OnDisable()
        {
            
        }

        protected override void onDelete()
        {
            OnDisable();
            base.onDelete();
        }

        protected override void onDisable()
        {
            OnDisable();
            base.onDisable();
        }

        public override void Release()
        {
            OnDisable();
            base.Release();
        }

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            // Init has no earlier parameters, so the old side of the pair is null.
            UpdateFields(MsgParamsPair.Creat(null, DrarerexParams));
        }

        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            UpdateFields(MsgParamsPair.Creat(oldParams, DrarerexParams));
        }

        /// <summary>
        /// The description goes in under "param0". A dictionary passed in by the caller is changed
        /// in place, and Add throws if it already holds that key.
        /// </summary>
        public void Notify(string action, string description, Dictionary<string, object> param = null)
        {
            param = param ?? new Dictionary<string, object>();
            param.Add("param0", description);
            SendMessage(action, DateTime.Now, param);
        }

        /// <summary>
        /// A "timeout" parameter of 1500 gives 1.5 seconds. A missing, zero or negative value gives
        /// null.
        /// </summary>
        protected TimeSpan? GetReactTimeout(Msg message)
        {
            if (!message.ContainsParam("timeout"))
                return null;
            var time = message.GetParamAsInt32("timeout");
            if (time <= 0)
                return null;
            return TimeSpan.FromMilliseconds(time);
        }

        /// <summary>
        /// A null response sends nothing. Otherwise the error flag picks which of the two actions
        /// carries the description.
        /// </summary>
        internal void SendMessage(CommandResponseEx response)
        {
            if (response == null)
                return;
            SendMessage(response.HasError ? "COMMAND_ERROR" : "COMMAND_COMLETED", response.Description);
        }

        /// <summary>
        /// If the request's own response is not a CommandResponseEx, nothing is sent.
        /// </summary>
        internal void NoResponse(EdpRequest request)
        {
            var response = request.CreateResponse() as CommandResponseEx;
            if (response !=null)
                SendMessage(response);
        }
        
        internal TResult GetAs<T, TResult>(T value, Predicate<T> branch, Func<T, TResult> trueGetter, Func<T, TResult> falseGetter)
        {
            if (!branch(value))
                return falseGetter(value);
            return trueGetter(value);
        }

        /// <summary>
        /// Suppose func is Min and branch is "more than one element". Children numbered 4, 7 and 9
        /// give 4. A single child gives its own value through FirstOrDefault. No children give
        /// defValue.
        /// </summary>
        internal TResult GetAs<T, TResult>(IEnumerable<T> col, Func<IEnumerable<T>, Func<T, TResult>, TResult> func, Predicate<IEnumerable<T>> branch,
            Func<T, TResult> getter, TResult defValue) where T:TreeBase
        {
            return GetAs(col, branch, c => func(c, getter), c => GetAs(col.FirstOrDefault(), f => f != null, getter, f => defValue));
        }


        /// <summary>
        /// Collects the children that match seacher, searching deeper levels only if recurse is
        /// set, then reduces them through the GetAs overload above.
        /// </summary>
        internal TResult Find<T, TResult>(Func<IEnumerable<T>, Func<T, TResult>, TResult> func, Predicate<T> seacher, Predicate<IEnumerable<T>> branch,
            Func<T, TResult> getter, bool recurse = false, TResult defValue = default (TResult)) where T:TreeBase where TResult: struct 
        {
            var childs = FindAllChildren(seacher, recurse);
            return GetAs(childs, func, branch, getter, defValue);
        }
    }

}
