using DRAREREX.Misc;

namespace QuadeDor
{
    /// <summary>A controller of the web service, mirrored by SyncManager; its service token in "token".</summary>
    internal class Device : CommonTreeBase
    {
        internal const string TYPE = "UPROX_DEVICE";

        internal Device(Msg parms) : base(parms)
        {
        }

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            Core.TokenIndex.Add(this);
        }

        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            Core.Notify();
        }

        protected override void onDelete()
        {
            foreach (var door in FindAllChildren<Door>(true))
                Core.TokenIndex.Remove(door);
            Core.TokenIndex.Remove(this);
            base.onDelete();
        }
    }

    /// <summary>A door of a controller of the web service, mirrored by SyncManager; its service token in "token".</summary>
    internal class Door : CommonTreeBase
    {
        internal const string TYPE = "UPROX_DOOR";

        internal Door(Msg parms) : base(parms)
        {
        }

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            Core.TokenIndex.Add(this);
        }

        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            Core.Notify();
        }

        protected override void onDelete()
        {
            Core.TokenIndex.Remove(this);
            base.onDelete();
        }
    }
}
