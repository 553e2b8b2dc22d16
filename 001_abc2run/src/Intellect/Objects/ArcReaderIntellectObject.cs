/*
 * Represents one reader of an ARC unit. It turns control messages into commands on the controller
 * connection, handles card access requests and plain events addressed to the reader, and tracks
 * the reader's status flags. The reader's bus address comes from GetHardwareAddress, which
 * combines the parent ARC's Address with this object's own Address, so both parents looked up in
 * onFirstInit are needed by every handler. Each command is handed to the Abc2IntellectObject
 * parent as a callback that receives the connection and reports *_SUCCESS or *_FAIL. Events and
 * status reports arrive through the parent's ReceiveEvent and ReaderSatus events, which are
 * attached once and detached on disable, delete or release.
 */
using System;
using DRAREREX.Misc;
using abc_2_run.Communication;
using abc_2_run.Intellect.Utils;
using JaldeRen;
using JaldeRen.Storage;
using JaldeRen.Storage.Database;

namespace abc_2_run.Intellect.Objects
{
    class ArcReaderIntellectObject : CommonTreeBase
    {
        /// <summary>
        /// Last state sent. Each new report is compared against it, so only changes, and only
        /// states not older than it, go out.
        /// </summary>
        private ObjectState _state = new ObjectState();
        private Abc2IntellectObject _parentAbc;
        private ArcIntellectObject _parentArc;

        internal Byte Address { get; private set; }
        internal Boolean DeactivateCardGuest { get; private set; }
        internal Boolean AntipassbackIgnore { get; private set; }
        internal Boolean IgnoreFireSensor { get; private set; }
        internal Boolean Tambour { get; private set; }
        internal Byte UnlockTime { get; private set; }
        internal Byte PassageTime { get; private set; }

        internal ArcReaderIntellectObject(Msg prms) : base(prms) { }

        protected override void onFirstInit(Msg msg)
        {
            _parentAbc = GetParent<Abc2IntellectObject>();
            // The ARC parent is kept because its Address is part of the hardware address computed
            // for every command, event and status check.
            _parentArc = GetParent<ArcIntellectObject>();
            _parentAbc.ReceiveEvent += receiveEvent;
            _parentAbc.ReaderSatus += arcReaderIntellectObjectReaderSatus;
        }

        protected override void onDisableDeleteOrRelease()
        {
            _parentAbc.ReceiveEvent -= receiveEvent;
            _parentAbc.ReaderSatus -= arcReaderIntellectObjectReaderSatus;
        }

        /// <summary>
        /// Runs on every init and parameter change, so a new Address takes effect on the next
        /// command, event or status report.
        /// </summary>
        protected override void onParamsChanged()
        {
            Address = DrarerexParams.GetParamAsByte("_address");
            DeactivateCardGuest = DrarerexParams.GetParamAsBool("_deactivate_card_guest");
            AntipassbackIgnore = DrarerexParams.GetParamAsBool("_antipassback_ignore");
            IgnoreFireSensor = DrarerexParams.GetParamAsBool("_ignore_fire_sensor");
            Tambour = DrarerexParams.GetParamAsBool("_tambour");
            UnlockTime = DrarerexParams.GetParamAsByte("_unlock_time");
            PassageTime = DrarerexParams.GetParamAsByte("_passage_time");
        }

        protected override void onMessage(Msg msg)
        {
            // Actions not listed here are ignored without any reply.
            switch (msg.Action)
            {
                case "DUTY":
                    duty(msg);
                    break;
                case "CLOSE":
                    close(msg);
                    break;
                case "OPEN":
                    open(msg);
                    break;
                case "FORCED_ACCESS":
                    forcedAccess(msg);
                    break;
                case "ARC_ON":
                    arcOn(msg);
                    break;
                case "ARC_OFF":
                    arcOff(msg);
                    break;
            }
        }

        private void duty(Msg msg)
        {
            // The address is read before the callback is created. The command therefore goes to
            // the address that was valid when the message arrived, even if parameters change
            // before the callback runs.
            Byte address = GetHardwareAddress();
            _parentAbc.AddTaskAbcConnection((AbcConnectionExt abcConnection) =>
                {
                    try
                    {
                        abcConnection.ReaderDuty(address);
                        sendEventMessage("DUTY_SUCCESS");
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the connection is reported as DUTY_FAIL with the
                        // exception message and is not rethrown; the other command methods below
                        // follow the same pattern.
                        sendEventMessage("DUTY_FAIL", ex.Message);
                    }
                });
        }

