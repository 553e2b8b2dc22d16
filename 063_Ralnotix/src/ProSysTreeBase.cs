using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;
using log4net;
using Ralnotix.Communication;

namespace Ralnotix
{
    /// <summary>
    /// Base of the panel and its partitions and zones: the object's number, its panel, the
    /// reactions from the core handed to OnReactAsync, and the panel's status letters turned into
    /// the object's state.
    /// </summary>
    abstract class ProSysTreeBase : TreeBase
    {
        private string[] _state;

        protected ILog Log { get; private set; }

        /// <summary>The number on the panel: the last part of the id "&lt;panel&gt;.&lt;n&gt;"; 0 for the panel.</summary>
        internal int Number
        {
            get
            {
                int number;
                return int.TryParse(CoreId.Substring(CoreId.LastIndexOf('.') + 1), out number) ? number : 0;
            }
        }

        /// <summary>The panel this object belongs to (the panel itself for the panel).</summary>
        internal ProSys Panel => this as ProSys ?? GetParent<ProSys>();

        /// <summary>The status query, formatted with Number ("PSTT{0}").</summary>
        protected abstract string StatusCmdFmt { get; }

        /// <summary>The state while the status is not known.</summary>
        protected virtual string DefaultState => "UNKNOWN";

        protected ProSysTreeBase(Msg parms) : base(parms)
        {
            Log = LogManager.GetLogger(GetType());
        }

        protected override void onMessage(Msg message)
        {
            OnReactAsync(message).ContinueWith(t =>
            {
                var error = t.Exception.GetBaseException();
                Log.Error($"[{CoreId}] {message.Action} failed with {error.Message}", error);
                SendMessage("SYSTEM_MESSAGE", error.Message);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        protected virtual Task OnReactAsync(Msg react)
        {
            return Task.FromResult(0);
        }

        /// <summary>Reads the object's status from the panel. A refusal by the panel is reported and leaves the state as it is.</summary>
        internal async Task QueryStatusAsync(Transport transport, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            try
            {
                UpdateStatus(await transport.ReadAsync<string>(string.Format(StatusCmdFmt, Number)));
            }
            catch (RalnotixException rie)
            {
                Log.Warn($"[{CoreId}] status query failed with {rie.Message}", rie);
                SendMessage("SYSTEM_MESSAGE", string.Format(run.Properties.Resources.ErrorUnableToReadStatusFmt, rie.Message));
            }
        }

        /// <summary>The status letters from the panel; null when the status is unknown (no link).</summary>
        internal void UpdateStatus(string status)
        {
            var newState = status?.Select(statusToState).Where(s => s != null).Distinct().ToArray();
            onStateChanged(_state, newState);
            Log.Debug($"[{CoreId}] " + string.Format(run.Properties.Resources.MsgStatusReceived, status, string.Join("|", _state)));
        }

        /// <summary>The state a status letter stands for; null for none.</summary>
        protected virtual string statusToState(char status)
        {
            return char.IsWhiteSpace(status) ? null : status.ToString();
        }

        /// <summary>Sends the object's new state to the core when it differs; null is DefaultState.</summary>
        protected virtual void onStateChanged(string[] oldState, string[] newState)
        {
            var state = newState ?? new[] { DefaultState };
            if (_state != null && _state.SequenceEqual(state))
                return;
            _state = state;
            SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, state));
        }
    }
}
