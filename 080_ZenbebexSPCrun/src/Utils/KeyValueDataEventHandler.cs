/*
 * Generic event delegate whose arguments carry a key of type TKey and a value of type TValue.
 */
using Zenbebex.SPC.run.Utils.EventArgs;

namespace Zenbebex.SPC.run.Utils
{
    public delegate void KeyValueDataEventHandler<TKey, TValue>(object sender, KeyValueDataEventArgs<TKey, TValue> e);
}