        private void close(Msg msg)
        {
            Byte address = GetHardwareAddress();
            _parentAbc.AddTaskAbcConnection((AbcConnectionExt abcConnection) =>
                {
                    try
                    {
                        abcConnection.ReaderClose(address);
                        sendEventMessage("CLOSE_SUCCESS");
                    }
                    catch (Exception ex)
                    {
                        sendEventMessage("CLOSE_FAIL", ex.Message);
                    }
                });
        }

        private void open(Msg msg)
        {
            Byte address = GetHardwareAddress();
            _parentAbc.AddTaskAbcConnection((AbcConnectionExt abcConnection) =>
                {
                    try
                    {
                        abcConnection.ReaderOpen(address);
                        sendEventMessage("OPEN_SUCCESS");
                    }
                    catch (Exception ex)
                    {
                        sendEventMessage("OPEN_FAIL", ex.Message);
                    }
                });
        }

        private void forcedAccess(Msg msg)
        {
            Byte address = GetHardwareAddress();
            _parentAbc.AddTaskAbcConnection((AbcConnectionExt abcConnection) =>
                {
                    try
                    {
                        abcConnection.ReaderForcedAccess(address);
                        sendEventMessage("FORCED_ACCESS_SUCCESS");
                    }
                    catch (Exception ex)
                    {
                        sendEventMessage("FORCED_ACCESS_FAIL", ex.Message);
                    }
                });
        }

        private void arcOn(Msg msg)
        {
            Byte address = GetHardwareAddress();
            _parentAbc.AddTaskAbcConnection((AbcConnectionExt abcConnection) =>
                {
                    try
                    {
                        abcConnection.ReaderArcOn(address);
                        sendEventMessage("ARC_ON_SUCCESS");
                    }
                    catch (Exception ex)
                    {
                        sendEventMessage("ARC_ON_FAIL", ex.Message);
                    }
                });
        }

        private void arcOff(Msg msg)
        {
            Byte address = GetHardwareAddress();
            _parentAbc.AddTaskAbcConnection((AbcConnectionExt abcConnection) =>
                {
                    try
                    {
                        abcConnection.ReaderArcOff(address);
                        sendEventMessage("ARC_OFF_SUCCESS");
                    }
                    catch (Exception ex)
                    {
                        sendEventMessage("ARC_OFF_FAIL", ex.Message);
                    }
                });
        }

