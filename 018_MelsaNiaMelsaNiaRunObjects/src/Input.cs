/*
 * Mirrors one controller input as an Intellect object. Incoming link state, on/off level, blocking
 * flag and IAS status byte are cached in fields, and each change becomes state names pushed to
 * StatesManager.Inst. Ports whose "_mode" is 1–6 or 13–18 are treated as IAS zones and decode the
 * status byte. Other ports map their level through a name table built from the icon parameters.
 * Plain-input changes go through sendNewStateToIntellect, which drops repeats and, when
 * "_gen_event" is 1, also sends an event through the message sender. The name table is only built
 * when Parameters is assigned, and sendNewStateToIntellect reads it.
 */
using System;
using System.Collections.Generic;

using BitUtils = JaldeRen.BitUtils;

namespace MelsaNia.MelsaNiaRun.Objects
{
    public class Input : BaseChild
    {
        /// <summary>
        /// Abstract input state; sendNewStateToIntellect turns it into the Intellect state name
        /// through _intellectState2Name.
        /// </summary>
        private enum IntellectState : int { UNKNOWN = 0, ON, OFF, LOST }
        /// <summary>
        /// Rebuilt on each Parameters assignment; UNKNOWN and LOST are always present, while ON and
        /// OFF are present only when "_icons_set" is 0, 1 or 2.
        /// </summary>
        private Dictionary<IntellectState, string> _intellectState2Name;
        /// <summary>
        /// Last name sent by sendNewStateToIntellect, used to drop repeats; set to null after an
        /// IAS zone update so the next link state is sent even if its name matches.
        /// </summary>
        private string _intellectStateName;
        /// <summary>
        /// Last abstract state actually sent; UNKNOWN here lets a plain input report OFF even while
        /// operator handling is enabled.
        /// </summary>
        private IntellectState _intellectState;
        private LinkState _linkState;
        /// <summary>
        /// Null until the controller first reports a level; while null, a linked plain input sends
        /// nothing.
        /// </summary>
        private bool? _state;
        /// <summary>
        /// Null means the blocking flag is unknown, at start or after the link drops, which
        /// NeedToUpdateBlocked reports.
        /// </summary>
        private bool? _blocked;
        private bool _zoneArm;
        /// <summary>
        /// Set on every Parameters assignment except INIT, so an event is generated even when the
        /// state equals the stored "actual_state".
        /// </summary>
        private bool _forceEventUpdate;
        /// <summary>
        /// Set by HandleAlarm and read and cleared by the next plain-input update, allowing one OFF
        /// report while operator handling is enabled.
        /// </summary>
        private bool _alarmHandledByOperator;
        /// <summary>
        /// Raw IAS status byte: bit 7 flags blocking and the low seven bits hold the zone code;
        /// zeroed whenever the link leaves LINK_SET.
        /// </summary>
        private byte _iasStatus;

        /// <summary>
        /// State names sent to StatesManager for IAS zones, separate from the names held in
        /// _intellectState2Name.
        /// </summary>
        internal static class InputIasState
        {
            internal const string ARM = "IAS_ARM";
            internal const string NORMAL = "IAS_NORMAL";
            internal const string UNKNOWN = "IAS_UNKNOWN";
            internal const string TAMPER = "IAS_TAMPER";
            internal const string ALARM = "IAS_ALARM";
            internal const string ACTUATED = "IAS_ACTUATED";
            internal const string FAULT = "IAS_FAULT";
            internal const string BLOCKED = "IAS_BLOCKED";
        }

        public Input(DRAREREX.Misc.Msg msg, MessageSenderWrapper messageSender) : base(msg, messageSender)
        { }

        internal override DRAREREX.Misc.Msg Parameters 
        { 
            get => base.Parameters;
            // The base parameters must be stored before the name table is rebuilt from them, and
            // resetState then resends the state using the new table.
            set
            {
                base.Parameters = value;
                //
                // Обновляем таблицу соответствия состояния входа состоянию объекта интеллекта.
                updateIntellectState2Name();
                //
                if (value.Action != "INIT")  // Основной поток вызывает сеттер при старте и первый раз вместе с INIT.
                {
                    _forceEventUpdate = true;  // Контроллер обновил параметры микро. Надо будет обновить событие в Интеллект.
                }
                // 
                resetState();
            }
        }

