using System.Collections.Concurrent;

namespace WinPak.WinPakRun.Objects
{
    /// <summary>
    /// The sink given to the communication server: it queues the event and error XML documents
    /// the server calls back with, and the worker thread drains them (parseEvents).
    /// </summary>
    class WPAVCallBackImpl : Accw.IWPAVCallBack
    {
        internal readonly ConcurrentQueue<string> Messages = new ConcurrentQueue<string>();
        internal readonly ConcurrentQueue<string> Errors = new ConcurrentQueue<string>();

        public void OnEvent(string xml)
        {
            Messages.Enqueue(xml);
        }

        public void OnError(string xml)
        {
            Errors.Enqueue(xml);
        }
    }
}
