using Valnotra.ValnotraRun.Objects.ProtocolDataTypes;

namespace Valnotra.ValnotraRun.Objects.Commands
{
    /// <summary>
    /// Sets an access point's state: {1: location, 2: state[, 3: duration, 4: identifier]}. A
    /// single unlock may name the side to pass (duration) and the person it is meant for.
    /// </summary>
    internal class SetPkdState : BaseCommand
    {
        /// <summary>Access point states as the controller reports and takes them (GET_PKD_STATE, events).</summary>
        internal enum AcpState : uint
        {
            Idle = 0,
            StableLocked = 1,
            StableUnlocked = 2,
            UnlockOnce = 3
        }

        private readonly uint _acpLocation;
        private readonly AcpState _state;
        private readonly uint? _duration;
        private readonly identifier_t _identifier;

        internal SetPkdState(uint acpLocation, AcpState state)
        {
            _acpLocation = acpLocation;
            _state = state;
        }

        internal SetPkdState(uint acpLocation, AcpState state, uint duration, identifier_t identifier)
            : this(acpLocation, state)
        {
            _duration = duration;
            _identifier = identifier;
        }

        protected override UalpApduCode Code
        {
            get { return UalpApduCode.RQ_SET_PKD_STATE; }
        }

        protected override UslRecord GetParam()
        {
            var r = new UslRecord();
            r.AddUint(1, _acpLocation);
            r.AddUint(2, (uint)_state);
            if (_duration.HasValue)
            {
                r.AddUint(3, _duration.Value);
            }
            if (_identifier != null)
            {
                r.Add(4, _identifier.ToUslRecord());
            }
            return r;
        }

        public override string ToString()
        {
            return string.Format("SetPkdState {0} {1}", _acpLocation, _state);
        }
    }

    /// <summary>Asks an access point's state: {1: location}; the answer is {1: location, 2: state}.</summary>
    internal class GetPkdState : BaseCommand
    {
        private readonly uint _acpLocation;

        internal GetPkdState(uint acpLocation)
        {
            _acpLocation = acpLocation;
        }

        protected override UalpApduCode Code
        {
            get { return UalpApduCode.RQ_GET_PKD_STATE; }
        }

        protected override UslRecord GetParam()
        {
            var r = new UslRecord();
            r.AddUint(1, _acpLocation);
            return r;
        }
    }
}
