/*
 * Relay node that relies on its base class, fixing the number limit at 2 and reporting its state
 * as relays.
 */
namespace QuadeDor
{
    class ProxERelay : UniPassNumberedBase
    {
        public ProxERelay(DRAREREX.Misc.Msg prms)
            : base(prms)
        {
        }

        protected override byte maxNumber
        {
            get { return 2; }
        }

        protected override StateTypes stateType
        {
            get { return StateTypes.Relays; }
        }
    }
}
