using DRAREREX.Misc;

namespace SyneLia.SyneLiaRun.Objects
{
    /// <summary>
    /// Base for driver objects: every event goes to the log first, then to the platform through one
    /// wrapper bound to the handler given at construction.
    /// </summary>
    internal class BaseObject : IEventSender
    {
        readonly MessageSenderWrapper _messageSender;
        /// <summary>
        /// Settings message that supplies source type and id for outgoing messages; SendMessage and
        /// its helpers need it set before they are called.
        /// </summary>
        protected Msg _params;

        internal BaseObject(SharpHandlers.IntellectMessageHandler messageHandler)
        {
            _messageSender = new MessageSenderWrapper(messageHandler);
        }

        /// <summary>Объект отправки сообщения в Интеллект.</summary>
        protected MessageSenderWrapper MessageSender { get { return _messageSender; } }

        /// <summary>Отправка сообщения об событии.</summary>
        /// <param name="msg">Свойства сообщения.</param>
        public void SendEvent(Msg msg)
        {
            Program.Log.Info(msg.ToString());
            _messageSender.SendEvent(msg);
        }
        /// <summary>Отправка сообщения об событии.</summary>
        /// <param name="msg">Свойства сообщения.</param>
        /// <param name="newAction">Новое действие.</param>
        public void SendEvent(Msg msg, string newAction)
        {
            // Keeps the command's source but replaces its action; the old action travels in param0
            // so the platform can match the reply to the command.
            var message = new Msg(msg.SourceType, msg.SourceId, newAction);
            message.SetParam("param0", msg.Action);
            SendEvent(message);
        }
        /// <summary>Отправка сообщения об информации.</summary>
        /// <param name="fmtString">Формат строки.</param>
        /// <param name="parameters">Параметры строки.</param>
        /// <remarks>Сообщение о событии имеет действие <c>action</c>.
        /// Сообщение содержит параметр <c>param0</c> с текстом.
        /// Текст состоит из шаблона <c>format</c> с подставленными параметрами
        /// <c>params</c>.</remarks>
        public void SendMessage(string action, string fmtString, params object[] parameters)
        {
            // Throws if no settings have arrived yet, since _params is still null.
            var message = new Msg(_params.SourceType, _params.SourceId, action);
            message.SetParam("param0", string.Format(fmtString, parameters));
            SendEvent(message);
        }
        /// <summary>	Отправка сообщения об начале выполнения команды.
        /// 			</summary>
        /// <param name="command">	Параметры сообщения. </param>
        /// <remarks>Отправляет сообщение CMD_START.</remarks>
        public void SendCmdStartEvent(Msg command)
        {
            SendEvent(command, "CMD_START");
        }
        /// <summary>	Отправка сообщения об успешном выполнении команды.
        /// 			</summary>
        /// <param name="command">	Параметры команды. </param>
        /// <remarks>Отправляет сообщение CMD_DONE.</remarks>
        public void SendCmdDoneEvent(Msg command)
        {
            SendEvent(command, "CMD_DONE");
        }
        /// <summary>	Отправка сообщения об неудачном выполнении команды.
        /// 			</summary>
        /// <param name="command">	Параметры команды. </param>
        /// <remarks>Отправляет сообщение CMD_FAIL.</remarks>
        public void SendCmdFailEvent(Msg command)
        {
            SendEvent(command, "CMD_FAIL");
        }
        /// <summary>	Отправка сообщения об информации.
        /// 			</summary>
        /// <param name="fmtString">	Формат строки. </param>
        /// <param name="parameters">	Параметры строки.</param>
        /// <remarks>Сообщение о информации имеет действие INFO.
        /// Сообщение содержит параметр param0 с текстом. 
        /// Текст состоит из шаблона format с подставленными
        ///  параметрами params. </remarks>
        public void SendInfoMessage(string fmtString, params object[] parameters)
        {
            SendMessage("INFO", fmtString, parameters);
        }

        /// <summary>
        /// Same as SendInfoMessage but with the ERROR action.
        /// </summary>
        public void SendErrorMessage(string fmtString, params object[] parameters)
        {
            SendMessage("ERROR", fmtString, parameters);
        }
    }

}