        internal bool? Blocked => _blocked;
        internal bool NeedToUpdateBlocked => !_blocked.HasValue;
        internal bool isIAS // Я считаю возможнным работу порта как входа ИАС.
        {
            get
            {
                // For example, mode 4 or 15 gives an IAS zone, while 0, 7–12 or anything above 18
                // gives a plain input.
                int mode = Parameters.GetParamAsInt32("_mode");
                return (1 <= mode && mode <=6) || (13 <= mode && mode <= 18);
            }
        }

        internal void UpdateBlocked(bool blocked)
        {
            // A bool compared with a null _blocked is unequal, so the first report after start or
            // after link loss is always pushed.
            if(blocked != _blocked) // Обновляем состояние в ИНТЕЛЛЕКТе только если состояние действительно изменилось.
            {
                _blocked = blocked;  // Значение присваиваем до вызова update, т.к. в нём нужно его проверить.
                updateBlockedInIntellect();
            }
        }

        internal override void UpdateState(LinkState newLinkState)
        {
            if (_linkState != newLinkState)
            {
                // Any state other than LINK_SET drops the cached blocking flag and IAS code. Stale
                // values are then not shown when the link returns, and NeedToUpdateBlocked asks
                // for a fresh flag.
                if (newLinkState != LinkState.LINK_SET)
                {
                    _blocked = null;  // Если контроллер недоступен - отменяем последнюю блокировку.
                    _iasStatus = 0;
                }
                _linkState = newLinkState;
                updateStateInIntellect();
            }
        }

        internal void UpdateState(bool state)
        {
            if (state != _state)
            {
                _state = state;
                updateStateInIntellect();
            }
        }

        /// <summary>
        /// With "_handle_by_operator" equal to 1, a plain input that returned to OFF keeps showing
        /// ON until this is called; the flag then lets the next update send OFF. Only the
        /// plain-input path reads and clears the flag.
        /// </summary>
        internal void HandleAlarm()
        {
            if (Parameters.GetParamAsInt32("_handle_by_operator") == 1)
            {
                _alarmHandledByOperator = true;
                updateStateInIntellect();  // Вызывем для срабатывания логики ОТР.
            }
        }

        internal void UpdateIASState(byte iasStatus, bool zoneArm)
        {
            // A change of the arm flag alone also triggers an update, since codes 2 and 3 decode
            // differently depending on it.
            if (_iasStatus != iasStatus || _zoneArm != zoneArm)
            {
                _iasStatus = iasStatus;
                _zoneArm = zoneArm;
                updateStateInIntellect();
            }
        }

        internal override void ParentStateUpdated(LinkState newState) => UpdateState(newState);

        private void updateStateInIntellect()
        {
            if(isIAS)  // Но для ИАС другая логика. Вынесем её в отдельный метод.
            {
                updateStateInIntellectIAS();
                return;
            }
            updateStateInIntellectNotIAS();
        }

