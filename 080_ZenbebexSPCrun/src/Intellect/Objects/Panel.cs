/*
 * Models a panel reached through the Gate under the Root whose CoreId matches the "gate"
 * parameter. It tracks the panel as a set of flags (connected, tamper, fault, engineer mode, PSU)
 * and publishes them as text. A poller timer sends polls over UDP gates and marks the panel
 * Disconnected when a whole interval passes with no poll activity. Frames from the gate arrive
 * through NewMessage: poll traffic restarts the stopwatch and sets Connected, and the other frames
 * update child states or route command results. While connected, a 5-second updater requests zone,
 * area, output and panel status. Every command goes out through SendRequest, which needs a gate
 * and, unless told otherwise, the Connected flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;
using Zenbebex.SPC.run.Contracts.States;
using Zenbebex.SPC.run.Intellect.Notices;
using Zenbebex.SPC.run.Protocol;
using Zenbebex.SPC.run.Protocol.ConnectionControl;
using Zenbebex.SPC.run.Protocol.EventReporting;
using Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring;
using Zenbebex.SPC.run.Protocol.SystemControlAndMonitoring;
using Zenbebex.SPC.run.Utils;
using Timer = System.Timers.Timer;

namespace Zenbebex.SPC.run.Intellect.Objects
{
    class Panel : StatebleIntellectObject<PanelState?>
    {
        /// <summary>
        /// Only flags listed here produce text. A set flag without an entry is dropped from the
        /// joined state string.
        /// </summary>
        private static readonly Dictionary<PanelState, string> STATE_DESCRIPTIONS = new Dictionary<PanelState, string>
        {
            {PanelState.Connected, "CONNECTED"},
            {PanelState.Tamper, "TAMPER"},
            {PanelState.Fault, "FAULT"},
            {PanelState.EngineerMode, "ENGINEER_MODE"},
            {PanelState.PsuBattery, "PSU_BATTERY"},
            {PanelState.PsuMain, "PSU_MAIN"},
        };
        
        private readonly object _locker = new object();
        
        /// <summary>
        /// When true, the poller sends no polls of its own, and Connected depends on poll frames
        /// arriving from the panel.
        /// </summary>
        private bool _pollMaster;
        /// <summary>
        /// The configured address. ResetEndPoint copies it into EndPoint, the address actually used
        /// for sending.
        /// </summary>
        private IPEndPoint _initedEndPoint = new IPEndPoint(IPAddress.Any, 0);
        private readonly Timer _poller;
        private readonly Timer _updater;
        /// <summary>
        /// Time since the last poll activity or parameter update. The poller compares it with its
        /// interval.
        /// </summary>
        private Stopwatch _stopwatch;

        internal IPEndPoint EndPoint = new IPEndPoint(IPAddress.Any, 0);

        /// <summary>
        /// Declared as uint, so it hides the base ushort Number. Code that holds a Panel as
        /// IntellectObjectBase reads 0.
        /// </summary>
        internal uint Number => (uint)DrarerexParams.GetParamAsInt32("number");
        /// <summary>
        /// Looked up again on every access, and null when no gate matches. Callers that read it
        /// several times may therefore see different results.
        /// </summary>
        internal Gate Gate => GetParent<Root>().FindFirstChild<Gate>(g => g.CoreId == DrarerexParams.GetParam("gate"));

        public Panel(string id, CreateChildDelegate creator) : base(id, creator)
        {
            
        }

        /// <summary>
        /// Only this constructor creates the timers. The poller gets its interval when UpdateFields
        /// sees "period". The updater is switched on and off by OnStateChangedMsg as the connection
        /// comes and goes.
        /// </summary>
        public Panel(Msg prms) : base(prms)
        {
            _poller = new Timer();
            _poller.Elapsed += onPollerTick;

            _updater = new Timer(5000);
            _updater.Elapsed += onUpdaterTick;
            _updater.Enabled = false;
        }

        protected override void OnDisable()
        {
            if(_poller != null)
                _poller.Stop();
            if (_updater != null)
                _updater.Stop();
            base.OnDisable();
        }
        protected override void UpdateFields(MsgParamsPair prms)
        {
            // The period is in seconds: 30 gives 30000 ms. Disabling and re-enabling the timer
            // starts the countdown again from the new interval.
            if(prms.IsChanged("period"))
            {
                _poller.Enabled = false;
                _poller.Interval = prms.New.GetParamAsInt32("period") * 1000;
                _poller.Enabled = true;
            }
            if (prms.IsChanged("ip_address") || prms.IsChanged("port"))
            {
                _initedEndPoint = new IPEndPoint(
                    prms.New.GetParamAs("ip_address", IPAddress.Parse),
                    prms.New.GetParamAsInt32("port"));

                // The panel switches to the new address at once; over TCP the gate then learns
                // the panel's source port from its next frame.
                ResetEndPoint();
            }
            if (prms.IsChanged("poll_master"))
            {
                _pollMaster = prms.New.GetParamAsBool("poll_master");
            }

            // Restarting here gives the panel one full poll interval after any parameter change
            // before the poller can mark it disconnected.
            _stopwatch = Stopwatch.StartNew();
            
            // The panel becomes Disconnected only when no gate matches and a state already exists.
            // A null state stays null.
            State = Gate != null || !State.HasValue ? State : PanelState.Disconnected;
        }

        internal void ResetEndPoint()
        {
            EndPoint = _initedEndPoint;
        }

        protected override void onMessage(Msg message)
        {
            var action = message.Action;
            switch (action)
            {
                case "INITS_PASSED":
                    State = Gate != null || !State.HasValue ? State : PanelState.Disconnected;
                    break;
                case "SET":
                case "UNSET":
                case "PARTSET_A":
                case "PARTSET_B":
                case "FORCE_SET":
                case "SET_DELAY":
                    // Every child area gets the same action, plus the optional timeout taken from
                    // the message's "timeout" parameter.
                    FindAllChildren<Area>(a => true)
                        .ForEach(a => a.ProcessReact(message.Action, GetReactTimeout(message)));
                    break;
                case "ACKNOWLEDGE_ALL":
                    AcknowledgeAlarms();
                    break;
                case "SET_TIME":
                    SendMessage("EXECUTING_COMMAND", Properties.Resources.PanelCommand_SetTime_Description);
                    SendRequest(this,
                        new SetTimeRequest(Number, DateTime.Now));
                    break;
            }
            
        }

        private void onPollerTick(object sender, EventArgs elapsedEventArgs)
        {
            // The panel polls only through a UDP gate and only when it is not poll master.
            // checkConnect is false so the poll goes out while disconnected; its answer is what
            // sets Connected again.
            if (Gate != null && Gate.IsUdp && !_pollMaster)
            {
                SendRequest(this, new PollRequest(Number), checkConnect: false);
            }
            // Example: with a 10 s period and no poll frame for more than 10000 ms by a tick, the
            // state becomes Disconnected. The State setter ignores a repeat of the same value.
            if (Gate == null || _stopwatch.ElapsedMilliseconds > _poller.Interval)
            {
                State = PanelState.Disconnected;
            }
        }

        private void onUpdaterTick(object sender, EventArgs elapsedEventArgs)
        {
            if (Gate == null)
                return;

            // Status refresh runs only while the Connected flag is set.
            if (!State.HasValue || !State.Value.HasFlag(PanelState.Connected))
                return;

            // Zones are requested in ranges of at most 40 numbers. Areas and outputs go in one
            // range each.
            onChildrenRequest<Zone>((b, e) => new GetZoneStatusRequest(Number, b, e), 40);
            onChildrenRequest<Area>((b, e) => new GetAreaStatusRequest(Number, b, e));
            onChildrenRequest<Output>((b, e) => new GetOutputStatusRequest(Number, b, e));
            SendRequest(this, new GetPanelStatusRequest(Number));
        }

        /// <summary>
        /// Dispatches on frame type in this order. SetAreaResponse, OutputControlResponse and
        /// ZoneControlResponse are passed on as CommandResponseEx, so their branches must come
        /// before the general CommandResponseEx branch or the child would never get them.
        /// </summary>
        internal void NewMessage(EdpFrame frame)
        {
            if (frame is TcpEstablishRequest)
            {
                onPollOperate();
                // The reply is sent on a separate task, so NewMessage returns without waiting for
                // the send.
                Task.Factory.StartNew(() => Gate.SendTo(EndPoint, ((TcpEstablishRequest)frame).CreateResponse()));
            }
            else if (frame is PollRequest)
            {
                onPollOperate();
                Task.Factory.StartNew(() => Gate.SendTo(EndPoint, ((PollRequest)frame).CreateResponse()));
            }
            else if (frame is PollResponse)
            {
                onPollOperate();
            }
            else if (frame is EventRequest)
            {
                onEventRequest((EventRequest) frame);
            }
            else if (frame is SetAreaResponse)
            {
                onChildrenControlResponse<Area>((SetAreaResponse) frame);
            }
            else if (frame is OutputControlResponse)
            {
                onChildrenControlResponse<Output>((OutputControlResponse) frame);
            }
            else if (frame is ZoneControlResponse)
            {
                onChildrenControlResponse<Zone>((ZoneControlResponse) frame);
            }
            else if (frame is GetAreaStatusResponse)
            {
                onChildrenStatusResponse<Area, GetAreaStatusResponse, AreaState>((GetAreaStatusResponse) frame);
            }
            else if (frame is GetZoneStatusResponse)
            {
                onChildrenStatusResponse<Zone, GetZoneStatusResponse, ZoneState>((GetZoneStatusResponse) frame);
            }
            else if (frame is GetOutputStatusResponse)
            {
                onChildrenStatusResponse<Output, GetOutputStatusResponse, bool>((GetOutputStatusResponse) frame);
            }
            else if (frame is CommandResponseEx)
            {
                SendMessage((CommandResponseEx) frame);
            }
            else if (frame is GetPanelStatusResponse)
            {
                var response = (GetPanelStatusResponse) frame;
                // Connected is carried over from the current state and the other bits come from
                // the response. Connected plus tamper plus PSU main gives 1|2|32 = 33.
                var state =
                    (PanelState)((State.Value.HasFlag(PanelState.Connected) ? 1 : 0)
                    | (response.Tamper ? 2 : 0)
                    | (response.Fault ? 4 : 0)
                    | (response.EngineerMode ? 8 : 0)
                    | (response.PSUBattery ? 16 : 0)
                    | (response.PSUMain ? 32 : 0));
                State = state;
            }
        }

        private void onPollOperate()
        {
            _stopwatch.Restart();
            // Adds Connected to whatever flags are already set, or starts from Connected alone
            // when the state is null.
            State = State.HasValue ? State.Value | PanelState.Connected : PanelState.Connected;
        }

        /// <summary>
        /// Requests cover the span from the lowest to the highest child number above 0. With zones
        /// 1 to 100 and splitCount 40 this sends 1–40, 41–80 and 81–100; with splitCount 0 it sends
        /// one request for 1–100. With no numbered children both ends are 0 and one request for 0–0
        /// is sent.
        /// </summary>
        private void onChildrenRequest<T>(Func<ushort, ushort, EdpRequest> creator, ushort splitCount = 0) where T : IntellectObjectBase
        {
            var bgbNumber = Find<T, ushort>(Enumerable.Min,
                t => t.Number > 0, c => c.Count() > 1, i => i.Number);
            var endNumber = Find<T, ushort>(Enumerable.Max,
                t => t.Number > 0, c => c.Count() > 1, i => i.Number);

            for (var n = bgbNumber; n <= endNumber;)
            {
                // The chunk end is capped at endNumber, so the last chunk can be shorter.
                var number = splitCount > 0 ? Math.Min(endNumber, (ushort)(n + splitCount - 1)) : endNumber;
                var request = creator(n, number);
                SendRequest(this, request);
                n = (ushort) (number + 1);
            }
        }

        private void onChildrenControlResponse<T>(CommandResponseEx response) where T : IntellectObjectBase
        {
            // The result goes to the child whose number matches. A response for an unknown number
            // is dropped.
            var child = FindFirstChild<T>(io => io.Number == response.Number);
            if (child != null)
            {
                child.SendMessage(response);
            }
        }

        private void onChildrenStatusResponse<T, TRes, TType>(TRes response) where T : StatebleIntellectObject<TType>
            where TRes : CommandStatusResponse<TType> where TType : struct
        {
            // Each key is a child number and each value is its new state. Entries without a
            // matching child are skipped.
            foreach (var state in response.States)
            {
                var child = FindFirstChild<T>(io => io.Number == state.Key);
                if (child != null)
                {
                    child.State = state.Value;
                }
            }
        }

        private void onEventRequest(EventRequest request)
        {
            // The event is acknowledged to the panel asynchronously, before it is dispatched
            // locally.
            CallHelper.AsyncCall(Gate.SendTo, EndPoint, request.CreateResponse());
            IntellectObjectBase source = null;
            switch (request.SourceType)
            {
                case EventSourceType.Zone:
                    source = FindFirstChild<Zone>(c => c.Number == request.Number);
                    break;
                case EventSourceType.Area:
                    source = FindFirstChild<Area>(c => c.Number == request.Number);
                    break;
            }
            // Events from other source types, or from numbers with no matching child, are raised
            // on the panel itself.
            source = source ?? this;
            source.SendMessage(Events.CreateEvent(request.EventCode), request.Time, "");

        }

        internal void AcknowledgeAlarms()
        {
            SendMessage("EXECUTING_COMMAND", Properties.Resources.PanelCommand_ResetAlerts_Description);
            SendRequest(this, new RestoreAlertRequest(Number));
        }

        internal void SendRequest(IntellectObjectBase sender, EdpRequest request, TimeSpan? timeout = null, bool checkConnect = true)
        {
            if (Gate != null)
            {
                // When checkConnect is false the connection test is skipped. Any failed check
                // falls through to the error reports below.
                if (!checkConnect || State != null && State.Value.HasFlag(PanelState.Connected))
                {
                    // The request is stamped with this panel's number before it is sent. The
                    // response goes back to sender, not necessarily the panel.
                    request.DestinationId = Number;
                    CallHelper.AsyncCall(Gate.SendTo, sender, EndPoint, request, timeout);
                    return;
                }
            }
            if (Gate == null)
                SendMessage("COMMAND_ERROR", string.Format("'{0}' Gate not selected", request.Description));
            else if (State == null || !State.Value.HasFlag(PanelState.Connected))
                SendMessage("COMMAND_ERROR", $"'{request.Description}' Panel is not connected");
            else
                sender.NoResponse(request);
        }

        /// <summary>
        /// CONNECTED or DISCONNECTED is sent only when the Connected flag flips, and the updater is
        /// toggled with it. The return value joins flag names with "|": Connected plus Tamper gives
        /// "CONNECTED|TAMPER". A null state, or one with no named flags, gives "DISCONNECTED".
        /// </summary>
        protected override string OnStateChangedMsg(PanelState? oldValue, PanelState? newValue)
        {
            var oldConnect = oldValue != null && oldValue.Value.HasFlag(PanelState.Connected);
            var newConnect = newValue != null && newValue.Value.HasFlag(PanelState.Connected);
            
            if (newConnect != oldConnect)
            {
                var description = string.Format(Properties.Resources.PanelState_DescriptionFormat, EndPoint.Address,
                    EndPoint);
                SendMessage(newConnect ? "CONNECTED" : "DISCONNECTED", description);
                _updater.Enabled = newConnect;
            }
            // The setter has already stored newValue, so State here is the new value.
            if(State == null)
                return "DISCONNECTED";
            var states = from s in Enum.GetValues(typeof (PanelState)).Cast<PanelState>()
                where State.Value.HasFlag(s)
                join d in STATE_DESCRIPTIONS on s equals d.Key
                select d.Value;
            if(!states.Any())
                return "DISCONNECTED";
            return String.Join("|", states);
        }
    }
}
