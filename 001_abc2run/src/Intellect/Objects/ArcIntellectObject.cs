/*
 * Mirrors one ARC unit's events and status into the object tree. On first init it attaches to its
 * Abc2IntellectObject parent's ReceiveEvent and ReaderSatus events, and it detaches on disable,
 * delete or release. A plain event passes only when its source type is not specified and its
 * source address equals Address; IntellectEventConverter then turns it into messages. A status
 * report for the same address becomes a set of state flags, which is sent only when it differs
 * from the last one sent.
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
    class ArcIntellectObject : CommonTreeBase
    {
        /// <summary>
        /// Last state sent. It starts empty, and every status path below adds at least one flag, so
        /// the first report for this address is always sent.
        /// </summary>
        private ObjectState _state = new ObjectState();
        private Abc2IntellectObject _parentAbc;
        internal Byte Address { get; private set; }
        internal Boolean Line { get; private set; }

        internal ArcIntellectObject(Msg msg) : base(msg) { }

        protected override void onFirstInit(Msg msg)
        {
            _parentAbc = GetParent<Abc2IntellectObject>();
            _parentAbc.ReceiveEvent += receiveEvent;
            _parentAbc.ReaderSatus += acrIntellectObjectReaderStatus;
        }

        protected override void onParamsChanged()
        {
            Address = DrarerexParams.GetParamAsByte("_address");
            Line = DrarerexParams.GetParamAsBool("_line");
        }

        protected override void onDisableDeleteOrRelease()
        {
            _parentAbc.ReceiveEvent -= receiveEvent;
            _parentAbc.ReaderSatus -= acrIntellectObjectReaderStatus;
        }

        private void receiveEvent(Object sender, AbcReceiveEventEventArgs e)
        {
            if (e.Event.EventType != AbcEventType.Event ||
                e.Event.EventData.SourceType != AbcSourceType.NotSpecified ||
                e.Event.EventData.SourceAddress != Address)
                return;

            using (IDatabaseConnection connection = _parentAbc.DeviceAssociationStorage.CreateConnection())
            {
                connection.Open();

                var messages = IntellectEventConverter.GetMsgEvent(this, e.Event.EventData, connection);
                if (messages != null)
                {
                    // IsHandled is set whenever the converter returns a list, even an empty one; a
                    // null result leaves the event unmarked.
                    e.IsHandled = true;
                    messages.ForEach(SendMessage);
                }
            }
        }

        private void acrIntellectObjectReaderStatus(Object sender, AbcReaderStatusEventArgs e)
        {
            if (e.Address != Address)
                return;

            ObjectState state = new ObjectState();
            if (e.Status == null)
            {
                state.Add("UNKNOWN");
            }
            else
            {
                // A fault on either supply maps to the one AC_DC_TROUBLE flag.
                if (e.Status.AcTrouble || e.Status.DcTrouble)
                    state.Add("AC_DC_TROUBLE");
                if (e.Status.TamperAlarm)
                    state.Add("TAMPER_ALARM");

                if (state.Count == 0)
                    state.Add("NORMAL");
            }

            // ObjectState equality compares only the flag sets, not Timestamp, so a repeated
            // identical report sends nothing.
            if (_state.Equals(state))
                return;

            _state = state;
            sendSetState(_state);
        }
    }
}