        private void updateStateInIntellectIAS()
        {
            // A blocked IAS zone is shown only as BLOCKED, whatever its link or status.
            if (_blocked.HasValue && _blocked.Value)
            {
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, new string[] { "BLOCKED" }); // Блокировка (маскирование).
                return;
            }
            // UNKNOWN and LINK_LOST go through sendNewStateToIntellect, so they share its repeat
            // check and event logic; only a set link decodes the byte.
            switch (_linkState)   // Некоторые состояния не требуют разбора битов.
            {
                case LinkState.UNKNOWN:
                    sendNewStateToIntellect(IntellectState.UNKNOWN);
                    break;
                case LinkState.LINK_LOST:  // Не в линии.
                    sendNewStateToIntellect(IntellectState.LOST);
                    break;
                default: // В линии, нужно разбирать байт состояния.
                    List<string> intellectStates = new List<string>();
                    if (BitUtils.GetBit(_iasStatus, 7))
                    {
                        intellectStates.Add(InputIasState.BLOCKED); // Отказ (блокировка).
                    }
                    else  // Могут быть считанны только младшие биты!
                    {
                        // Example: 0x83 has bit 7 set and is reported as IAS_BLOCKED before
                        // reaching here, while 0x03 gives code 3.
                        int realValue = _iasStatus & 0x7F;
                        switch (realValue)
                        {
                            case 0:
                                intellectStates.Add(InputIasState.UNKNOWN);
                                break;
                            case 1: // Срабатывание тампера, нужно вернуть.
                                intellectStates.Add(InputIasState.TAMPER);
                                break;
                            case 2:  // Тревога, нужно вернуть.
                                // Example: with _zoneArm true, _action 2 gives ALARM and _action 5
                                // gives ACTUATED. _action 1, 3, 8, 9, 11 or 12 give ALARM even
                                // when disarmed, while 10 always gives ACTUATED.
                                int action = Parameters.GetParamAsInt32("_action");  // На какое состояние сработать ИАС зависит от параметра _action.
                                if ((_zoneArm && !((4 <= action && action <= 7) || action == 10)) || action == 1 || action == 3 || action == 8 || action == 9 || action == 11 || action == 12)
                                {
                                    intellectStates.Add(InputIasState.ALARM); // Тревога.
                                }
                                else
                                {
                                    intellectStates.Add(InputIasState.ACTUATED); // Сработка.
                                }
                                break;
                            case 3: // На охране.
                                if (_zoneArm)
                                {
                                    intellectStates.Add(InputIasState.ARM);  // На охране.
                                }
                                else
                                {
                                    intellectStates.Add(InputIasState.NORMAL); // Шлейф целый, не на охране.
                                }
                                break;
                            case 4:  // Неисправность, нужно вернуть.
                                intellectStates.Add(InputIasState.FAULT);
                                break;
                            default:
                                // An unrecognised code is only logged, and an empty state list is
                                // still sent below.
                                Program.Log.InfoFormat("Unknown status: {0}", realValue);
                                break;
                        }
                    }
                    if(intellectStates.Count > 1)
                    {
                        intellectStates.Remove(InputIasState.NORMAL);  // Если есть другие состояния, NORMAL удаляем.
                    }
                    // Without this, a later UNKNOWN or LINK_LOST whose name equals the last link
                    // state sent would be dropped by the repeat check.
                    _intellectStateName = null;  // Зоновые состояния не хранятся, следующее состояние связи будет отправлено.
                    StatesManager.Inst.UpdateState(IntellectType, IntellectId, intellectStates.ToArray());
                    break;
            }
        }

        private void updateStateInIntellectNotIAS()
        {
            // The operator flag is read and cleared first, so each HandleAlarm allows at most one
            // OFF report.
            bool isAlarm = _alarmHandledByOperator;
            _alarmHandledByOperator = false;

            switch (_linkState)
            {
                case LinkState.UNKNOWN:
                    sendNewStateToIntellect(IntellectState.UNKNOWN);
                    break;
                case LinkState.LINK_LOST:
                    sendNewStateToIntellect(IntellectState.LOST);
                    break;
                default:
                    if (!_state.HasValue) return;
                    // ON is always sent. OFF is sent only when operator handling is off, the
                    // operator has handled the alarm, or the last sent state was UNKNOWN, as with
                    // the first level after resetState; otherwise the input keeps showing ON.
                    if (_state.Value)
                        sendNewStateToIntellect(IntellectState.ON);
                    else if ((Parameters.GetParamAsInt32("_handle_by_operator") == 0) | isAlarm | _intellectState == IntellectState.UNKNOWN)
                    {
                        sendNewStateToIntellect(IntellectState.OFF);
                    }
                    break;
            }
        }

        private void updateBlockedInIntellect()
        {
            if(_blocked.HasValue && _blocked.Value)
            {
                StatesManager.Inst.UpdateState(IntellectType, IntellectId, new string[] { "BLOCKED" }); // Блокировка (маскирование).
                return;
            }
            if(isIAS)  // Для ИАС полностью обновляем всё состояние объекта интеллекта.
            {
                updateStateInIntellectIAS();
                return;
            }
            // A plain input resends its cached last name, so unblocking restores the state that
            // was hidden behind BLOCKED.
            StatesManager.Inst.UpdateState(IntellectType, IntellectId, new string[] { _intellectStateName });
        }

