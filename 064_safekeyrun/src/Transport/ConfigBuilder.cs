// The cabinet's side of SYNC (no part holds this class): its blocks, their key places and its keys
// as the object tree the core should hold, each addressed by its number ("_id").
using System.Linq;
using System.Threading.Tasks;
using CSharpRunUtils.IntellectTree.Synchronization;
using safekey.run.Contracts.Transport;
using safekey.run.Intellect.Objects;

namespace safekey.run.Transport
{
    internal static class ConfigBuilder
    {
        internal const string BLOCK = "SAFEKEY_BLOCK";
        internal const string PLACE = "SAFEKEY_PLACE";
        internal const string KEY = "SAFEKEY_KEY";

        internal static async Task<SyncObject> BuildTreeAsync(IServiceDataProvider provider)
        {
            var root = new SyncObject(Root.Instance.CoreType, Root.Instance.CoreId);
            foreach (var block in (await provider.GetPlacesStatusAsync()).GroupBy(p => p.Block).OrderBy(b => b.Key))
            {
                var item = node(BLOCK, block.Key, "Block");
                item.AddChildren(block.OrderBy(p => p.Place).Select(p => node(PLACE, p.Place, "Place")));
                root.AddChild(item);
            }
            root.AddChildren((await provider.GetKeysStatusAsync()).Select(k => node(KEY, k.Id, k.Name)));
            return root;
        }

        private static SyncObject node(string type, object id, string name)
        {
            var item = new SyncObject(type, null, name);
            item.Address["_id"] = new SyncParam(id);
            return item;
        }
    }
}
