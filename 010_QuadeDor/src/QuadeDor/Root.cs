using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;
using QuadeDor.Protocol;
using QuadeDor.Utils;

namespace QuadeDor
{
    /// <summary>
    /// MELNONEX_ROOT: holds the directory (SPR) the controllers write to their devices, passes its changes on,
    /// and searches the network for controllers (SEARCH_DEVICES).
    /// </summary>
    internal class Root : CommonTreeBase
    {
        internal Root(string id, CreateChildDelegate creator)
            : base(id, creator)
        {
        }

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            SPR.ParseSPRConfig(message, "time_zones", "access_levels", "accounts", "departments", "holidays");
            SprHexCardIndex.Initialize(SPR);
        }

        protected override void onMessage(Msg message)
        {
            SPR.OnDynamic(message, MessageSender);
            base.onMessage(message);
        }

        protected override async Task onMessageAsync(Msg message)
        {
            if (message.Action != MelnonexReacts.SEARCH_DEVICES)
                return;

            // Devices already known by serial are left alone; each new one becomes a controller under the root.
            using (var runtime = MelnonexProtocol.Create(MelnonexProto.SDK).CreateRuntime())
            {
                var found = await runtime.SearchDevicesAsync(message.GetParam("search_ip"), message.GetParamAsInt32("search_time"));
                foreach (var info in found.GroupBy(i => i.Serial).Select(g => g.First()))
                {
                    if (FindFirstChild<Controller>(c => c.Serial == info.Serial, false) == null)
                        CreateObject(MelnonexObjects.AC_CONTROLLER, CoreId, info.ToDictionary());
                }
            }
        }
    }
}
