using System;
using System.Collections.Generic;

namespace CyrovexEw2.CyrovexEw2Run.Objects {
    /// <summary>
    /// One controller of the bus (CYROVEX_EW2_CONTROLLER): its address ("_address"), link and
    /// alarm state as shown in the core, its readers and outputs, and what the driver knows of its
    /// memory (card positions and schedules, kept in the core as "_cards" / "_schedules").
    /// </summary>
    internal class Controller {
        private readonly MessageSenderWrapper _sender;
        private DRAREREX.Misc.Msg _parameters;
        private byte _seq;

        internal Controller(DRAREREX.Misc.Msg react, MessageSenderWrapper sender) {
            _sender = sender;
            Parameters = react;
            Children = new List<BaseChild>();
            Memory = new ControllerMemory();
            Memory.Unpack(react.GetParam("_cards"), react.GetParam("_schedules"), react.GetParam("_max_card_position"));
            Memory.NeedUpdateIndexes = react.GetParamAsInt32("_need_update_index") == 1;
            LastIndexUpdateTime = DateTime.MinValue;
        }

        internal DRAREREX.Misc.Msg Parameters {
            get { return _parameters; }
            set {
                _parameters = value;
                IntellectId = value.SourceId;
                IntellectType = value.SourceType;
                Name = value.GetParam("name");
                Address = value.GetParamAsByte("_address");
            }
        }

        internal byte Address { get; private set; }
        internal string IntellectId { get; private set; }
        internal string IntellectType { get; private set; }
        internal string Name { get; private set; }
        internal LinkState State { get; private set; }
        internal DateTime LinkLostDt { get; private set; }
        internal DateTime LastIndexUpdateTime { get; set; }
        internal bool PowerSupply { get; private set; }
        internal bool Tamper { get; private set; }
        internal bool Fire { get; private set; }
        internal bool Locked { get; private set; }
        internal List<BaseChild> Children { get; private set; }
        internal ControllerMemory Memory { get; private set; }

        internal byte GetNewSeq() {
            return ++_seq;
        }

        /// <summary>
        /// A new link state is reported as an event (LINK_SET / LINK_LOST) and passed to the
        /// readers and outputs; any change, or force, sends the controller's state.
        /// </summary>
        internal void UpdateState(LinkState state, bool powerSupply, bool tamper, bool fire, bool locked, bool force) {
            bool linkChanged = state != State;
            if (!force && !linkChanged && powerSupply == PowerSupply && tamper == Tamper && fire == Fire && locked == Locked) {
                return;
            }
            State = state;
            PowerSupply = powerSupply;
            Tamper = tamper;
            Fire = fire;
            Locked = locked;
            if (linkChanged && state == LinkState.LINK_LOST) {
                LinkLostDt = DateTime.Now;
            }
            if (linkChanged && state != LinkState.UNKNOWN) {
                _sender.SendEvent(new DRAREREX.Misc.Msg(IntellectType, IntellectId, state.ToString()));
            }
            List<string> states = new List<string> { state.ToString() };
            if (powerSupply) states.Add("POWER_SUPPLY");
            if (tamper) states.Add("TAMPER");
            if (fire) states.Add("FIRE");
            if (locked) states.Add("LOCKED");
            _sender.SendEvent(JaldeRen.CoreMessageHelper.GetSetStateMessage(IntellectType, IntellectId, states.ToArray()));
            if (linkChanged || force) {
                Children.ForEach(child => child.UpdateState(state, force));
            }
        }

        public override string ToString() {
            return string.Format("{0} ({1}) address {2}", Name, IntellectId, Address);
        }
    }
}
