/*
 * Generic event delegate whose arguments carry a TData payload, used by ITransport for received
 * messages.
 */
namespace Zenbebex.SPC.run.Utils.EventArgs
{
    public delegate void DataEventHandler<TData>(object sender, DataEventArgs<TData> e);
}
