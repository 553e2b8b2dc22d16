using DRAREREX.Misc;

namespace QuadeDor
{
    abstract class DeviceChildBase : ElrevexLinkedTreeBase
    {
        protected internal int ElrevexDeviceID { get; protected set; }
        protected internal int ElrevexSubDeviceID { get; protected set; }

        internal DeviceChildBase(Msg prms) : base(prms) { }

        protected abstract void updateElrevexIDs(Msg message);

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            updateElrevexIDs(message);
        }

        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            updateElrevexIDs(DrarerexParams);
        }
    }
}
