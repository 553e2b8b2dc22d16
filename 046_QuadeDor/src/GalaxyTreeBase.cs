namespace QuadeDor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GalaxyChilds;
    using DRAREREX.Misc;
    using JaldeRen;
    using Transport;

    /// <summary>
    /// Базовый класс для всех объектов шлейфа Galaxy
    /// , обладающий поддержкой дерева объектов и возможностью посылать сообщения и отправлять состояния
    /// </summary>
    internal class GalaxyTreeBase : TreeBase
    {
        /// <summary>
        /// Текущие состояния объекта для отправки в Core
        /// </summary>
        protected List<string> _currentStates;

        /// <summary>
        /// Конструктор дочернего объекта дерева
        /// </summary>
        /// <param name="id"> Идентификатор в базе </param>
        /// <param name="creator"> Делегат функции-создателя дочернего элемента </param>
        internal GalaxyTreeBase(string id, CreateChildDelegate creator)
            : base(id, creator)
        {
        }

        /// <summary>
        /// Конструктор основного объекта дерева модуля
        /// </summary>
        /// <param name="prms"> Сообщение формата DRAREREX.Mics.Msg с параметрами инициализации проекта, в том числе настройками порта </param>
        internal GalaxyTreeBase(Msg prms)
            : base(prms)
        {
        }

        /// <summary>
        /// Обработать изменения состояния объекта:
        /// убрать состояние списка StatesToRemove;
        /// если stateMustBe отсуствует - добавить его и отправить новое состояние объекта
        /// </summary>
        /// <param name="stateMustBe"> Состояние, которое должен содержать объект после обработки</param>
        /// <param name="statesToRemove"> Состояния, которые необходимо убрать из текущих</param>
        /// <returns> Возвращает True, если состояние изменилось </returns>
        protected bool addStateAndSendIfNeed(string stateMustBe, params string[] statesToRemove)
        {
            // A state already present means nothing changes, so statesToRemove are left in place
            // and nothing is sent.
            if (_currentStates.Contains(stateMustBe))
            {
                return false;
            }

            // The new state is added before removals, so a state listed in both stateMustBe and
            // statesToRemove ends up removed.
            _currentStates.Add(stateMustBe);
            _currentStates.RemoveAll(s => statesToRemove.Contains(s));
            sendStates();
            return true;
        }

        /// <summary>
        /// Обработать изменения состояния объекта:
        /// если stateMustBe отсуствует - добавить его и отправить новое состояние объекта
        /// </summary>
        /// <param name="stateMustBe"> Состояние, которое должен содержать объект после обработки</param>
        /// <returns> Возвращает True, если состояние изменилось</returns>
        protected bool addStateAndSendIfNeed(string stateMustBe)
        {
            // Delegates with an empty removal list, so only the add-if-missing rule applies.
            return addStateAndSendIfNeed(stateMustBe, new string[0]);
        }

        /// <summary>
        /// Обработать изменения состояния объекта:
        /// убрать состояние stateMustNotBe;
        /// если полученный список состояний пустой - добавить stateIfEmpty;
        /// отправить новый список состояний, если есть изменения
        /// </summary>
        /// <param name="stateMustNotBe"> Состояние, которое объект не должен содержать после обработки </param>
        /// <param name="stateIfEmpty"> Состояние, добавляемое при пустом списке состояний </param>
        /// <returns> Возвращает True, если состояние изменилось </returns>
        protected bool removeStateAndSendIfNeed(string stateMustNotBe, string stateIfEmpty = "")
        {
            // Remove returns false when the state was absent; that is the only case reported as no
            // change.
            if (!_currentStates.Remove(stateMustNotBe))
            {
                return false;
            }

            // A blank stateIfEmpty adds nothing here; sendStates still turns an empty list into
            // NORM.
            if (_currentStates.Count == 0 && !string.IsNullOrWhiteSpace(stateIfEmpty))
            {
                _currentStates.Add(stateIfEmpty);
            }

            sendStates();
            return true;
        }

        /// <summary>
        /// Добавить состояние stateMustBe и убарть состояние stateNotToBe
        /// отправит состояния в случае изменения (в любом из двух случаев)
        /// </summary>
        /// <param name="stateMustBe"> Состояние, которое объект должен содержать </param>
        /// <param name="stateNotToBe"> Состояние, которое объект не должен содержать после обработки </param>
        protected void switchStatesAndSendIfNeed(string stateMustBe, string stateNotToBe)
        {
            // The removal result is kept so a send still happens when only stateNotToBe changed.
            var changed = _currentStates.Remove(stateNotToBe);
            if (_currentStates.Contains(stateMustBe))
            {
                // Sends once at most: either for the removal alone, or below for the addition.
                if (changed)
                {
                    sendStates();
                }

                return;
            }

            _currentStates.Add(stateMustBe);
            sendStates();
        }

        /// <summary>
        /// Создать Actionreact для передачи в Core.
        /// Подразумевается создание объекта из полученного от Core сообщения
        /// </summary>
        /// <param name="packet">Пакет запроса</param>
        /// <param name="echo">echo-сообщение для системного лога</param>
        /// <returns>Возвратит созданный Actionreact</returns>
        protected TransportReact createTransportReact(Packet packet, string echo = "")
        {
            return new TransportReact(packet, this, echo);
        }

        /// <summary>
        /// Передать в Core ответ о выполнении операции
        /// </summary>
        /// <param name="react"> Реакция на действие </param>
        /// <param name="isAck"> Выполнена операция(True) или нет(False) </param>
        internal virtual void HandleReactResult(TransportReact react, bool isAck)
        {
            // Reacts without an echo text produce no system message, whatever the result.
            if (string.IsNullOrWhiteSpace(react.Echo))
            {
                return;
            }

            // Message text is the success or failure caption, then the echo, e.g. "<caption>.
            // <echo>".
            sendMessage("SYSTEM_MESSAGE", 
                string.Format("{0}. {1}", 
                    isAck ? QuadeDor.fentador_run.Properties.Resources._SYS_SUCCESS : QuadeDor.fentador_run.Properties.Resources._SYS_FAILED, 
                    react.Echo));
        }

        /// <summary>
        /// Предварительно обработать содержимое пакета события Galaxy
        /// </summary>
        /// <param name="siaEvent"> Событие, с которым происходит дальнейшая работа </param>
        /// <param name="eventParams"> Параметры события </param>
        internal virtual void PreProcessSIAEvent(Parsing.Event siaEvent, Tuple<string, SIAEventType, string> eventParams)
        {
        }

        /// <summary>
        /// Обработчик начала жизненного цикла объекта
        /// </summary>
        /// <param name="message"> Сообщение, jpsra создании объекта </param>
        protected override void onInit(Msg message)
        {
            // The list is created here, so state helpers called before onInit would hit a null
            // list.
            _currentStates = new List<string>();
            if (message.ContainsParam("initial_state"))
            {
                // initial_state holds states joined by '+', e.g. "NORM+ALARM" gives NORM and
                // ALARM; empty pieces are dropped.
                _currentStates.AddRange(message.GetParam("initial_state").Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        /// <summary>
        /// Проверить, равны ли указанные состояния текущим состояниям объекта
        /// </summary>
        /// <param name="states"> Список состояний для проверки </param>
        /// <returns> True - состояния равны; False - не равны </returns>
        internal bool CheckStatesEqual(List<string> states)
        {
            // Set comparison: order and duplicates are ignored, so ["A","A"] equals ["A"].
            var difference = states.Except(_currentStates).ToList().Count() + _currentStates.Except(states).ToList().Count();
            return difference == 0;
        }

        /// <summary>
        /// Обработать событие получения сигнала шлейфом
        /// </summary>
        protected internal virtual void ProcessLinkOk()
        {
            // Only an object marked UNKNOWN by a lost link reacts; otherwise the current states
            // stay as they are.
            if (!_currentStates.Remove("UNKNOWN"))
            {
                return;
            }

            _currentStates.Remove("LOST");
            if (!_currentStates.Contains("NORM"))
            {
                // NORM is added only if absent, so no duplicate NORM entries appear.
                _currentStates.Add("NORM");
            }

            sendStates();
        }

        /// <summary>
        /// Обработать событие потери сигнала шлейфом
        /// </summary>
        protected internal void ProcessLinkLost()
        {
            // Already reported as lost: skip a repeated send.
            if (_currentStates.Contains("UNKNOWN") && _currentStates.Count == 1)
            {
                return;
            }

            // Lost link replaces every other state with UNKNOWN alone.
            _currentStates = new List<string> { "UNKNOWN" };
            sendStates();
        }

        /// <summary>
        /// Отправить состояния объекта
        /// </summary>
        protected void sendStates()
        {
            // An empty list is never sent; NORM stands for no active states and is also kept in
            // the list.
            if (_currentStates.Count == 0)
            {
                _currentStates.Add("NORM");
            }

            SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, _currentStates.ToArray()));
        }

        /// <summary>
        /// Отправить состояния объекта при условии, что полученные состояния отличаются от текущих
        /// </summary>
        /// <param name="newStates"> Список состояний, полученных из панели</param>
        protected void compareAndSendNewStates(List<string> newStates)
        {
            if (CheckStatesEqual(newStates))
            {
                return;
            }

            // The caller's list becomes the current list itself, so later changes to it by the
            // caller affect these states.
            _currentStates = newStates;
            sendStates();
        }

        /// <summary>
        /// Отправить системное сообщение
        /// </summary>
        /// <param name="param0"> Параметр param0 </param>
        /// <param name="param1"> Параметр param1 </param>
        /// <param name="param2"> Параметр param2 </param>
        protected void sendSystemMessage(string param0, string param1, string param2)
        {
            // Unlike sendMessage, all three params are set even if empty.
            var m = new Msg(CoreType, CoreId, "SYSTEM_MESSAGE");
            m.SetParam("param0", param0);
            m.SetParam("param1", param1);
            m.SetParam("param2", param2);
            SendMessage(m);
        }

        /// <summary>
        /// Отправить системное сообщение
        /// </summary>
        /// <param name="param0"> Параметр param0 </param>
        protected void sendSystemMessage(string param0)
        {
            sendMessage("SYSTEM_MESSAGE", param0);
        }

        /// <summary>
        /// Отправить сообщение объекта-источника
        /// </summary>
        /// <param name="action"> Действие сообщения </param>
        /// <param name="param0"> Параметр param0 </param>
        protected void sendMessage(string action, string param0 = "")
        {
            var m = new Msg(CoreType, CoreId, action);
            // An empty param0 is left out of the message rather than sent blank.
            if (!string.IsNullOrEmpty(param0))
            {
                m.SetParam("param0", param0);
            }

            SendMessage(m);
        }

        /// <summary>
        /// Выполняет действия при удалении объекта из дерева.
        /// </summary>
        public override void Release()
        {
        }
    }
}
