/*
 * Keeps one shared App instance that forwards outgoing Msg objects to the MessageSender of the
 * IntellectMessageHandler passed to Init. Init must run before Inst is used, and each later Init
 * call replaces the instance. Both SendMessage overloads end in the ref overload, which checks the
 * message before sending it.
 */
using System;
using DRAREREX.Misc;
using SharpHandlers;

namespace QuadeDor.Base
{
    /// <summary>
    /// Класс для отправки сообщений
    /// </summary>
    internal partial class App
    {
        #region Поля

        private IntellectMessageHandler _intellectMessageHandler;

        #endregion

        #region Свойства

        /// <summary>
        /// Stays null until Init is called, so calling Inst.SendMessage before then throws a
        /// NullReferenceException.
        /// </summary>
        public static App Inst { get; private set; }

        #endregion

        #region Конструкторы

        /// <summary>
        /// Инициализация экземпляра класса
        /// </summary>
        /// <param name="imh">Обработчик сообщений</param>
        /// <param name="coreId">id ядра модуля</param>
        public static void Init(IntellectMessageHandler imh, string coreId)
        {
            Inst = new App(imh, coreId);
        }      
      
        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="imh">Обработчик сообщений</param>
        /// <param name="coreId">id ядра модуля</param>
        private App(IntellectMessageHandler imh, string coreId)
        {
            _intellectMessageHandler = imh;
        }

        #endregion

        #region Методы

        /// <summary>
        /// A null message, or one with an empty SourceType or Action, is dropped without any error
        /// or return value, so callers cannot tell it was not sent.
        /// </summary>
        public void SendMessage(ref Msg msg)
        {
            if (msg == null)
            {
                return;
            }      

            if (string.IsNullOrEmpty(msg.SourceType) || string.IsNullOrEmpty(msg.Action))
            {
                return;
            }

            _intellectMessageHandler.MessageSender.SendMsg(ref msg);
        }

        public void SendMessage(string typeObject, string idObject, string action, string param = null)
        {
            Msg msg = new Msg(typeObject, idObject, action, string.Empty);
            // Only a non-empty param is attached, under the key "param0". For example,
            // SendMessage("KEYWATCHER", "1", "ACTIVATE") sends a message with no parameter.
            if (!string.IsNullOrEmpty(param))
            {
                msg.SetParam("param0", param);
            }
            
            SendMessage(ref msg);        
        }

        #endregion
    }
}
