/*
 * Contract for a connection that runs between Start and Stop, reports connection changes, events
 * and status through six events, and accepts queued AbcConnectionExt work, returning a Task.
 */
using System;
using System.Threading.Tasks;

namespace abc_2_run.Communication
{
    internal interface IAbcAsynchConnection
    {
        event EventHandler<AbcConnectedEventArgs> Connected;

        event EventHandler<AbcDisconnectedEventArgs> Disconnected;

        event EventHandler<AbcReceiveEventEventArgs> ReseiveEvents;

        event EventHandler<AbcReceiveEventEventArgs> UnhandledReseiveEvents;

        event EventHandler<AbcStatusEventArgs> Status;

        event EventHandler<AbcReaderStatusEventArgs> ReaderStatus;


        IAbcOptions Options { get; }

        void Start();

        void Stop();

        Task AddCommandTask(Action<AbcConnectionExt> action);
    }
}
