/*
 * Defines the state names sent in set-state messages, plus MultiState, which tracks one object's
 * communication state and one bit per sub-state and turns changes into events and a set-state
 * message for its owner. Callers record changes with ChangeCommState and ChangeSubState, then call
 * ComparePrevAndProcessToCore. That call compares the current comm state and bits against the
 * snapshot taken at the end of the previous call, then stores a new snapshot. Losing or
 * invalidating communication clears the bits and the snapshot, so after recovery every set bit is
 * reported again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;

namespace QuadeDor {
    internal abstract class IntrepidStates {
        #region string definitions
        /// <summary>
        /// These names fill the set-state message; LOST, NORM, INVALID, ALARM and UNARMED also
        /// serve as event names.
        /// </summary>
        internal const string LOST = "LOST";
        internal const string NORM = "NORM";
        internal const string INVALID = "INVALID";
        internal const string ALARM = "ALARM";
        internal const string PATH = "PATH";
        internal const string TRAP = "TRAP";
        internal const string SENSOR = "SENSOR";
        internal const string TAMPER = "TAMPER";
        internal const string SERVICE = "SERVICE";
        internal const string AUX = "AUX";
        internal const string UTIL = "UTIL";
        internal const string CABLE = "CABLE";
        internal const string UNARMED = "UNARMED";
        internal const string LONG_ALARM = "LONG_ALARM";
        internal const string WAS_ALARM = "WAS_ALARM";

        internal const string EXT_ALARM = "EXT_ALARM";
        internal const string FALSE_ALARM = "FALSE_ALARM";
        #endregion

    
        #region multistate extention
        public class MultiState {
            public event EventHandler CommStateChanged;

            public MultiState(IntrepidBaseObj owner) {
                _owner = owner;
                // Bit indexes come from (int)SubStateMasks values, and the array has one bit per
                // enum name, so each mask value must lie between 0 and count-1.
                _subStatesCount = Enum.GetNames(typeof(SubStateMasks)).Count();
                _comm = CommState.Unknown;
                _subStates = new BitArray(_subStatesCount);
                _prevComm = CommState.Unknown;
                // A null snapshot means there is no comparison base, so applySubState reports
                // every set bit as new.
                _prevSubStates = null;
            }

            #region properties
            public bool IsOnline { get { return _comm == CommState.Norm; } }
            public bool IsUnarmed { get { return _subStates.Get((int)SubStateMasks.Unarmed); } }
            #endregion

            #region public methods
            /// <summary>
            /// Setting the current state again does nothing, so CommStateChanged fires only on a
            /// real change.
            /// </summary>
            public void ChangeCommState(CommState state) {
                if (_comm == state) { 
                    return; 
                }

                _prevComm = _comm;
                _comm = state;

                onCommStateChanged();
            }

            /// <summary>
            /// Clears all bits and the snapshot but keeps a Lost previous state. The next compare
            /// after communication returns therefore still sees a change and reports NORM.
            /// </summary>
            public void CleanStates() {
                if (_prevComm != CommState.Lost) {
                    _prevComm = CommState.Unknown;
                }
                _prevSubStates = null;
                _subStates = new BitArray(_subStatesCount);
            }

            private void onCommStateChanged() {
                // The handler is copied to a local so an unsubscribe between the null check and
                // the call cannot lead to a null call.
                EventHandler handler = CommStateChanged;
                if (handler != null) {
                    handler(this, EventArgs.Empty);
                }
            }

            public void ChangeSubState(SubStateMasks mask, bool state) {
                // While disarmed, every bit except Unarmed ignores updates, so alarms raised
                // during a disarm are never stored or reported.
                if (IsUnarmed && mask != SubStateMasks.Unarmed) {
                    return;
                }

                _subStates.Set((int)mask, state);
            }

            public void ComparePrevAndProcessToCore(string armDisarmParam0 = "") {
                var events = new List<string>();
                var subStates = new List<string>();

                //det first message of persistence session and do not generate 
                //communication change event.
                if (_comm == CommState.Unknown) {
                    // Only the comm state becomes Norm; _prevComm and the snapshot stay as they
                    // were. The next call therefore reports set bits as new and adds NORM, because
                    // _prevComm is not Norm.
                    _comm = CommState.Norm;
                    return;
                }

                // Repeated Lost or Invalid calls send nothing; an unchanged Norm still goes on to
                // compare the bits.
                if (_prevComm == _comm) {
                    if (_comm == CommState.Lost || _comm == CommState.Invalid) {
                        return;
                    }
                    //if comm state is not changed BUT is not LOST or INVALID then need to process normal states
                }

                //now processing new comm state
                switch (_comm) {
                    case CommState.Norm: {
                        processCommNormalStates(events, subStates);
                    } break;
                    // Lost and Invalid send a single event and a state of the same name, then
                    // reset the bits and the snapshot. Whatever was active before the loss is
                    // reported afresh once communication is back.
                    case CommState.Invalid:
                    case CommState.Lost: {
                        events.Clear();
                        events.Add(_comm == CommState.Invalid ? INVALID : LOST);

                        subStates.Clear();
                        subStates.Add(_comm == CommState.Invalid ? INVALID : LOST);

                        _subStates = new BitArray(_subStatesCount);
                        _prevSubStates = null;
                    } break;
                }
                
                foreach (string m in events) {
                    // A null event is a sub-state shown by state only (segment cells raise their own).
                    if (m == null) {
                        continue;
                    }
                    // Arm and disarm events are filtered by the NotifySegmentArm and
                    // NotifySegmentDisarm settings; the set-state message below is sent either
                    // way.
                    if (m == IntrepidEvents.ARMED && !QuadeDor.intrepid3_run.Properties.Settings.Default.NotifySegmentArm) {
                        continue;
                    }
                    if (m == UNARMED && !QuadeDor.intrepid3_run.Properties.Settings.Default.NotifySegmentDisarm) {
                        continue;
                    }

                    // armDisarmParam0 goes only with ARMED and UNARMED; every other event gets an
                    // empty parameter.
                    _owner.SendMessage(m, m == IntrepidEvents.ARMED || m == UNARMED ? armDisarmParam0 : string.Empty);
                }

                // With no state change no set-state message is sent, though events may still have
                // gone out.
                if (subStates.Count != 0) {
                    _owner.SendCommonMessage(JaldeRen.CoreMessageHelper.GetSetStateMessage(_owner.CoreType,
                                                                                             _owner.CoreId,
                                                                                             subStates.ToArray()));
                }
              
                _prevComm = _comm;
                // The snapshot is a copy, so later ChangeSubState calls cannot alter it before the
                // next comparison.
                _prevSubStates = new BitArray(_subStates);
            }

            /// <summary>
            /// Builds the event and state lists for a Norm comm state. The order of the
            /// applySubState calls sets the order in which events are sent.
            /// </summary>
            private void processCommNormalStates(List<string> events, List<string> subStates) {
                // For the Unarmed bit the meaning is inverted: setting it sends UNARMED with state
                // UNARMED, and clearing it sends ARMED with no state.
                applySubState(events, subStates, SubStateMasks.Unarmed, IntrepidEvents.ARMED, UNARMED, UNARMED);

                // A fresh disarm wipes every other bit. The snapshot taken afterwards holds only
                // Unarmed, so a rearm starts from a clear set.
                if (subStates.Contains(UNARMED)) {
                    _subStates = new BitArray(_subStatesCount);
                    _subStates.Set((int) SubStateMasks.Unarmed, true);
                }
                
                // While disarmed, nothing but the arm change is reported.
                if (IsUnarmed) {
                    return;
                }

                applySubState(events, subStates, SubStateMasks.Tamper, IntrepidEvents.TAMPER_NORM, IntrepidEvents.TAMPER_ALARM, TAMPER);
                applySubState(events, subStates, SubStateMasks.Service, IntrepidEvents.SERVICE_NORM, IntrepidEvents.SERVICE_ALARM, SERVICE);
                applySubState(events, subStates, SubStateMasks.Sensor, IntrepidEvents.SENSOR_NORM, IntrepidEvents.SENSOR_ALARM, SENSOR);
                applySubState(events, subStates, SubStateMasks.Trap, IntrepidEvents.TRAP_NORM, IntrepidEvents.TRAP_ALARM, TRAP);
                applySubState(events, subStates, SubStateMasks.Path, IntrepidEvents.PATH_NORM, IntrepidEvents.PATH_ALARM, PATH);
                applySubState(events, subStates, SubStateMasks.Aux, IntrepidEvents.AUX_NORM, IntrepidEvents.AUX_ALARM, AUX);
                
                if (_owner.CoreType == IntrepidObjects.INTREPID3_PM_CS ||
                    _owner.CoreType == IntrepidObjects.INTREPID3_MTP_CS) {
                    // Cell types report Alarm only as a state: both event names are null, so the
                    // rising edge adds a null event and the falling edge adds nothing.
                    applySubState(events, subStates, SubStateMasks.Alarm, null, null, ALARM);
                }
                else {

                    // Relay outputs also push a NORM state when their alarm clears; other types
                    // get only the NORM event.
                    bool hasClearBeforeAlarm = _owner.CoreType == IntrepidObjects.INTREPID3_ROUT8 ||
                                               _owner.CoreType == IntrepidObjects.INTREPID3_ROUT16;

                    applySubState(events, subStates, SubStateMasks.Alarm, NORM, ALARM, ALARM,
                        hasClearBeforeAlarm ? NORM : string.Empty);
                }

                applySubState(events, subStates, SubStateMasks.Util, IntrepidEvents.UTIL_INACTIVE, IntrepidEvents.UTIL_ACTIVE, UTIL);
                // A cable fault is reported with the general ALARM state, not a cable-specific
                // one.
                applySubState(events, subStates, SubStateMasks.Cable, IntrepidEvents.CABLE_NORM, IntrepidEvents.CABLE_FAULT, ALARM);
                // These bits have no events and add a state only on their rising edge. Their
                // clearing adds nothing here, apart from the NORM state below when all bits are
                // clear.
                applySubState(events, subStates, SubStateMasks.LongAlarm, null, null, LONG_ALARM);
                applySubState(events, subStates, SubStateMasks.WasAlarm, null, null, WAS_ALARM);

                applySubState(events, subStates, SubStateMasks.ExternalAlarm, null, null, EXT_ALARM);
                applySubState(events, subStates, SubStateMasks.FalseAlarm, null, null, FALSE_ALARM);
                
                // Example: communication returns from Lost with no bit changes, or with only a
                // rearm, so the list is empty or holds just ARMED. A NORM event is then added
                // because _prevComm is not Norm.
                if ((events.Count == 0) || (events.Count == 1 && events.Contains(IntrepidEvents.ARMED))) {
                    if (_prevComm != CommState.Norm) {
                        events.Add(NORM);
                    }
                }
                // A NORM state is added when communication has just become Norm, or when the last
                // set bit has cleared. A clear that leaves another bit set adds nothing.
                if (subStates.Count == 0) {
                    if (_prevComm != CommState.Norm || 
                            (isNormalSubstate(_subStates) && !isNormalSubstate(_prevSubStates))) {
                        subStates.Add(NORM);
                    }
                }
            }
            #endregion

            #region properties
            /// <summary>
            /// Lists every bit as text such as "True: Unarmed", in enum name order.
            /// </summary>
            public List<string> GetSubstates {
                get {
                    var substates = new List<string>();
                    var supStateNames = Enum.GetNames(typeof(SubStateMasks)).ToList();
                    for (int i = 0; i < supStateNames.Count; i++) { 
                        substates.Add(string.Format("{0}: {1}", _subStates.Get(i), supStateNames[i]));
                    }
                    return substates;
                }
            }

            /// <summary>
            /// Returns the masks whose bits are set, casting each index back to SubStateMasks.
            /// </summary>
            public List<SubStateMasks> GetActiveSubstates
            {
                get
                {
                    var substates = new List<SubStateMasks>();
                    var supStateNames = Enum.GetNames(typeof(SubStateMasks)).ToList();
                    for (int i = 0; i < supStateNames.Count; i++)
                    {
                        if (_subStates.Get(i))
                        {
                            substates.Add((SubStateMasks)i);
                        }
                    }
                    return substates;
                }
            }

            /// <summary>
            /// Gives the same text as GetSubstates, but read from the snapshot taken by the last
            /// ComparePrevAndProcessToCore.
            /// </summary>
            public List<string> GetPrevSubstates {
                get {
                    var substates = new List<string>();
                    var supStateNames = Enum.GetNames(typeof(SubStateMasks)).ToList();
                    for (int i = 0; i < supStateNames.Count; i++) {
                        substates.Add(string.Format("{0}: {1}", _prevSubStates.Get(i), supStateNames[i]));
                    }
                    return substates;
                }
            }
            #endregion

            #region private methods
            /// <summary>
            /// True when no bit is set; an empty array also counts as normal.
            /// </summary>
            private static bool isNormalSubstate(BitArray substates) { 
                bool isNormal = true;
                for (int i = 0; i < substates.Count; i++) { 
                    if (substates[i]) {
                        isNormal = false;
                        break;
                    }
                }
                return isNormal;
            }

            /// <summary>
            /// With no snapshot, only a set bit is reported, as its alarm event and alarm state.
            /// Otherwise only an edge counts: a rising edge adds alarmState and alarmEvent, and a
            /// falling edge adds normalEvent plus normState when one is given. A null normalEvent
            /// makes the falling edge silent. Example: Tamper false before and true now gives
            /// TAMPER_ALARM and TAMPER.
            /// </summary>
            private void applySubState(List<string> events, List<string> subStates, SubStateMasks substate,
                                       string normalEvent, string alarmEvent, string alarmState, string normState = "") {
                if (_prevSubStates == null) {
                    if (_subStates.Get((int)substate)) { 
                        events.Add(alarmEvent);
                        subStates.Add(alarmState);
                    }
                    return;
                }

                if (_subStates.Get((int)substate) == _prevSubStates.Get((int)substate)) {
                    //new substate is equal to prev
                    return;
                }

                if (_subStates.Get((int)substate)) {
                    subStates.Add(alarmState);
                    events.Add(alarmEvent);
                }
                else if (normalEvent != null) {
                    if (!string.IsNullOrEmpty(normState)) {
                        subStates.Add(normState);
                    }
                    events.Add(normalEvent);
                }
            }

            
            #endregion

            #region private fields
            private readonly int _subStatesCount;

            /// <summary>
            /// The owner receives every event and the set-state message and supplies the CoreType
            /// and CoreId used in it.
            /// </summary>
            private IntrepidBaseObj _owner;
            
            /// <summary>
            /// _prevComm and _prevSubStates are the comparison base for the next
            /// ComparePrevAndProcessToCore call.
            /// </summary>
            private CommState _prevComm;
            private System.Collections.BitArray _prevSubStates;

            private CommState _comm;
            private System.Collections.BitArray _subStates;
            #endregion
        }
        #endregion
    }
}
