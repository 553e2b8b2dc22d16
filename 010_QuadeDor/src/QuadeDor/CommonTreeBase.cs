/*
 * Base for tree nodes that run commands asynchronously and report their state to the core.
 * onMessage allows one running command per action and wraps the overridable onMessageAsync in
 * started, done and fail events, naming each command from a parameter or a resource string. A
 * node's state is a sorted set of strings. A single alarm state overrides it in SetState messages,
 * and the state methods are synchronized on the instance.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
    internal abstract class CommonTreeBase : TreeBase
    {
        private string[] _state;
        private string _alarmState;
        protected Root Root { get { return this as Root ?? GetParent<Root>(); } }
        protected SprParser SPR { get { return SprParser.Get(); } }

        /// <summary>
        /// Commands that are running, keyed by action; a second message with the same action is
        /// refused until the first one ends.
        /// </summary>
        protected readonly ConcurrentDictionary<string, Msg> _cmds = new ConcurrentDictionary<string, Msg>();

        protected CommonTreeBase(string id, CreateChildDelegate creator)
            : base(id, creator, false, false)
        {

        }

        protected CommonTreeBase(Msg parms)
            : base(parms)
        {

        }

        protected override void onInit(Msg message)
        {
            base.onInit(message);

            // initial_state is a plus-separated list such as ONLINE+ARMED; empty pieces are
            // dropped, and UpdateState turns an empty list into UNKNOWN.
            var initialState = message.GetParam("initial_state").Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
            UpdateState(initialState);
        }

        /// <summary>
        /// Exceptions from onMessageAsync are caught here because an async void method has no task
        /// through which a caller could observe them.
        /// </summary>
        protected override async void onMessage(Msg message)
        {
            base.onMessage(message);

            if (!_cmds.TryAdd(message.Action, message))
            {
                sendCmdEvent("COMMAND_IN_PROGRESS", message);
                return;
            }
            Exception error = null;
            try
            {
                sendCmdEvent("COMMAND_STARTED", message);
                await onMessageAsync(message);
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                // Frees the action for the next command even after a failure, and before its end
                // is told, so the core may send it again at once.
                _cmds.TryRemove(message.Action, out message);
            }
            // The end event is sent after the finally block; on failure it carries the first line
            // of the exception message.
            sendCmdEvent(error == null ? "COMMAND_DONE" : "COMMAND_FAIL", message, error);
        }

        protected virtual Task onMessageAsync(Msg message)
        {
            return Task.FromResult(0);
        }

        private void sendCmdEvent(string action, Msg message, Exception exception = null)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            if (message == null)
                throw new ArgumentNullException("message");

            var cmd_name = message.GetParam("_cmd_name");
            if (string.IsNullOrEmpty(cmd_name))
            {
                cmd_name = run.Properties.Resources.ResourceManager.GetString("CMD_" + message.Action);
            }
            // When neither the parameter nor the resource gives a name, the command runs without
            // sending any events.
            if (!string.IsNullOrWhiteSpace(cmd_name))
            {
                var desc = new StringBuilder(cmd_name);
                if (exception != null)
                {
                    using (StringReader reader = new StringReader(exception.Message))
                    {
                        desc.AppendFormat(": {0}", reader.ReadLine());
                    }
                }

                SendMessage(action, desc.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void SetAlarmState(string state)
        {
            if (_alarmState != state)
            {
                _alarmState = state;

                SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, new string[] { state }));
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void UnsetAlarmState(string state)
        {
            // Only the alarm that is currently set is cleared; a different name leaves it in
            // place.
            if (_alarmState == state)
            {
                _alarmState = null;

                SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, _state));
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void ClearAlarmState()
        {
            if (_alarmState != null)
            {
                _alarmState = null;

                SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, _state));
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void UpdateState(params string[] state)
        {
            // Blank entries are dropped and the rest are sorted, so order does not affect the
            // comparison below: [B, "", A] becomes [A, B], and null or all-blank input becomes
            // [UNKNOWN].
            state = (state ?? new string[0]).Where(s => !string.IsNullOrWhiteSpace(s)).OrderBy(s => s).DefaultIfEmpty("UNKNOWN").ToArray();

            if (_state == null || !_state.SequenceEqual(state))
            {
                _state = state;
                // While an alarm is set, it is reported in place of the new state, which is still
                // stored and is sent again once the alarm is cleared.
                SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, _alarmState != null ? new string[] { _alarmState } : state));
            }
        }
    }
}
