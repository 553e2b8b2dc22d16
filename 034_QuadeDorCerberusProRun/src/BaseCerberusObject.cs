/*
 * Tracks the state of one CerberusPro object that is configured by a parameter message, and
 * reports each change of that state to the host as events sent through the shared
 * MessageSenderWrapper. Callers feed it through UpdatePresentValue, UpdateStatusFlags and
 * UpdateParentState. Each of these compares the new input with the stored one and returns true, or
 * sends events, only when something differs. Raw BACnet present-value codes are mapped to host
 * state names by translateToIntellectState. That mapping is used both to send the difference
 * between the old and new state lists and, through getCurrentStates, to build the full set-state
 * message. Device and Child derive from this class.
 */
using log4net.Repository.Hierarchy;
using SharpHandlers;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.IO.BACnet;
using System.Linq;
using DRAREREX.Misc;


namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// базовый класс для объектов ЦерберусПро - дети и родители
    /// </summary>
    internal class BaseCerberusObject
    {
        /// <summary>
        /// контекст отправки сообщений
        /// </summary>
        protected readonly MessageSenderWrapper _messageSender;

        /// <summary>
        /// состояние линии
        /// </summary>
        private PropPresentValue _propPresentValue;

        /// <summary>
        /// статусы
        /// </summary>
        private BacnetStatusFlags? _bacnetStatusFlags;

        /// <summary>
        /// present values
        /// </summary>
        private List<string> _presentValues;

        /// <summary>
        /// состояние линии родителя
        /// </summary>
        private bool _parentLinkState = true;

        /// <summary>
        /// исходные параметры интеллекта
        /// </summary>
        protected Msg Parameters { get; private set; }

        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="parameters"></param>
        internal BaseCerberusObject(Msg parameters, MessageSenderWrapper messageSender)
        {
            // SubscriptionId starts empty. checkIfSubscribe must run after Parameters is assigned
            // because it reads the subscribe flag from it. Subscribe is virtual, so a Device's
            // override already applies during this base constructor.
            _messageSender = messageSender;
            Parameters = parameters;
            SubscriptionId = null;

            checkIfSubscribe();
        }

        /// <summary>
        /// обновить параметры
        /// </summary>
        /// <param name="parameters"></param>
        internal void SetParameters(Msg parameters)
        {
            // The whole parameter message is replaced. The subscribe check then runs again, so an
            // unsubscribed object sends NOT_STARTED once more on every parameter update.
            Parameters = parameters;
            checkIfSubscribe();
        }

        /// <summary>
        /// если интеллект не подписан, то сразу отсылаем нейтральное состояние
        /// </summary>
        private void checkIfSubscribe()
        {
            // Subscribed objects send nothing here. Their state arrives later through the Update
            // methods.
            if (!Subscribe)
            {
                _messageSender.SendEvent(CoreMessageHelper.GetSetStateMessage(Parameters.SourceType, Parameters.SourceId, PropPresentValue.NOT_STARTED.ToString()));
            }
        }
        
        /// <summary>
        /// состояние линии
        /// </summary>
        internal PropPresentValue LinkState
        {
            get
            {
                // Reads UNKNOWN until the first UpdatePresentValue, because UNKNOWN is the enum's
                // zero value and the field is never initialised.
                return _propPresentValue;
            }
        }

        #region global params

        /// <summary>
        /// интеллект тип
        /// </summary>
        internal string IntellectType
        {
            get
            {
                return Parameters.SourceType;
            }
        }

        /// <summary>
        /// интеллект id
        /// </summary>
        internal string IntellectId
        {
            get
            {
                return Parameters.SourceId;
            }
        }

        /// <summary>
        /// подписка
        /// </summary>
        internal uint? SubscriptionId { get; set; }

        /// <summary>
        /// флаг, что нужно подписываться
        /// </summary>
        internal virtual bool Subscribe
        {
            get
            {
                // A missing or unparsable flag reads as whatever Msg.GetParamAsBool returns for
                // it.
                return Parameters.GetParamAsBool(BacnetParams.SUBSCRIBE);
            }
        }

        /// <summary>
        /// пытаемся получить тип объекта
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        internal bool TryGetBacnetIdType(out BacnetObjectTypes result)
        {
            try
            {
                // GetParamUInt32 returns null for a missing or non-numeric value, and .Value on
                // null throws. That throw is caught below, so the method returns false with a
                // placeholder type rather than propagating.
                result = (BacnetObjectTypes)MsgHelper.GetParamUInt32(Parameters, BacnetParams.ID_TYPE).Value;
                return true;
            }
            catch (Exception)
            {
                result = BacnetObjectTypes.OBJECT_ACCESS_CREDENTIAL;
                return false;
            }
        }

        /// <summary>
        /// пытаемся получить id объекта
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        internal bool TryGetBacnetIdInstance(out uint result)
        {
            try
            {
                // Same pattern as the type lookup: a missing or non-numeric instance gives false
                // and 0.
                result = MsgHelper.GetParamUInt32(Parameters, BacnetParams.ID_INSTANCE).Value;
                return true;
            }
            catch (Exception)
            {
                result = 0;
                return false;
            }
        }

        /// <summary>
        /// получить объектИд
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        internal bool TryGetBacnetObjectId(out BacnetObjectId result)
        {
            BacnetObjectTypes bacnetObjectType;
            uint bacnetObjectId;
            // Both parts must parse. For example, type 3 with an instance that is not numeric
            // yields false and a default id.
            if (TryGetBacnetIdType(out bacnetObjectType) && TryGetBacnetIdInstance(out bacnetObjectId))
            {
                result = new BacnetObjectId(bacnetObjectType, bacnetObjectId);
                return true;
            }
            else
            {
                result = default(BacnetObjectId);
                return false;
            }
        }

        /// <summary>
        /// получить параметр как строку
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        internal string GetParam(string param)
        {
            return Parameters.GetParam(param);
        }

        /// <summary>
        /// получить параметр как ui32
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        internal uint? GetParamAsUInt32(string param)
        {
            return MsgHelper.GetParamUInt32(Parameters, param);
        }

        /// <summary>
        /// получить параметр как булев
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        internal bool GetParamAsBool(string param)
        {
            return Parameters.GetParamAsBool(param);
        } 
        #endregion global params

        /// <summary>
        /// пытаемся получить адресс бакнета
        /// </summary>
        /// <returns></returns>
        internal BacnetAddress GetBacnetAddress()
        {
            string ipPort = string.Format("{0}:{1}", GetParam(CerberusProParam.IP), GetParam(CerberusProParam.PORT));
            try
            {
                return new BacnetAddress(BacnetAddressTypes.IP, ipPort);
            }
            catch (Exception ex)
            {
                // On failure the error is only logged, so callers receive null and must check for
                // it.
                Program.Log.InfoFormat("Failed to create bacnetAddress. Ex: {0}", ex.ToString());
                return null;
            }
        }
        #region состояния

        /// <summary>
        /// обновить состояние линии
        /// </summary>
        /// <param name="newVal"></param>
        /// <returns></returns>
        internal bool UpdatePresentValue(PropPresentValue newVal)
        {
            // Sends an event only on a real change. The stored list of raw present values is
            // dropped, so the next list update is diffed against an empty old state.
            if (newVal != _propPresentValue)
            {
                // The move out of UNKNOWN is stored silently. For example, UNKNOWN to OFFLINE
                // sends nothing, and OFFLINE to OK then sends "OK".
                if (_propPresentValue != PropPresentValue.UNKNOWN)
                {
                    string state = newVal.ToString();

                    _messageSender.SendEvent(new Msg(Parameters.SourceType, Parameters.SourceId, state));
                }
                _propPresentValue = newVal;
                _presentValues = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// обновить состояние линии
        /// </summary>
        /// <param name="newPresentValues"></param>
        /// <returns></returns>
        internal bool UpdatePresentValue(List<string> newPresentValues)
        {
            // An identical list is ignored. The first list after a reset, while _presentValues is
            // null, is always processed.
            if (_presentValues != null && newPresentValues.SequenceEqual(_presentValues))
            {
                return false;
            }
            
            // Receiving any value list means the object is reachable, so the link state is forced
            // to OK and getCurrentStates will translate the list.
            _propPresentValue = PropPresentValue.OK;

            bool alarm, fault, abnormal;
            List<string> newStates = translateToIntellectState(newPresentValues, out alarm, out fault, out abnormal);
            // The old list is translated into a fresh list, so the two can be compared state by
            // state.
            List<string> oldStates = translateToIntellectState(_presentValues, out alarm, out fault, out abnormal);

            // NORMAL is never sent as an event. Only newly appearing states are announced. For
            // example, old ["0","2"] gives NORMAL and ALARM, new ["1"] gives PRE_ALARM, so
            // PRE_ALARM is sent here.
            foreach (var s in newStates.Where(ns => ns != "NORMAL"))
            {
                if (!oldStates.Contains(s))
                {
                    _messageSender.SendEvent(new Msg(Parameters.SourceType, Parameters.SourceId, s));
                }
            }

            // States that disappeared are closed with an "_END" suffix. Continuing the example,
            // ALARM_END is sent because ALARM is absent from the new list.
            foreach (var s in oldStates.Where(ns => ns != "NORMAL"))
            {
                if (!newStates.Contains(s))
                {
                    _messageSender.SendEvent(new Msg(Parameters.SourceType, Parameters.SourceId, s + "_END"));
                }
            }
            // The caller's list object is kept as the baseline for the next comparison.
            _presentValues = newPresentValues;
            return true;
        }

        /// <summary>
        /// перевести значение present value бакнета в состояние интеллекта
        /// </summary>
        /// <param name="bacnetPresentValues"></param>
        /// <param name="alarm"></param>
        /// <param name="fault"></param>
        /// <param name="abnormal"></param>
        /// <returns></returns>
        private List<string> translateToIntellectState(List<string> bacnetPresentValues, out bool alarm, out bool fault, out bool abnormal)
        {
            List<string> intellectStates = new List<string>();
            alarm = false;
            fault = false;
            abnormal = false;
            // A null list produces no states and all three flags false. getCurrentStates relies on
            // this to detect that nothing has been received yet.
            if (bacnetPresentValues == null)
            {
                return intellectStates;
            }
            // Several codes collapse into one state, added once. For example, ["0","1","0","99"]
            // becomes ["NORMAL","PRE_ALARM","99"].
            foreach (string pv in bacnetPresentValues)
            {
                switch (pv)
                {
                    case "0":
                        if (!intellectStates.Contains("NORMAL"))
                        {
                            intellectStates.Add("NORMAL");
                        }
                        break;
                    case "1":
                        if (!intellectStates.Contains("PRE_ALARM"))
                        {
                            intellectStates.Add("PRE_ALARM");
                        }
                        break;
                    case "10":
                    case "6":
                    case "16":
                    case "267":
                        if (!intellectStates.Contains("ABNORMAL"))
                        {
                            intellectStates.Add("ABNORMAL");
                            abnormal = true;
                            break;
                        }
                        break;
                    case "7":
                    case "2":
                    case "257":
                    case "258":
                    case "259":
                    case "269":
                    case "275":
                    case "20":
                    case "21":
                        if (!intellectStates.Contains("ALARM"))
                        {
                            intellectStates.Add("ALARM");
                            alarm = true;
                            break;
                        }
                        break;
                    case "256":
                    case "17":
                    case "3":
                        if (!intellectStates.Contains("FAULT"))
                        {
                            intellectStates.Add("FAULT");
                            fault = true;
                            break;
                        }
                        break;
                    default:
                        // Codes not listed above pass through unchanged, and repeats of them are
                        // not filtered.
                        intellectStates.Add(pv);
                        break;
                }
            }
            return intellectStates;
        }

        /// <summary>
        /// обновить статусы бакнета
        /// </summary>
        /// <param name="newVal"></param>
        /// <returns></returns>
        internal bool UpdateStatusFlags(BacnetStatusFlags newVal)
        {
            // The first flags ever stored, or the first after a link loss, always count as a
            // change.
            if (!_bacnetStatusFlags.HasValue)
            {
                _bacnetStatusFlags = newVal;
                return true;
            }

            if (newVal != _bacnetStatusFlags.Value)
            {
                _bacnetStatusFlags = newVal;
                return true;
            }
            return false;
        }

        /// <summary>
        /// обновить состояние линии, когда она меняется у родителя
        /// </summary>
        /// <param name="parentLinkState"></param>
        internal void UpdateParentState(bool parentLinkState)
        {
            // Unsubscribed objects keep NOT_STARTED and ignore the parent's link.
            if (!Subscribe)
            {
                return;
            }
            // Only transitions are handled, so repeated reports of the same parent state do
            // nothing.
            if (_parentLinkState == parentLinkState)
            {
                return;
            }
            _parentLinkState = parentLinkState;
            if (!_parentLinkState)
            {
                // Resetting to UNKNOWN makes the next enum update silent. Clearing the flags makes
                // the next UpdateStatusFlags report a change. Restoring the parent link changes
                // nothing further here.
                _propPresentValue = PropPresentValue.UNKNOWN;
                _bacnetStatusFlags = null;
                _messageSender.SendEvent(CoreMessageHelper.GetSetStateMessage(Parameters.SourceType, Parameters.SourceId, "LINK_LOST"));
            }
        }

        /// <summary>
        /// отправить событие при изменении флага статуса
        /// </summary>
        private void analyzeFlag(BacnetStatusFlags newVal, BacnetStatusFlags flag, string action)
        {
            // Compares against the stored flags, so it has to run before UpdateStatusFlags
            // replaces them. With nothing stored, only a set flag is announced.
            if (!_bacnetStatusFlags.HasValue)
            {
                if (newVal.HasFlag(flag) == true)
                {
                    _messageSender.SendEvent(new Msg(Parameters.SourceType, Parameters.SourceId, action));
                }
                return;
            }

            // Fires only when this one flag toggles: the action when it becomes set, and action +
            // "_END" when it clears.
            if (_bacnetStatusFlags.Value.HasFlag(flag) != newVal.HasFlag(flag))
            {
                _messageSender.SendEvent(new Msg(Parameters.SourceType, Parameters.SourceId, newVal.HasFlag(flag) ? action : action + "_END"));
            }
        }

        /// <summary>
        /// получить текущее состояние объекта
        /// </summary>
        /// <param name="alarm"></param>
        /// <param name="fault"></param>
        /// <param name="abnormal"></param>
        /// <returns></returns>
        internal virtual Msg GetCurrentState(out bool alarm, out bool fault, out bool abnormal)
        {
            // Out flags come from the translated present values and stay false whenever the object
            // is not in OK.
            List<string> states = getCurrentStates(out alarm, out fault, out abnormal);
            return CoreMessageHelper.GetSetStateMessage(Parameters.SourceType, Parameters.SourceId, states.ToArray());
        }

        /// <summary>
        /// собирает интеллектовое состояние
        /// </summary>
        /// <param name="alarm"></param>
        /// <param name="fault"></param>
        /// <param name="abnormal"></param>
        /// <returns></returns>
        protected List<string> getCurrentStates(out bool alarm, out bool fault, out bool abnormal)
        {
            alarm = false;
            fault = false;
            abnormal = false;
            List<string> states;
            // Precedence is: not subscribed, then any non-OK link state, then the translated
            // values.
            if (!Subscribe)
            {
                states = new List<string> { PropPresentValue.NOT_STARTED.ToString() };
            }
            else if (_propPresentValue != PropPresentValue.OK)
            {
                states = new List<string> { _propPresentValue.ToString() };
            }
            else
            {
                states = translateToIntellectState(_presentValues, out alarm, out fault, out abnormal);

                // A subscribed OK object with no values yet (for example, just after a state-enum
                // update) reports UNKNOWN rather than an empty set.
                if (states.Count == 0)
                {
                    states.Add("UNKNOWN");
                }
            }
            return states;
        }
        #endregion состояния
    }
}
