/*
 * Root tree node that loads the shared SprParser directory (time zones, access levels, accounts,
 * departments, holidays) on init. It passes each message to SprParser.OnDynamic, whose events the
 * child servers handle. Releasing it releases every direct child before itself.
 */
using DRAREREX.Misc;
using Newtonsoft.Json.Linq;
using JaldeRen;


namespace QuadeDor
{
    internal class RalsalioRoot : TreeBase
    {
        internal SprParser SPR { get { return SprParser.Get(); } }

        internal RalsalioRoot(string id, CreateChildDelegate creator)
            : base(id, creator, false, true)
        { }

        protected override void onInit(Msg message)
        {
            base.onInit(message);

            SPR.ParseSPRConfig(message, "time_zones", "access_levels", "accounts", "departments", "holidays");
        }

        protected override void onMessage(Msg message)
        {
            base.onMessage(message);

            SPR.OnDynamic(message, MessageSender);
        }

        public override void Release()
        {
            FindAllChildren<TreeBase>(false).ForEach(c => c.Release());
            base.Release();
        }
    }
}
