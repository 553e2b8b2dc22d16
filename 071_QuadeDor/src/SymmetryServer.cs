/*
 * Connects a device tree to the web service through Transport, tracks connection state, and turns
 * alarms, events and statuses into messages for child device objects. onInit creates the Transport
 * and a background polling thread. Transport events switch DeviceState between CONNECTED and
 * DISCONNECTED and gate polling through _isUpdateEvent. Each second the poller fetches alarms,
 * reads events after the number stored in SymmetryRegistry, routes them to children and refreshes
 * child states. READ_CFG creates missing children, and onDisable or onDelete stop the loop and
 * close the session.
 */
using DRAREREX.Misc;
using QuadeDor.G4T;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QuadeDor
{
    internal class SymmetryServer : TreeBase
    {
        private SymmetryRegistry _registry;
        private DeviceState _deviceState;
        private Transport _transport;
        private Thread _keepAlive;
        /// <summary>
        /// _isEnabled keeps the polling loop alive. _isUpdateEvent allows a poll only after opened
        /// has loaded child commands.
        /// </summary>
        private bool _isEnabled;
        private bool _isUpdateEvent;
        private List<Event> _eventsAll;
        /// <summary>
        /// Parameters are read anew on each access, so they follow the latest params set on the
        /// node.
        /// </summary>
        private string _login
        {
            get
            {
                return this.DrarerexParams.GetParam("login");
            }
        }

        private string _password
        {
            get
            {
                return this.DrarerexParams.GetParam("password");
            }
        }

        private bool _update_event_id
        {
            get
            {
                return this.DrarerexParams.GetParamAsBool("update_event_id");
            }
        }

        private string _name
        {
            get
            {
                return this.DrarerexParams.GetParam("name");
            }
        }

        internal SymmetryServer(string id, CreateChildDelegate creator, List<Event> eventsAll)
          : base(id, creator, false, false)
        {
            this._eventsAll = eventsAll;
            // The event counter is stored per CoreId, so each server instance resumes from its own
            // position.
            this._registry = new SymmetryRegistry(this.CoreId);
            this._deviceState = new DeviceState();
            this._deviceState.SetMainState("DISCONNECTED");
            // Subscribed after the initial DISCONNECTED, so that starting state is not broadcast
            // through setState.
            this._deviceState.OnChangeStates += new EventHandler<StateArgs>(this.setState);
        }

        protected override void onSetParams(Msg oldParams)
        {
            // Reconnects only when login or password differ from the previous params; for example,
            // a changed name alone leaves the session as is.
            if (!(this._login != oldParams.GetParam("login")) && !(this._password != oldParams.GetParam("password")))
                return;
            this._transport.Connect(this._login, this._password);
        }

        protected override void onMessage(Msg message)
        {
            // READ_CFG is handled here only over an open session and answered with system
            // messages; every other action goes to the base class.
            if (message.Action == "READ_CFG")
            {
                if (this._deviceState.PrimaryState == "CONNECTED")
                {
                    this.SendMessage("SYSTEM_MESSAGE", Symmetry_run.Properties.Resources.StartReadConf);
                    if (this.readConfiguration())
                        this.SendMessage("SYSTEM_MESSAGE", Symmetry_run.Properties.Resources.ReadConfCompl);
                    else
                        this.SendMessage("SYSTEM_MESSAGE", Symmetry_run.Properties.Resources.ReadConfError);
                }
                else
                    this.SendMessage("SYSTEM_MESSAGE", Symmetry_run.Properties.Resources.ReadConfDisc);
            }
            else
                base.onMessage(message);
        }

        /// <summary>
        /// Empty requests are ignored. Others run on a pool task, so the caller does not wait for
        /// the web call.
        /// </summary>
        internal void ProcessAlarm(XML_AlarmClearRequest[] ClearRequest)
        {
            if (ClearRequest.Count<XML_AlarmClearRequest>() == 0)
                return;
            Task.Factory.StartNew(() => this._transport.ProcessAlerts(ClearRequest));
        }

        /// <summary>
        /// Same pattern as ProcessAlarm: a non-empty command batch is sent from a pool task.
        /// </summary>
        internal void SendCommand(XML_SendDeviceCommandRequest[] command)
        {
            if (command.Count<XML_SendDeviceCommandRequest>() == 0)
                return;
            Task.Factory.StartNew(() => this._transport.SendCommand(command));
        }

        /// <summary>
        /// For each of five device types, asks the server for its devices and creates a child for
        /// each one not yet in the tree. Returns false as soon as one type cannot be read, leaving
        /// children already created for other types in place.
        /// </summary>
        private bool readConfiguration()
        {
            foreach (KeyValuePair<enDeviceTypes, string> keyValuePair in new Dictionary<enDeviceTypes, string>()
            {
                {
                enDeviceTypes.NODE_DEVICE,
                "SYMMETRY_PANEL"
                },
                {
                enDeviceTypes.READER_DEVICE,
                "SYMMETRY_READER"
                },
                {
                enDeviceTypes.AUXILIARY_OUTPUT,
                "SYMMETRY_OUTPUT"
                },
                {
                enDeviceTypes.MONITORPOINT_DEVICE,
                "SYMMETRY_MONITOR"
                },
                {
                enDeviceTypes.DOOR_DEVICE,
                "SYMMETRY_DOOR"
                }
            })
            {
                XML_Device[] xmlDeviceArray = this._transport.ReadConfiguration(keyValuePair.Key);
                if (xmlDeviceArray != null)
                {
                    // Existing children of this type become (name, address) pairs. Tuple compares
                    // by value, so Except drops devices already present with the same description
                    // and id.
                    IEnumerable<Tuple<string, int>> second = this.FindAllChildren<SymmetryTreeBase>(false).Where<SymmetryTreeBase>(x => x.DeviceTypes == keyValuePair.Key).Select<SymmetryTreeBase, Tuple<string, int>>(x => new Tuple<string, int>(x.DeviceName, x.Address));
                    // For example, a device described "Main Door" with id 7 and no matching child
                    // gives a create message with address 7, device_name "Main Door" and name
                    // "Main Door [7]".
                    foreach (Tuple<string, int> tuple in xmlDeviceArray.Select<XML_Device, Tuple<string, int>>(x => new Tuple<string, int>(x.DeviceDescription, x.DeviceID)).Except<Tuple<string, int>>(second))
                        TreeBase.SendMessage(CoreMessageHelper.GetCreateObjectMessage(keyValuePair.Value, this.SourceId, new Dictionary<string, object>()
             {
               {
                 "address",
                tuple.Item2
               },
               {
                 "device_name",
                tuple.Item1
               },
               {
                 "name",
                string.Format("{0} [{1}]", tuple.Item1, tuple.Item2)
               }
             }));
                }
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Every state change reports the primary state to the core; only a change of main state
        /// also sends CONNECT or DISCONNECT.
        /// </summary>
        private void setState(object sender, StateArgs e)
        {
            DeviceState deviceState = (DeviceState)sender;
            TreeBase.SendMessage(CoreMessageHelper.GetSetStateMessage(this.CoreType, this.CoreId, new string[1]
            {
         this._deviceState.PrimaryState
            }));
            if (!e.IsMainStateChanged)
                return;
            switch (this._deviceState.PrimaryState)
            {
                case "CONNECTED":
                    this.SendMessage("CONNECT", "");
                    break;
                case "DISCONNECTED":
                    this.SendMessage("DISCONNECT", "");
                    break;
            }
        }

        /// <summary>
        /// Offers the activity to children through CheckEvent; the found child itself is not used.
        /// </summary>
        private void setEvent(XML_Activity activity)
        {
            this.FindFirstChild<SymmetryTreeBase>(x => x.CheckEvent(activity), false);
        }

        /// <summary>
        /// Runs on each alarm fetch. It turns alarms into activities for children, then
        /// acknowledges the whole batch, including alarms that matched no event or child. Any
        /// exception ends handling of the batch silently.
        /// </summary>
        private void transportAlarmsEvent(object sender, AlarmsArgs e)
        {
            try
            {
                if (e.Alarms.Count<XML_Alarm>() != 0)
                {
                    List<XML_Activity> activities = new List<XML_Activity>();
                    for (int i = 0; i < e.Alarms.Count<XML_Alarm>(); ++i)
                    {
                        XML_Activity activity = new XML_Activity();
                        // An alarm is routed only when its What text equals an event's
                        // EnglishResponseName; the first match supplies the response mnemonic.
                        IEnumerable<Event> source = this._eventsAll.Where<Event>(y => e.Alarms[i].What == y.EnglishResponseName);
                        if (source.Count<Event>() != 0)
                        {
                            activity.ResponseMnemonic = source.First<Event>().ResponseMnemonic;
                            // The alarm's Where must equal a child's DeviceName, and that child
                            // supplies the device type and address.
                            SymmetryTreeBase child = this.FindFirstChild<SymmetryTreeBase>(z => z.DeviceName == e.Alarms[i].Where, false);
                            if (child != null)
                            {
                                activity.DeviceType = (int)child.DeviceTypes;
                                activity.DeviceTypeEnumerated = child.DeviceTypes;
                                activity.DeviceID = child.Address;
                                activity.AlarmID = e.Alarms[i].AlarmID;
                                activity.When = e.Alarms[i].When;
                                activity.Where = e.Alarms[i].Where;
                                activity.Who = e.Alarms[i].Who;
                                activity.CardNumberString = e.Alarms[i].CardNumberString;
                                activities.Add(activity);
                            }
                        }
                    }
                    activities.ForEach(x => this.setEvent(x));
                    this._transport.ProcessAlerts(e.Alarms, enAlarmAction.Acknowledge);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Body of the polling thread. It loops until _isEnabled is cleared, sleeping a second per
        /// pass, and does work only while connected and after opened has finished.
        /// </summary>
        private void keepAlive()
        {
            while (this._isEnabled)
            {
                if (this._deviceState.PrimaryState == "CONNECTED" && this._isUpdateEvent)
                {
                    this._transport.GetAlarms();
                    // Events are requested from the stored counter. A null result skips routing,
                    // but the status refresh still runs.
                    XML_Activity[] events = this._transport.GetEvents(this._registry.LastEventNum);
                    if (events != null)
                    {
                        foreach (XML_Activity activity in events)
                        {
                            // System-device activities have no child, so each becomes a message
                            // named by its response mnemonic number.
                            if (activity.DeviceTypeEnumerated != enDeviceTypes.SYSTEM_DEVICE)
                                this.setEvent(activity);
                            else
                                this.SendMessage(activity.ResponseMnemonic.ToString(), "");
                            // Each handled event advances and persists the counter; for example,
                            // from 100 with three events it becomes 103, the start of the next
                            // request.
                            ++this._registry.LastEventNum;
                        }
                    }
                    this.RefreshChildStatus();
                }
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Requests status for all children in one call, keyed by device type and address, and
        /// passes each child its set of status codes.
        /// </summary>
        private void RefreshChildStatus()
        {
            List<SymmetryTreeBase> all = this.FindAllChildren<SymmetryTreeBase>(true);
            // Nothing is sent while disconnected or when the tree has no children.
            if (!(this._deviceState.PrimaryState == "CONNECTED") || all.Count <= 0)
                return;
            XML_DeviceRequest[] request = new XML_DeviceRequest[all.Count];
            for (int index = 0; index < all.Count; ++index)
            {
                request[index] = new XML_DeviceRequest();
                request[index].DeviceType = all[index].DeviceTypes;
                request[index].DeviceID = all[index].Address;
            }
            XML_DeviceStatus[] status = this._transport.GetStatus(request);
            if (status == null)
                return;
            foreach (XML_DeviceStatus item in status)
            {
                // A failure for one status item is only traced, so the remaining items still
                // update.
                try
                {
                    this.FindFirstChild<SymmetryTreeBase>(x => x.DeviceTypes == item.DeviceType && x.Address == item.DeviceID, false).UpdateStates(new HashSet<string>(item.Status.Select<XML_Status, string>(y => y.StatusCode)));
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format("symmetry: RefreshChildStatus: {0}", ex.Message));
                }
            }
        }

        /// <summary>
        /// Transport setup runs on a pool task after a one-second delay. The polling thread starts
        /// only after the first Connect attempt returns.
        /// </summary>
        protected override void onInit(Msg message)
        {
            base.onInit(message);
            Task.Factory.StartNew(() =>
           {
               Thread.Sleep(1000);
               this._transport = new Transport();
               this._transport.Opened += new EventHandler(this.opened);
               this._transport.Faulted += new EventHandler(this.faulted);
               this._transport.Closed += new EventHandler(this.closed);
               this._transport.ErrorEvent += new EventHandler<ErrorEventArgs>(this.transportErrorEvent);
               this._transport.AlarmsEvent += new EventHandler<AlarmsArgs>(this.transportAlarmsEvent);
               this._transport.Connect(this._login, this._password);
               this._isEnabled = true;
               // A background thread does not keep the process alive once the window closes.
               this._keepAlive = new Thread(new ThreadStart(this.keepAlive))
               {
                   IsBackground = true
               };
               this._keepAlive.Start();
           });
        }

        /// <summary>
        /// Every Transport failure, including a failed Connect, leads here: wait a second, then
        /// reconnect with the current credentials.
        /// </summary>
        private void transportErrorEvent(object sender, ErrorEventArgs e)
        {
            Thread.Sleep(1000);
            this._transport.Connect(this._login, this._password);
        }

        /// <summary>
        /// Closed and faulted both mark the device disconnected and pause polling. The loop keeps
        /// running and resumes after the next opened.
        /// </summary>
        private void closed(object sender, EventArgs e)
        {
            this._deviceState.SetMainState("DISCONNECTED");
            this._isUpdateEvent = false;
        }

        private void faulted(object sender, EventArgs e)
        {
            this._deviceState.SetMainState("DISCONNECTED");
            this._isUpdateEvent = false;
            Thread.Sleep(1000);
        }

        /// <summary>
        /// On each open it marks the device connected and handles outstanding alarms. It can also
        /// take the server's latest event index as the counter. It then loads manual commands for
        /// every child, and only then allows polling.
        /// </summary>
        private void opened(object sender, EventArgs e)
        {
            this._deviceState.SetMainState("CONNECTED");
            this._transport.GetOldAlarm();
            if (this._update_event_id)
            {
                int lastEventIndex = this._transport.GetLastEventIndex();
                // Zero means no activity today or a failed request, so the stored counter is kept.
                if (lastEventIndex != 0)
                    this._registry.LastEventNum = lastEventIndex;
            }
            foreach (SymmetryTreeBase symmetryTreeBase in this.FindAllChildren<SymmetryTreeBase>(true))
            {
                XML_Command[] xmlCommandArray = this._transport.GetCommands(symmetryTreeBase.DeviceTypes, symmetryTreeBase.Address, enCommandType.MANUAL_COMMAND);
                symmetryTreeBase.CommandAll = xmlCommandArray.ToList<XML_Command>();
            }
            this._isUpdateEvent = true;
        }

        /// <summary>
        /// Stops the polling loop at its next check and detaches handlers, so closing raises no
        /// state change, then closes the session.
        /// </summary>
        protected override void onDisable()
        {
            this._isEnabled = false;
            this._transport.Opened -= new EventHandler(this.opened);
            this._transport.Faulted -= new EventHandler(this.faulted);
            this._transport.Closed -= new EventHandler(this.closed);
            this._transport.ErrorEvent -= new EventHandler<ErrorEventArgs>(this.transportErrorEvent);
            this._transport.AlarmsEvent -= new EventHandler<AlarmsArgs>(this.transportAlarmsEvent);
            this._transport.Close();
        }

        /// <summary>
        /// Disable closed the session and dropped its handlers; enable starts them again as init
        /// does.
        /// </summary>
        protected override void onEnable(Msg message) => this.onInit(message);

        /// <summary>
        /// Same teardown as onDisable.
        /// </summary>
        protected override void onDelete()
        {
            this._isEnabled = false;
            this._transport.Opened -= new EventHandler(this.opened);
            this._transport.Faulted -= new EventHandler(this.faulted);
            this._transport.Closed -= new EventHandler(this.closed);
            this._transport.ErrorEvent -= new EventHandler<ErrorEventArgs>(this.transportErrorEvent);
            this._transport.AlarmsEvent -= new EventHandler<AlarmsArgs>(this.transportAlarmsEvent);
            this._transport.Close();
        }
    }
}
