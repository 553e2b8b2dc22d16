using System.Collections.Generic;
using System.Linq;

using JaldeRen;
using DRAREREX.Misc;

using DalvaTo;
using QuadeDor.veldedor_run;

namespace QuadeDor
{
    /// <summary>
    /// Базовый класс группирующий то, что общее для всех объектов основного дерева.
    /// </summary>
    internal abstract class HikTreeBase : TreeBase, IActionInitiator
    {
        /// <summary>
        /// Текущее состояние объекта.
        /// </summary>
        protected List<string> _currentStates;

        internal System.Guid CoreGuid { get; private set; }
        internal string CoreGuidStr { get; private set; }

        internal HikTreeBase(string id, CreateChildDelegate creator) : base(id, creator, returnMessage: true) { }
        internal HikTreeBase(Msg prms) : base(prms) { }

        /// <summary>
        /// Проверяет является ли полученный набор состояний равным существующему.
        /// </summary>
        /// <param name="states">Массив состояний объекта.</param>
        /// <returns>В случае, если набор состояний одинаковый, возвращает <c>true</c>, в противном случае <c>false</c>.</returns>
        internal bool CheckStatesEqual(List<string> states)
        {
            // Compares as sets: order and duplicates are ignored, so ["A","A"] equals ["A"].
            return states.Except(_currentStates).Count() == 0 && _currentStates.Except(states).Count() == 0;
        }

        /// <summary>
        /// Сохраняет состояние объекта в свойство сообщения, а так же отсылает сообщение координатору.
        /// </summary>
        protected void sendStates()
        {
            // An empty state list is reported as LINK_OK, and LINK_OK stays in the stored list.
            if (_currentStates.Count == 0)
                _currentStates.Add("LINK_OK");

            SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, _currentStates.ToArray()));
        }

        /// <summary>
        /// Сверяет имеющиеся состояния и полученные состояния. В случае, если есть различие, обновляет состояния
        /// и вызывает метод <see cref="sendStates">sendStates</see> для передачи координатору.
        /// </summary>
        /// <param name="newStates">Новое состояние объекта.</param>
        protected void compareAndSendNewStates(List<string> newStates)
        {
            if (CheckStatesEqual(newStates))
                return;

            // The list is stored by reference, so the caller must not change it afterwards.
            _currentStates = newStates;
            sendStates();
        }

        /// <summary>
        /// Метод для инициализации элемента.
        /// </summary>
        /// <param name="message">Сообщение ACS.</param>
        protected override void onInit(Msg message)
        {
            CoreGuidStr = message.GetParam(@"guid");
            // A missing or malformed guid throws, which stops initialisation of this object.
            if (!System.Guid.TryParse(CoreGuidStr, out System.Guid tmpGuid))
                throw new System.InvalidProgramException($"Object ({CoreType}|{CoreId}) with bad guid '{CoreGuidStr}'");
            CoreGuid = tmpGuid;

            _currentStates = new List<string>();

            // Инициализируем состояние, что бы не происходило сверки при первой проверке состояния.
            if (message.ContainsParam(@"initial_state"))
                _currentStates.AddRange(message.GetParam(@"initial_state").Split(new char[] { '+' }, System.StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Метод для передачи системных сообщений к координатору.
        /// </summary>
        /// <param name="message">Системное сообщение.</param>
        internal void SendSysMessage(string message)
        {
            SendMessage(new Msg(CoreType, CoreId, @"SYSTEM_MESSAGE", $@"param0<{message}>"));
        }

        protected void sendMessage(string action, string param0 = "")
        {
            var msg = new Msg(CoreType, CoreId, action);
            if (!string.IsNullOrEmpty(param0))
                msg.SetParam(@"param0", param0);
            SendMessage(msg);
        }

        /// <summary>
        /// Метод для финализации объекта.
        /// </summary>
        public override void Release() { }

        protected virtual bool preProcessActionResult(ActionServiceData serviceData, ActionFeedbackData data)
        {
            return false;
        }

        /// <summary>
        /// Метод для управления результатом выполнения действия.
        /// </summary>
        /// <param name="serviceData">Первоначальные данные действия.</param>
        /// <param name="feedback">Информация о выполнении действия.</param>
        public void ProcessActionResult(ActionServiceData serviceData, ActionFeedbackData feedback)
        {
            // A subclass that returns true takes over reporting entirely and suppresses the
            // default messages below.
            if (!preProcessActionResult(serviceData, feedback))
            {
                // The echo text from the original request is preferred; without service data the
                // action name is used.
                var where = serviceData == null ? feedback.Action.ToString() : serviceData.Echo;
                if (!feedback.Success)
                {
                    var msg = new Msg(CoreType, CoreId, @"SYSTEM_MESSAGE");
                    msg.SetParam(@"param0", string.Format(veldedor_run.Properties.Resources.ActionDefaultFailedFmt, feedback.Action, feedback.SDKError));
                    // Only string user data is passed on as the error detail.
                    if (feedback.UserData is string)
                        msg.SetParam(@"error", feedback.UserData as string);
                    SendMessage(msg);
                }
                else if (!string.IsNullOrWhiteSpace(where))
                {
                    SendSysMessage(string.Format(veldedor_run.Properties.Resources.ActionDefaultSuccessFmt, where));
                }
            }
        }

        /// <summary>
        /// Метод возвращает описание объекта для отладки.
        /// </summary>
        /// <returns><value>string</value> содержащий описание объекта для отладки.</returns>
        public string GetObjDescription()
        {
            return $@"{CoreType}[{CoreId}]";
        }
    }
}
