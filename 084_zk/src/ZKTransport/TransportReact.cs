using System;
using zk.run;

namespace ZKTransport
{
    /// <summary>
    /// A job for a controller's link: Action runs on the poll loop with the SDK handle and returns 0
    /// on success; Echo is then sent to the core as SYS_MSG. The service action marks where the job
    /// stands in a sequence (a full SPR write, a config read ...).
    /// </summary>
    internal sealed class TransportReact
    {
        internal readonly ZKTreeBase Owner;
        internal readonly Func<IntPtr, int> Action;
        internal string Echo;
        internal ServiceActions ServiceAction { get; private set; }
        internal object ServiceData { get; private set; }

        internal TransportReact(ZKTreeBase owner, Func<IntPtr, int> action, string echo = null, ServiceActions serviceAction = ServiceActions.None)
        {
            Owner = owner;
            Action = action;
            Echo = echo;
            ServiceAction = serviceAction;
        }

        internal void SetServiceData(ServiceActions serviceAction, object data)
        {
            ServiceAction = serviceAction;
            ServiceData = data;
        }
    }
}
