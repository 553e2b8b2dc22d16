/*
 * A CerberusPro device that tracks its own state like any BaseCerberusObject and also owns a list
 * of Child objects. Child lookups, additions and removals run under one lock. Children can be
 * found by host type and id, or by BACnet object id. When a child's alarm, fault or abnormal flags
 * change, OnChildStateChanged records that child in per-condition sets and reports whether the
 * device's aggregate child flags changed. GetCurrentState then appends CHILD_ALARM, CHILD_FAULT
 * and CHILD_ABNORMAL to the device's own states.
 */
using DebugForm;
using DRAREREX.Misc;
using QuadeDor.CerberusProRun;
using SharpHandlers;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Net.Sockets;
using System.IO.BACnet;

namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// устройство ЦерберусПро
    /// </summary>
    internal class Device : BaseCerberusObject
    {
        private bool _childAlarm;
        private bool _childFault;
        private bool _childAbnormal;
        
        internal int UpdateSubscriptionIdx;

        /// <summary>
        /// Guards _children in FindChild, AddChild, RemoveChild and TryFindChildByBacnetObjectId.
        /// </summary>
        private object _childLock = new object();

        /// <summary>
        /// дети
        /// </summary>
        private List<Child> _children = new List<Child>();

        internal Device(Msg parameters, MessageSenderWrapper messageSender) : base(parameters, messageSender)
        {
            SubscriptionId = null;
            // The child subscription time starts at construction.
            UpdateChildSubscription = DateTime.Now;
        }

        /// <summary>
        /// флаг, что нужно подписываться, устройства подписываются всегда
        /// </summary>
        internal override bool Subscribe
        {
            get
            {
                // Because this is always true, the base constructor never sends NOT_STARTED for a
                // device, and UpdateParentState always applies.
                return true;
            }
        }

        /// <summary>
        /// время обновления подписок детей
        /// </summary>
        internal DateTime UpdateChildSubscription { get; set; }

        /// <summary>
        /// дети
        /// </summary>
        internal List<Child> Children
        {
            get
            {
                return _children;
            }
        }

        /// <summary>
        /// дети в тревоге
        /// </summary>
        private HashSet<string> _childrenAlarmSet = new HashSet<string>();
        /// <summary>
        /// дети в неисправности
        /// </summary>
        private HashSet<string> _childrenFaultSet = new HashSet<string>();
        /// <summary>
        /// дети в обрыве
        /// </summary>
        private HashSet<string> _childrenAbnormalSet = new HashSet<string>();

        /// <summary>
        /// найти ребенка по интеллект типу и id
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="objectId"></param>
        /// <returns></returns>
        internal Child FindChild(string objectType, string objectId)
        {
            // Matches on both host type and id and returns the first match, or null when there is
            // none.
            lock (_childLock)
            {
                return _children.Find(ch => ch.IntellectType == objectType && ch.IntellectId == objectId);
            }
        }

        /// <summary>
        /// добавить ребенка
        /// </summary>
        /// <param name="child"></param>
        internal void AddChild(Child child)
        {
            lock (_childLock)
            {
                _children.Add(child);
            }
        }

        /// <summary>
        /// удалить ребенка
        /// </summary>
        /// <param name="child"></param>
        internal void RemoveChild(Child child)
        {
            lock (_childLock)
            {
                _children.Remove(child);
            }
        }

        /// <summary>
        /// найти ребенка по объектному id bacnet
        /// </summary>
        /// <param name="initiatingDeviceIdentifier"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        internal bool TryFindChildByBacnetObjectId(BacnetObjectId initiatingDeviceIdentifier, out Child result)
        {
            // A child whose type or instance parameter does not parse is skipped rather than
            // failing the search.
            lock (_childLock)
            {
                foreach (var child in _children)
                {
                    BacnetObjectId ch_id;
                    if (child.TryGetBacnetObjectId(out ch_id) && ch_id == initiatingDeviceIdentifier)
                    {
                        result = child;
                        return true;
                    }
                }
                result = null;
                return false;
            }
        }

        /// <summary>
        /// получить текущее состояние устройства
        /// </summary>
        /// <param name="alarm"></param>
        /// <param name="fault"></param>
        /// <param name="abnormal"></param>
        /// <returns></returns>
        internal override Msg GetCurrentState(out bool alarm, out bool fault, out bool abnormal)
        {
            // The child flags are appended after the device's own states, in the fixed order
            // alarm, fault, abnormal.
            List<string> states = getCurrentStates(out alarm, out fault, out abnormal);
            if (_childAlarm || _childFault || _childAbnormal)
            {
                if (_childAlarm)
                {
                    states.Add("CHILD_ALARM");
                }
                if (_childFault)
                {
                    states.Add("CHILD_FAULT");
                }
                if (_childAbnormal)
                {
                    states.Add("CHILD_ABNORMAL");
                }
            }
            return CoreMessageHelper.GetSetStateMessage(Parameters.SourceType, Parameters.SourceId, states.ToArray());
        }

        /// <summary>
        /// когда меняется состояние ребенка, пересчитать состояние детей устройства; true, если оно изменилось
        /// </summary>
        /// <param name="cerbObject"></param>
        /// <param name="childAlarm"></param>
        /// <param name="childFault"></param>
        /// <param name="childAbnormal"></param>
        /// <returns></returns>
        internal bool OnChildStateChanged(BaseCerberusObject cerbObject, bool childAlarm, bool childFault, bool childAbnormal)
        {
            // The key is the type and id concatenated without a separator. Each set holds a child
            // at most once, so repeated reports do not inflate the counts.
            string question = cerbObject.IntellectType + cerbObject.IntellectId;
            if (childAlarm)
            {
                _childrenAlarmSet.Add(question);
            }
            else
            {
                _childrenAlarmSet.Remove(question);
            }

            if (childFault)
            {
                _childrenFaultSet.Add(question);
            }
            else
            {
                _childrenFaultSet.Remove(question);
            }

            if (childAbnormal)
            {
                _childrenAbnormalSet.Add(question);
            }
            else
            {
                _childrenAbnormalSet.Remove(question);
            }

            // The aggregate is true while any child remains in the set. For example, with two
            // children in alarm, clearing one leaves a count of 1, so CHILD_ALARM stays.
            childAlarm = _childrenAlarmSet.Count > 0;
            childFault = _childrenFaultSet.Count > 0;
            childAbnormal = _childrenAbnormalSet.Count > 0;

            // Returns true only when at least one aggregate flag changed, so the caller can resend
            // the device state only then.
            if (childAlarm != _childAlarm ||
                childFault != _childFault ||
                childAbnormal != _childAbnormal)
            {
                _childAlarm = childAlarm;
                _childFault = childFault;
                _childAbnormal = childAbnormal;
                return true;
            }
            return false;
        }

        /// <summary>
        /// полное описание объекта в строку
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0}:{1}", IntellectType, IntellectId);
        }
    }
}
