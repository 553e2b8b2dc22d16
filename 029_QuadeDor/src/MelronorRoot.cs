/*
 * Owns the transport and the poller of one controller line. Init opens the port and runs polling
 * until cancelled. A SEARCH message pauses polling, runs a device search over the same transport
 * and forwards the messages it produces. Child devices join and leave the poll cycle through
 * AddToPoll and RemoveFromPoll, and deletion or release cancels the shared token that stops both
 * polling and search.
 */
using DRAREREX.Misc;
using QuadeDor.melronor_run;
using JaldeRen;
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using Properties = QuadeDor.melronor_run.Properties;

namespace QuadeDor
{
    internal class MelronorRoot : MelronorTreeBase
    {
        private readonly Transport _transport;
        private readonly DevicePoller _poller;
        private DeviceSearcher _searcher;

        private CancellationTokenSource _cts;

        internal MelronorRoot(string id, CreateChildDelegate creator)
            : base(id, creator)
        {
            // The poller shares this transport, so polling, searching and config writes all use
            // one port.
            _transport = new Transport();
            _poller = new DevicePoller(_transport);
            _transport.OnPortOpened += (s, e) => { SendSysMessage(Properties.Resources.RootPortOpened); };
            _transport.OnPortFailed += (s, e) => { SendSysMessage(Properties.Resources.RootPortFailed); };
        }

        internal void AddToPoll(PollableBase ctrl)
        {
            _poller.AddDevice(ctrl);
        }

        internal void RemoveFromPoll(PollableBase ctrl)
        {
            _poller.RemoveDevice(ctrl);
        }

        protected override async void onInit(Msg message)
        {
            _cts = new CancellationTokenSource();
            try
            {
                // Polling runs until the poller finishes or the token is cancelled, and the
                // transport is stopped on both the normal and the failing path.
                _transport.Run(message.GetParamAsByte("port"));
                await _poller.RunAsync(_cts.Token);
                _transport.Stop();
            }
            catch (Exception e)
            {
                Trace.TraceError("melronor: _poller: {0}", e.Message);
                _transport.Stop();
            }
        }

        protected override void onSetParams(Msg oldMessage)
        {
            // Port values are compared as strings. On a change the transport is run on the new
            // port, and the poller is left alone.
            if (DrarerexParams.GetParam("port") != oldMessage.GetParam("port"))
            {
                _transport.Run(DrarerexParams.GetParamAsByte("port"));
            }
        }

        protected override async void onMessage(Msg message)
        {
            if (message.Action == "SEARCH")
            {
                // Only one search runs at a time. The field doubles as the in-progress marker and
                // is cleared in finally.
                if (_searcher != null)
                {
                    SendSysMessage(Properties.Resources.SearchingInProcess);
                    return;
                }
                if (!_transport.IsReady)
                {
                    SendSysMessage(Properties.Resources.RootPortFailed);
                    return;
                }
                _searcher = new DeviceSearcher(_transport, this.FindAllChildren<TreeBase>(false), CoreId);
                // Polling is paused while searching so both do not use the line. Resume is reached
                // whenever the pause succeeded.
                bool paused = false;
                try
                {
                    paused = await _poller.PauseAsync(_cts.Token);
                    if (paused)
                    {
                        SendSysMessage(Properties.Resources.BeginSearching);
                        var msgs = await _searcher.SearchAsync(_cts.Token);
                        // Messages from the search are sent on unchanged, in the order returned.
                        msgs.ForEach(SendMessage);
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceError("melronor: _searcher: {0}", e.Message);
                }
                finally
                {
                    if (paused)
                    {
                        _poller.Resume();
                    }
                    _searcher = null;
                }
            }
        }

        protected override void onDelete()
        {
            // Cancelling ends the poll loop awaited in onInit, which then stops the transport, and
            // it also reaches a running search.
            _cts.Cancel();
        }

        public override void Release()
        {
            _cts.Cancel();
        }
    }
}