        private void receiveEvent(Object sender, AbcReceiveEventEventArgs e)
        {
            // Computed once per event, so both branches compare against the same address.
            Byte address = GetHardwareAddress();
            switch (e.Event.EventType)
            {
                case AbcEventType.Event:
                    {
                        // Same filter as the ARC unit's handler, but matched against this reader's
                        // hardware address.
                        if (e.Event.EventData.SourceType != AbcSourceType.NotSpecified ||
                            e.Event.EventData.SourceAddress != address)
                            return;

                        using (IDatabaseConnection connection = _parentAbc.DeviceAssociationStorage.CreateConnection())
                        {
                            var messages = IntellectEventConverter.GetMsgEvent(this, e.Event.EventData, connection);
                            // A null result returns without marking the event handled; the using
                            // block still disposes the connection.
                            if (messages == null)
                                return;

                            e.IsHandled = true;
                            messages.ForEach(SendMessage);
                        }
                    }
                    break;
                case AbcEventType.ReaderAccessRequestEvent:
                    {
                        // Access requests are matched by reader number against the hardware
                        // address, with no source type check.
                        if (e.Event.ReaderAccessRequestEventData.ReaderNumber != address)
                            return;

                        // A request with RarCode 175 skips the user lookup and sends nothing, but
                        // it still falls through to be marked handled below.
                        if (e.Event.ReaderAccessRequestEventData.RarCode != 175)
                        {

                            // Facility and code are compared as strings, both in the user lookup
                            // and when finding the card's position in user.Cards.
                            var cardFacility = e.Event.ReaderAccessRequestEventData.CardFacility.ToString();
                            var cardCode = e.Event.ReaderAccessRequestEventData.CardCode.ToString();
                            User user = User.GetUserByCard(cardFacility, cardCode);
                            if (user != null)
                            {
                                // Stays -1 when none of the user's cards has this facility and
                                // code; otherwise the first matching card wins.
                                int cardIndex = -1;
                                for (int i = 0; i < user.Cards.Count; i++)
                                {
                                    if (user.Cards[i].Facility == cardFacility && user.Cards[i].Code == cardCode)
                                    {
                                        cardIndex = i;
                                        break;
                                    }
                                }
                                // The access decision comes from the user's CheckAccessState for
                                // this object's CoreId and CoreType.
                                AccessState status = user.CheckAccessState(CoreId, CoreType, true, true);
                                // Each listed AccessState maps to one event. A state not listed
                                // here sends nothing, yet the request is still marked handled.
                                switch (status)
                                {
                                    case AccessState.AccessAllowed:
                                        // The permit request goes out before the controller is
                                        // asked to open. ACCESS_IN is sent only after
                                        // ReaderForcedAccess returns without throwing.
                                        SendMessage(IntellectEventConverter.GetIntellectEvent(this, "INTELLECT_ACCESS_PERMIT_REQUEST", user, cardIndex));
                                        _parentAbc.AddTaskAbcConnection((AbcConnectionExt abcConnection) =>
                                            {
                                                try
                                                {
                                                    abcConnection.ReaderForcedAccess(address);
                                                    sendEventMessage("INTELELCT_FORCED_ACCESS_SUCCESS");
                                                    SendMessage(IntellectEventConverter.GetIntellectEvent(this, "ACCESS_IN", user, cardIndex));
                                                }
                                                catch (Exception ex)
                                                {
                                                    sendEventMessage("INTELELCT_FORCED_ACCESS_FAIL", ex.Message);
                                                }
                                            });
                                        break;
                                    // These three denial reasons share one forbid event.
                                    case AccessState.WrongAccessPoint:
                                    case AccessState.NeverLevel:
                                    case AccessState.WrongLevel:
                                        SendMessage(IntellectEventConverter.GetIntellectEvent(this, "INTELLECT_ACCESS_FORBID_AL_EVENT", user, cardIndex));
                                        break;
                                    case AccessState.CardExpired:
                                        SendMessage(IntellectEventConverter.GetIntellectEvent(this, "INTELLECT_ACCESS_FORBID_DC_EVENT", user, cardIndex));
                                        break;
                                    case AccessState.UserBlocked:
                                        SendMessage(IntellectEventConverter.GetIntellectEvent(this, "INTELLECT_ACCESS_FORBID_P_EVENT", user, cardIndex));
                                        break;
                                    case AccessState.WrongTimezone:
                                        SendMessage(IntellectEventConverter.GetIntellectEvent(this, "INTELLECT_ACCESS_FORBID_TZ_EVENT", user, cardIndex));
                                        break;
                                }
                            }
                            else
                                SendMessage(IntellectEventConverter.GetIntellectEvent(this, "INTELLECT_ACCESS_FORBID_UC_EVENT", e.Event.ReaderAccessRequestEventData.CardFacility, e.Event.ReaderAccessRequestEventData.CardCode));
                        }
                        // Every access request for this reader is marked handled whatever the
                        // outcome. This includes an unknown card, which is reported with the raw
                        // facility and code values rather than their strings.
                        e.IsHandled = true;
                    }
                    break;
            }
        }

        private void arcReaderIntellectObjectReaderSatus(Object sender, AbcReaderStatusEventArgs e)
        {
            if (e.Address != GetHardwareAddress())
                return;

            ObjectState state = new ObjectState();
            // Flags are built in priority order. No status gives only UNKNOWN, and a disconnected
            // reader gives only the disconnect flag. Otherwise the set holds the alarm flags plus
            // one mode flag.
            if (e.Status == null)
            {
                state.Add("UNKNOWN");
            }
            else if (!e.Status.Connect)
            {
                state.Add("DISCONENCT");
            }
            else
            {
                if (e.Status.AccessAlarm)
                    state.Add("ACCESS_ALARM");
                if (e.Status.ErrorPassage)
                    state.Add("ERROR_PASSAGE");
                if (e.Status.RarControl)
                    state.Add("RAR_CONTROL");

                switch (e.Status.Mode)
                {
                    case AbcReaderMode.Duty:
                        state.Add("DUTY");
                        break;
                    case AbcReaderMode.Open:
                        state.Add("OPEN");
                        break;
                    case AbcReaderMode.Close:
                        state.Add("CLOSE");
                        break;
                    default:
                        // An unrecognised mode replaces the whole set, so any alarm flags gathered
                        // above are dropped and only UNKNOWN remains.
                        state = new ObjectState("UNKNOWN");
                        break;
                }
            }

            // An identical flag set is not resent, and a state created earlier than the stored one
            // is dropped. For example, if a report created at tick 100 finishes after one created
            // at tick 120 was stored, the tick-100 state is discarded.
            if (_state.Equals(state) || _state.Timestamp > state.Timestamp)
                return;

            _state = state;
            sendSetState(_state);
        }

        /// <summary>
        /// Combines the ARC unit's Address with this reader's one-based Address: ARC 16 with reader
        /// 1 gives 16, and with reader 3 gives 18. The sum is cast to a byte and wraps, so ARC 255
        /// with reader 2 gives 256, which becomes 0.
        /// </summary>
        public Byte GetHardwareAddress()
        {
            return (byte)(_parentArc.Address + Address - 1);
        }
    }
}
