/*
 * Gives tree nodes shared access to the root's parser and API client, and runs each incoming
 * action as a tracked async task. onMessage marks the action busy in a dictionary, reports start,
 * success or error as system messages, and clears the mark when the task ends. Subclasses supply
 * the work by overriding onMessageAsync. UpdateState remembers the last state it sent so that
 * repeats are not sent again.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DRAREREX.Misc;
using Newtonsoft.Json;
using QuadeDor.run.Properties;
using QuadeDor.WebAPI;
using JaldeRen;

namespace QuadeDor
{
    abstract class CommonTreeBase : TreeBase
    {
        /// <summary>
        /// Returns the node itself when it is the Root; otherwise it returns the nearest Root
        /// ancestor. Spr and Api are read through it.
        /// </summary>
        internal Root Root
        {
            get 
            {
                // ReSharper disable once MergeConditionalExpression
                return this as Root ?? GetParent<Root>(); 
            }
        }
        internal SprParser Spr { get { return Root.Spr; } }
        internal WebAPIClient Api { get { return Root.Api; } }
        internal Core Core { get { return Core.Instance; } }
        internal int ObjectToken
        {
            get 
            {
                if (this is Root)
                    throw new InvalidOperationException("Root object is not supposed to have a token");
                return DrarerexParams.GetParamAsInt32("token");
            }
        }

        string[] _state = new string[0];
        /// <summary>
        /// Holds the running task for each action name. A key that is present marks that action as
        /// busy.
        /// </summary>
        readonly ConcurrentDictionary<string, Task> _reacts = new ConcurrentDictionary<string, Task>();

        protected CommonTreeBase(string id, CreateChildDelegate creator, bool deleteOnDisable = true, bool flatIdTree = false) :
            base(id, creator, deleteOnDisable, flatIdTree)
        {
        }

        protected CommonTreeBase(Msg parms) : base(parms)
        {
        }

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            // _state starts empty, so this first call always differs from it and sends a set-state
            // message.
            UpdateState("UNKNOWN");
        }

        protected sealed override async void onMessage(Msg message)
        {
            // Actions that start with SETUP or USER skip the busy check and may overlap an earlier
            // copy. For them, the indexer write below replaces the stored task.
            if (!message.Action.StartsWith("SETUP") && !message.Action.StartsWith("USER") && _reacts.ContainsKey(message.Action))
            {
                System.Diagnostics.Trace.TraceWarning("{0}:{1}:{2}:{3}", CoreType, CoreId, message.Action, "IGNORED");
                sendCmdName(Resources.WaitTaskFmt, message);
                return;
            }
            Exception error = null;
            try
            {
                sendCmdName(Resources.StartedTaskFmt, message);
                // The task is stored before it is awaited. A repeat of the same action that
                // arrives meanwhile finds the key and gets the wait message.
                await (_reacts[message.Action] = onMessageAsync(message, Root.Token));
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError("{0}:{1}:{2}:{3}", CoreType, CoreId, message.Action, e.Message);
                error = e;
            }
            finally
            {
                Task tmp;
                // Removed in finally, so a failed action can be sent again, and before its end is
                // told, so the core may send it again at once.
                _reacts.TryRemove(message.Action, out tmp);
            }
            sendCmdName(error == null ? Resources.SuccessTaskFmt : Resources.ErrorTaskFmt, message, error);
        }

        protected virtual Task onMessageAsync(Msg message, CancellationToken token)
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Sends nothing when the message carries no _react_description. Otherwise {0} is the
        /// description and {1} is the error text or null.
        /// </summary>
        void sendCmdName(string fmt, Msg react, Exception error = null)
        {
            var desc = react.GetParam("_react_description");
            if (!string.IsNullOrWhiteSpace(desc))
                SendMessage(MessageAction.SYSTEM_MESSAGE, string.Format(fmt, desc, error != null ? error.Message : null));
        }

        /// <summary>
        /// Compares element by element. UpdateState("A","B") after the same pair sends nothing; any
        /// change in a value or in length is stored and sent.
        /// </summary>
        internal void UpdateState(params string[] newState)
        {
            if (!_state.SequenceEqual(newState))
            {
                _state = newState;
                SendMessage(JaldeRen.CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, newState));
            }
        }
    }
}
