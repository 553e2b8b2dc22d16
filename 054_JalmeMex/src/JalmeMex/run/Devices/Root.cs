using DRAREREX.Misc;
using JaldeRen;
using JalmeMex.run.DeviceFinder;
using JalmeMex.run.Transport;
using JalmeMex.run.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

namespace JalmeMex.run.Devices
{
    /// <summary>
    /// The driver's root: reaches the system two ways, its command socket ("ip", "port") and its
    /// web service ("ws_address"), both set by its INIT. SEARCH finds the controllers, their doors,
    /// the doors' entrances and the entrance groups, and asks the core to create each one not yet
    /// in the tree, each level once the core has made the one above.
    /// </summary>
    internal class Root : TreeBase
    {
        internal const string ControllerType = "JALMEMEX_CONTROLLER";
        internal const string DoorType = "JALMEMEX_DOOR";
        internal const string EntranceType = "JALMEMEX_ENTRANCE";
        internal const string EntranceGroupType = "JALMEMEX_ENTRANCE_GROUP";

        internal SocketConnection SocketConnection { get; private set; }
        internal AeosWebServiceTypeClient Client { get; private set; }

        internal Root(string id, CreateChildDelegate creator) : base(id, creator)
        {
        }

        protected override void onInit(Msg message)
        {
            if (SocketConnection != null)
            {
                SocketConnection.Dispose();
            }
            SocketConnection = new SocketConnection(message.GetParam("ip"), message.GetParamAsInt32("port"));
            Client = new AeosWebServiceTypeClient(new BasicHttpBinding(), new EndpointAddress(message.GetParam("ws_address")));
        }

        protected override void onMessage(Msg message)
        {
            if (message.Action == "SEARCH" && SocketConnection != null)
            {
                Task.Run(async () =>
                {
                    try
                    {
                        await search();
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(string.Format("Search error: {0}", ex.Message));
                    }
                });
            }
        }

        async Task search()
        {
            var finder = new Finder();
            var controllers = (await finder.GetControllers(SocketConnection))
                .Select(found => new Tuple<Controller, Dictionary<string, object>>(null, found)).ToList();
            await create<Controller>(controllers, ControllerType, "ctrl_key", c => c.GetDeviceKey());
            await create<Door>(await finder.GetPoints(SocketConnection, Client, FindAllChildren<Controller>()), DoorType, "door_id", d => d.GetId());
            await create<Entrance>(await finder.GetEntrances(Client, FindAllChildren<Door>()), EntranceType, "e_id", e => e.GetId());
            await create<EntranceGroup>(await finder.GetEntranceGroups(Client, FindAllChildren<Entrance>()), EntranceGroupType, "eg_id", g => g.DrarerexParams.GetParam("eg_id"));
        }

        /// <summary>
        /// Asks the core to create each found object whose id is in no object of the tree (under
        /// its controller, else under the root), then waits up to 10 s for the core's INIT of each.
        /// </summary>
        async Task create<T>(List<Tuple<Controller, Dictionary<string, object>>> found, string type, string idParam, Func<T, string> id) where T : Device
        {
            var known = FindAllChildren<T>().Select(id).ToList();
            int expected = known.Count;
            foreach (var item in found)
            {
                var key = Convert.ToString(item.Item2[idParam]);
                if (known.Contains(key))
                {
                    continue;
                }
                known.Add(key);
                CreateObject(type, item.Item1 == null ? CoreId : item.Item1.CoreId, item.Item2);
                expected++;
            }
            for (int i = 0; i < 100 && FindAllChildren<T>().Count < expected; i++)
            {
                await Task.Delay(100);
            }
        }
    }
}
