using System.Collections.Generic;
using SharpHandlers;

namespace CyrovexEw2.CyrovexEw2Run.Objects {
    internal enum LinkState {
        UNKNOWN,
        LINK_SET,
        LINK_LOST,
    }

    /// <summary>
    /// A reader or output of a controller: its core object (type, id, "_number" from its
    /// parameters) and the state it shows in the core.
    /// </summary>
    internal abstract class BaseChild {
        private DRAREREX.Misc.Msg _parameters;

        internal IMessageSender MessageSender { get; set; }
        internal string IntellectId { get; private set; }
        internal string IntellectType { get; private set; }
        internal int Number { get; private set; }
        internal LinkState State { get; private set; }

        internal DRAREREX.Misc.Msg Parameters {
            get { return _parameters; }
            set {
                _parameters = value;
                IntellectId = value.SourceId;
                IntellectType = value.SourceType;
                Number = value.GetParamAsInt32("_number");
            }
        }

        /// <summary>Sends the state when it changes, or always with force.</summary>
        internal void UpdateState(LinkState state, bool force) {
            if (!force && state == State) {
                return;
            }
            State = state;
            SendState();
        }

        protected virtual IEnumerable<string> GetStates() {
            yield return State.ToString();
        }

        protected void SendState() {
            if (MessageSender == null || IntellectId == null) {
                return;
            }
            var msg = JaldeRen.CoreMessageHelper.GetSetStateMessage(IntellectType, IntellectId, new List<string>(GetStates()).ToArray());
            CyrovexEw2.Program.Log.Info("Send event " + msg);
            MessageSender.SendMsg(ref msg);
        }

        public override string ToString() {
            return string.Format("{0} {1} ({2})", IntellectType, Number, IntellectId);
        }
    }

    internal class Output : BaseChild {
    }

    /// <summary>A reader (door side); its alarm and door flags are shown in its state.</summary>
    internal class Reader : BaseChild {
        private bool _burglary, _hold, _tamper, _unlocked;

        internal bool Burglary { get { return _burglary; } set { set(ref _burglary, value); } }
        internal bool Hold { get { return _hold; } set { set(ref _hold, value); } }
        internal bool Tamper { get { return _tamper; } set { set(ref _tamper, value); } }
        internal bool Unlocked { get { return _unlocked; } set { set(ref _unlocked, value); } }

        private void set(ref bool flag, bool value) {
            if (flag != value) {
                flag = value;
                SendState();
            }
        }

        protected override IEnumerable<string> GetStates() {
            yield return State.ToString();
            if (_unlocked) yield return "UNLOCKED";
            if (_burglary) yield return "BURGLARY";
            if (_hold) yield return "HOLD";
            if (_tamper) yield return "TAMPER";
        }
    }
}