        private void sendNewStateToIntellect(IntellectState newIntellectState)
        {
            string newState = _intellectState2Name[newIntellectState];
            // Repeats are detected by name, and the name is cached even while blocked, so a later
            // unblock can restore it.
            if (_intellectStateName == newState)
                return;

            _intellectState = newIntellectState;
            _intellectStateName = newState;
            string[] intellectStates;
            // While blocked, StatesManager receives BLOCKED, but the real name stays cached above.
            if (_blocked.HasValue && _blocked.Value)
            {
                intellectStates = new string[] { "BLOCKED" }; // Маскирование.
            }
            else
            {
                intellectStates = new string[] { _intellectStateName };
            }
            StatesManager.Inst.UpdateState(IntellectType, IntellectId, intellectStates);

            if (Parameters.GetParamAsInt32("_gen_event") == 1)
            {
                // Link states carry no event; the enum names UNKNOWN and LINK_LOST equal the table
                // entries for UNKNOWN and LOST.
                if (_intellectStateName == LinkState.UNKNOWN.ToString() ||
                    _intellectStateName == LinkState.LINK_LOST.ToString())
                return;
            
                // "actual_state" is saved after each event, so a state equal to it is skipped
                // unless parameters changed after INIT. This covers the case where resetState
                // passes through UNKNOWN and then returns to the same level.
                if (_intellectStateName == Parameters.GetParam("actual_state") &
                    !_forceEventUpdate)
                    return;

                string eventType = _intellectStateName;
                // Example: icon set 1 with "_invert_icon" 1 maps ON to NORMAL; with
                // "_invert_event" 0, the event for ON uses OFF's name ALARM, undoing the icon
                // inversion for events only.
                if (Parameters.GetParamAsInt32("_invert_icon") != Parameters.GetParamAsInt32("_invert_event"))
                {
                    if (newIntellectState == IntellectState.ON)
                        eventType = _intellectState2Name[IntellectState.OFF];
                    else if (newIntellectState == IntellectState.OFF)
                        eventType = _intellectState2Name[IntellectState.ON];
                }

                string isHeader = string.Empty;
                // The param0 text comes from "_param0_active" for the active names and from
                // "_param0_normal" for the resting ones.
                if (eventType == "ON" || eventType == "ALARM" || eventType == "FAILURE")
                    isHeader = _parameters.GetParam("_param0_active");
                else if (eventType == "OFF" || eventType == "NORMAL")
                    isHeader = _parameters.GetParam("_param0_normal");

                _messageSender.SendEvent(new DRAREREX.Misc.Msg(IntellectType, IntellectId, eventType, $"param0<{isHeader}>"));

                // Recording the sent state lets the check above skip duplicate events.
                Parameters.SetParam("actual_state", _intellectStateName);
            }
        }

        private void updateIntellectState2Name()
        {
            _intellectState2Name = new Dictionary<IntellectState, string>();
            _intellectState2Name.Add(IntellectState.UNKNOWN, "UNKNOWN");
            // Example: "_icons_set" 2 with "_invert_icon" 0 maps ON to FAILURE and OFF to NORMAL,
            // and "_invert_icon" 1 swaps the pair. Any other set leaves ON and OFF unmapped, so
            // looking them up by indexer throws KeyNotFoundException.
            var intellectStateset = Parameters.GetParamAsInt32("_icons_set");
            var intellectStateInvert = Parameters.GetParamAsInt32("_invert_icon");

            switch (intellectStateset)
            {
                case 0:  // ДА/НЕТ
                    _intellectState2Name.Add(IntellectState.ON, intellectStateInvert == 0 ? "ON" : "OFF");
                    _intellectState2Name.Add(IntellectState.OFF, intellectStateInvert == 0 ? "OFF" : "ON");
                    break;
                case 1:  //  Тревога/Норма
                    _intellectState2Name.Add(IntellectState.ON, intellectStateInvert == 0 ? "ALARM" : "NORMAL");
                    _intellectState2Name.Add(IntellectState.OFF, intellectStateInvert == 0 ? "NORMAL" : "ALARM");
                    break;
                case 2:  // Неиспр/Норма
                    _intellectState2Name.Add(IntellectState.ON, intellectStateInvert == 0 ? "FAILURE" : "NORMAL");
                    _intellectState2Name.Add(IntellectState.OFF, intellectStateInvert == 0 ? "NORMAL" : "FAILURE");
                    break;
            }
            _intellectState2Name.Add(IntellectState.LOST, "LINK_LOST");
        }
        private void resetState()
        {
            // Runs after every Parameters assignment. Forcing the link to UNKNOWN sends UNKNOWN
            // and, unless the input is blocked, sets _intellectState to UNKNOWN, which lets the
            // next plain level report OFF.
            _linkState = LinkState.UNKNOWN;
            updateStateInIntellect();
        }
    }
}
