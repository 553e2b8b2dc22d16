/*
 * Root tree object that owns the connection to the controllers and shares it between a polling
 * thread and a device search. onInit parses the directory config and builds a serial or network
 * transport, and each time the channel opens the polling thread restarts and cycles through the
 * registered devices. An AUTOCONFIG message only raises a flag. The polling thread notices the
 * flag, starts the search and ends itself, so the transport has one user at a time. When the
 * search completes, its messages are sent and polling restarts.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using QuadeDor;
using JaldeRen;
using DRAREREX.Misc;
using SharpHandlers;

namespace QuadeDor
{
    internal class GateRoot : GateTreeBase
    {
        Transport _transport;
        DeviceSearcher _searcher;
        /// <summary>
        /// Set from the start of a search until its completion callback; onSetParams reads it to
        /// report that a connection change is delayed.
        /// </summary>
        bool _searchInProgress;
        /// <summary>
        /// Set by onMessage and read by the polling thread after each step.
        /// </summary>
        bool _searchWaiting;
        DevicePooler _poller;
        /// <summary>
        /// Written by other threads to end pollProc, so the loop sees the change without caching
        /// it.
        /// </summary>
        volatile bool _pollAlive;
        Thread _pollThread;

        // Пока потребитель данных активен, постоянно опрашивать все устройства на подключёном к системе драйвере.
        void pollProc()
        {
            while(_pollAlive)
            {
                // With no device to poll, the thread sleeps 500 ms before checking again.
                IPollable ctrl = _poller.GetNextDevice();
                if(ctrl != null)
                    ctrl.Poll(_transport);
                else
                    Thread.Sleep(500);
                // If BeginSearch refuses, for example because of reversed bounds, the flag stays
                // set and the search is retried on every pass without a message. With no polling
                // thread running, the request waits until the channel opens.
                if(_searchWaiting)
                {
                    string info;
                    List<TreeBase> existed = FindAllChildren<TreeBase>(false);
                    if(_searcher.BeginSearch(_transport, existed, DrarerexParams.GetParamAsByte("search_begin"),
                                            DrarerexParams.GetParamAsByte("search_end"), CoreId, out info))
                    {
                        // Clearing the flag and returning ends this thread so that only the
                        // searcher uses the transport; OnDeviceSearchCompleted starts polling
                        // again.
                        _pollAlive = false;
                        _searchInProgress = true;
                        SendSysMessage(info);
                        return;
                    }
                }
            }
        }

        internal void AddToPoll(IPollable ctrl)
        {
            _poller.AddDevice(ctrl);
        }

        internal void RemoveFromPoll(IPollable ctrl)
        {
            _poller.RemoveDevice(ctrl);
        }

        public GateRoot(string id, CreateChildDelegate creator)
            : base(id, creator)
        {
            _poller = new DevicePooler();
            _searcher = new DeviceSearcher();
            _searchWaiting = false;
            _searchInProgress = false;
            _searcher.OnDeviceSearchCompleted += OnDeviceSearchCompleted;
            _pollThread = null;
        }

        /// <summary>
        /// Waits up to one second for the loop to notice _pollAlive, then aborts the thread.
        /// </summary>
        void stopPollThread()
        {
            if(_pollThread != null && _pollThread.IsAlive)
            {
                _pollAlive = false;
                if(!_pollThread.Join(1000))
                    _pollThread.Abort();
            }
        }

        /// <summary>
        /// The old thread is stopped before a new one is made, and _pollAlive is set before Start
        /// so the new loop does not exit at once.
        /// </summary>
        void restartPollThread()
        {
            stopPollThread();
            _pollThread = new Thread(pollProc);
            _pollThread.IsBackground = true;
            _pollAlive = true;
            _pollThread.Start();
        }

        /// <summary>
        /// Runs on the search thread; clearing _searchWaiting here also drops any AUTOCONFIG that
        /// arrived during the search.
        /// </summary>
        void OnDeviceSearchCompleted(object sender, UpdateObjectsArgs e)
        {
            e.Messages.ForEach((Msg x) => { TreeBase.SendMessage(x); });
            _searchInProgress = false;
            _searchWaiting = false;
            restartPollThread();
        }

        public override void Release()
        {
            stopPollThread();
            if(_transport != null)
            {
                _transport.OnChannelOpened -= onChannelOpened;
                _transport.OnChannelFailed -= onChannelFailed;
                _transport.Stop();
                _transport = null;
            }
            _searcher.OnDeviceSearchCompleted -= OnDeviceSearchCompleted;
            _searcher = null;
        }

        /// <summary>
        /// The old transport is unhooked and stopped first, so its events no longer reach this
        /// object. Transport 1 selects the network and any other value selects the serial port; the
        /// timeout always comes from DrarerexParams.
        /// </summary>
        void setupTransport(Msg message)
        {
            if(_transport != null)
            {
                _transport.OnChannelOpened -= onChannelOpened;
                _transport.OnChannelFailed -= onChannelFailed;
                _transport.Stop();
                _transport = null;
            }
            if(message.GetParamAsInt32("transport") == 1)
            {
                _transport = new NetTransport();
                _transport.OnChannelOpened += onChannelOpened;
                _transport.OnChannelFailed += onChannelFailed;
                _transport.Begin(Tuple.Create(message.GetParam("ip"), (UInt16)message.GetParamAsInt32("ip_port")), DrarerexParams.GetParamAsInt32("timeout"));
            }
            else
            {
                _transport = new RsTransport();
                _transport.OnChannelOpened += onChannelOpened;
                _transport.OnChannelFailed += onChannelFailed;
                _transport.Begin(message.GetParamAsByte("port"), DrarerexParams.GetParamAsInt32("timeout"));
            }
        }

        protected override void onInit(Msg message)
        {
            SprParser.Get().ParseSPRConfig(message, "time_zones", "access_levels", "accounts", "departments", "holidays");
            setupTransport(message);
        }

        private void onChannelFailed(object sender, EventArgs e)
        {
            SendSysMessage(welvenia_run.Properties.Resources.ConnectionError);
        }

        private void onChannelOpened(object sender, EventArgs e)
        {
            SendSysMessage(welvenia_run.Properties.Resources.ConnectionEstablished);
            restartPollThread();
        }

        internal override byte LogicAddress
        {
            get
            {
                return DrarerexParams.GetParamAsByte("port");
            }
        }

        /// <summary>
        /// A changed timeout alone only retunes the transport. A hard change rebuilds it, which
        /// happens when the transport kind changes or when a connection setting of the old kind
        /// changes, e.g. a new port with transport 0. Polling resumes when the new channel opens.
        /// </summary>
        protected override void onSetParams(Msg oldMessage)
        {
            int oldTransport = oldMessage.GetParamAsInt32("transport");
            int newTransport = DrarerexParams.GetParamAsInt32("transport");
            bool soft = DrarerexParams.GetParam("timeout") != oldMessage.GetParam("timeout");
            bool hard = oldTransport != newTransport ||
                        (oldTransport == 0 && DrarerexParams.GetParam("port") != oldMessage.GetParam("port")) ||
                        (oldTransport == 1 && (DrarerexParams.GetParam("ip") != oldMessage.GetParam("ip") ||
                                                DrarerexParams.GetParam("ip_port") != oldMessage.GetParam("ip_port")));
            if(hard)
            {
                stopPollThread();
                setupTransport(DrarerexParams);
                if(_searchInProgress)
                    SendSysMessage(welvenia_run.Properties.Resources.ConnectionChangeDelayed);
            }
            else if(soft)
                _transport.ChangeTimeout(DrarerexParams.GetParamAsInt32("timeout"));
        }

        protected override void onMessage(Msg message)
        {
            switch(message.Action)
            {
                case "AUTOCONFIG":
                    _searchWaiting = true;
                    break;
                case "SEND_CONFIG":
                    // Each child is cast to IPollable and asked to push its data.
                    FindAllChildren<TreeBase>(false).ForEach((TreeBase c) => { ((IPollable)c).SendConfig(); });
                    break;
                case "SEND_TIME":
                    FindAllChildren<TreeBase>(false).ForEach((TreeBase c) => { ((IPollable)c).SendTime(); });
                    break;
                case "SEND_TZ":
                    FindAllChildren<TreeBase>(false).ForEach((TreeBase c) => { ((IPollable)c).SendTimeZones(); });
                    break;
                case "SEND_SPR":
                    FindAllChildren<TreeBase>(false).ForEach((TreeBase c) => { ((IPollable)c).SendSpr(); });
                    break;
                case "SHOW_PERFORMANCE":
                    // Invoke runs Show on the thread that created the form.
                    Program.PerformanceFormInst.Invoke(new Action(Program.PerformanceFormInst.Show));
                    break;
            }
            // Every message, including the actions handled above, is also passed to SprParser.
            SprParser.Get().OnDynamic(message, MessageSender);
        }
    }

    /// <summary>
    /// Carries the search results to GateRoot; the list is held by reference.
    /// </summary>
    internal class UpdateObjectsArgs : EventArgs
    {
        internal List<Msg> Messages { get; private set; }
        internal UpdateObjectsArgs(List<Msg> messages)
        {
            Messages = messages;
        }        
    }
}
