// Where the driver keeps the id of its event subscription on the server between runs (declared
// nowhere; written from EventsBridge): one value per root object in the registry, under the
// program's key.
using Microsoft.Win32;

namespace QuadeDor
{
    static class ElrevexRegistry
    {
        const string KEY = @"Software\NorviVio\lenelog_run\Subscriptions";

        internal static int? GetLastSubscriptionId(string rootId)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(KEY))
            {
                var value = key == null ? null : key.GetValue(rootId) as string;
                int id;
                return int.TryParse(value, out id) ? id : (int?)null;
            }
        }

        internal static void SetLastSubscriptionId(string rootId, int? id)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(KEY))
            {
                if (id.HasValue)
                    key.SetValue(rootId, id.Value.ToString());
                else
                    key.DeleteValue(rootId, false);
            }
        }
    }
}
