/*
 * Delays and merges object state updates before sending them through
 * `Functions.SendMsgToIntellect`. `Inst` creates a single instance, and its constructor starts a
 * background thread at once. `Initialize` reads the delay in seconds and the list of object-type
 * and state pairs to delay. `UpdateState` sends at once when the delay is zero or none of the new
 * states is listed; otherwise it keeps the latest states with a timestamp. Every 100 ms the thread
 * sends entries older than the delay, skips those equal to what was last sent, and clears their
 * pending state. `_lockObj` guards `_states` and `_typeToStates`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using log4net;
using DRAREREX.Misc;
using SharpHandlers;
using JaldeRen;

namespace Satel2Run.Satel2Run
{
    /// <summary>
    /// Обновление состояний с задержкой
    /// </summary>
    class StatesManager
    {
        private readonly Object _lockObj = new Object();
        /// <summary>
        /// Delay in seconds; 0 means states are sent immediately.
        /// </summary>
        private int _delay;
        private IntellectMessageHandler _messageSender;
        /// <summary>
        /// Created on the first access to `Inst`.
        /// </summary>
        private static StatesManager _inst;
        private Thread _thread;
        // Признак необходимости закончить поток
        private volatile bool _needToStopThread;

        // ключ - тип объекта, значение - состояния объектов по их идентификаторам
        private readonly Dictionary<string, Dictionary<string, ObjectState>> _states = new Dictionary<string, Dictionary<string, ObjectState>>();
        // Состояния, по которым нужна задержка обновлений
        private readonly Dictionary<string, HashSet<string>> _typeToStates = new Dictionary<string, HashSet<string>>();

        /// <summary>
        /// Per-object record. `StateToSend` is null when nothing is pending, and `StateInIntellect`
        /// lets unchanged delayed states be skipped.
        /// </summary>
        private class ObjectState
        {
            // состояние готовое к отправке в интеллект и время его получения
            internal Tuple<string[], DateTime> StateToSend;
            // состояние которое уже есть в Интеллекте
            internal string[] StateInIntellect;
        }

        /// <summary>
        /// The thread starts before `Initialize`; until then `_states` is empty, so each pass of
        /// the loop does nothing.
        /// </summary>
        private StatesManager()
        {
            _thread = new Thread(threadFunc);
            _thread.Start();
        }

        internal static StatesManager Inst
        {
            get { return _inst ?? (_inst = new StatesManager());}
        }

        /// <summary>
        /// May be called again. `_typeToStates` is rebuilt from scratch, but pending entries in
        /// `_states` are kept unless the new delay is 0.
        /// </summary>
        internal void Initialize(Msg msg, IntellectMessageHandler messageHandler)
        {
            lock (_lockObj)
            {
                _messageSender = messageHandler;
                // задержка в секундах перед обновлением объектов
                _delay = msg.GetParamAsInt32("_states_delay");

                _typeToStates.Clear();

                // The pairs are read by index. With count 2, type.0 "A"/state.0 "x" and type.1
                // "A"/state.1 "y" give A → {x, y}.
                var cnt = msg.GetParamAsInt32("STATES.object_type.count");
                for (var i = 0; i < cnt; i++)
                {
                    var objType = msg.GetParam(string.Format("STATES.object_type.{0}", i));
                    var state = msg.GetParam(string.Format("STATES.state.{0}", i));
                    if (!_typeToStates.ContainsKey(objType))
                        _typeToStates.Add(objType, new HashSet<string>());
                    _typeToStates[objType].Add(state);
                }

                // Делаем обновление состояний объектов без задержки
                if (_delay == 0)
                {
                    // Sends whatever is pending, then clears every record, including the
                    // remembered sent states.
                    flush();
                }
            }
        }

        // Остановка потока
        internal void Stop()
        {
            if (_thread == null) 
                return;
            // The loop sees the flag after at most one 100 ms sleep plus one pass, and `Join`
            // waits for that.
            _needToStopThread = true;
            _thread.Join();
            _thread = null;
        }

        // Относится ли объект к типу, у которого нужно задерживать обновление состояния
        private bool needToDelay(string objType, string[] newStates)
        {
            // True if any one of the new states is listed for the type. For example, if A delays
            // {x}, the states {x, z} are delayed.
            foreach (var state in newStates)
            {
                if (_typeToStates.ContainsKey(objType) && _typeToStates[objType].Contains(state))
                    return true;
            }
            return false;
        }

        internal void UpdateState(string objectType, string objectId, string[] newStates)
        {
            if (_delay == 0)
            {
                var msg = CoreMessageHelper.GetSetStateMessage(objectType, objectId, newStates);
                Functions.SendMsgToIntellect(_messageSender, msg);
                return;
            }
            lock (_lockObj)
            {
                if (!needToDelay(objectType, newStates))
                {
                    // Задержка обновления не нужна, сразу отправляем состояние в интеллект
                    var msg = CoreMessageHelper.GetSetStateMessage(objectType, objectId, newStates);
                    Functions.SendMsgToIntellect(_messageSender, msg);

                    // Состояние "готово к обновлению" будет содержать не то, что нужно - затираем
                    if (_states.ContainsKey(objectType) && _states[objectType].ContainsKey(objectId))
                    {
                        // Drops the older pending state so the thread cannot later overwrite the
                        // state just sent.
                        _states[objectType][objectId].StateToSend = null;
                        _states[objectType][objectId].StateInIntellect = newStates;
                    }
                    return;
                }
                // Добавляем состояние, которое позже отправим в интеллект 
                if (!_states.ContainsKey(objectType))
                    _states[objectType] = new Dictionary<string, ObjectState>();
                if (!_states[objectType].ContainsKey(objectId) || _states[objectType][objectId] == null)
                    _states[objectType][objectId] = new ObjectState();
                // Replaces any pending state and restarts its timer, so an object that keeps
                // changing is sent only after `_delay` seconds without a new delayed update.
                _states[objectType][objectId].StateToSend = new Tuple<string[], DateTime>(newStates, DateTime.Now);
            }
        }

        private void threadFunc(object obj)
        {
            // Каждые 100 миллисекунд проверяем состояния. Если состояние устарело - отправляем
            while (!_needToStopThread)
            {
                Thread.Sleep(100);
                var objectsToRemove = new List<Tuple<string, string>>();
                lock (_lockObj)
                {
                    foreach (var wholeObjType in _states)
                    {
                        foreach (var objIdAndState in wholeObjType.Value)
                        {
                            if (objIdAndState.Value.StateToSend == null) 
                                continue;

                            // With a delay of 3, a state recorded at time t is sent on the first
                            // check after t + 3 s.
                            if ((DateTime.Now - objIdAndState.Value.StateToSend.Item2).TotalSeconds <= _delay)
                                continue;
                            // `SequenceEqual` compares in order, so the same states in a different
                            // order count as a change and are sent.
                            if (objIdAndState.Value.StateInIntellect == null ||
                                !objIdAndState.Value.StateToSend.Item1.SequenceEqual(
                                    objIdAndState.Value.StateInIntellect))
                            {
                                var msg = CoreMessageHelper.GetSetStateMessage(wholeObjType.Key, objIdAndState.Key,
                                    objIdAndState.Value.StateToSend.Item1);
                                Functions.SendMsgToIntellect(_messageSender, msg);
                                objIdAndState.Value.StateInIntellect = objIdAndState.Value.StateToSend.Item1;
                            }
                            // Collected for both sent and skipped entries, so each pending state
                            // is handled once.
                            objectsToRemove.Add(new Tuple<string, string>(wholeObjType.Key, objIdAndState.Key));

                        }
                    }
                    foreach (var toRemove in objectsToRemove)
                        _states[toRemove.Item1][toRemove.Item2].StateToSend = null;
                    objectsToRemove.Clear();
                }
            }
        }

        // Отправляем в интеллект необновленные состояния
        private void flush()
        {
            // Runs under `_lockObj`, because it is only called from `Initialize`.
            foreach (var wholeObjType in _states)
            {
                foreach (var objIdAndState in wholeObjType.Value)
                {
                    if (objIdAndState.Value.StateToSend == null) 
                        continue;
                    // отправляем состояния объекта в интеллект
                    var msg = CoreMessageHelper.GetSetStateMessage(wholeObjType.Key, objIdAndState.Key,
                        objIdAndState.Value.StateToSend.Item1);
                    Functions.SendMsgToIntellect(_messageSender, msg);
                }
                wholeObjType.Value.Clear();
            }
        }
    }
}
