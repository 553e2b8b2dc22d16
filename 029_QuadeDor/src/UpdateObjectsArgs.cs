using System;
using System.Collections.Generic;
using DRAREREX.Misc;

namespace QuadeDor
{
    /// <summary>
    /// Контенер аргументов сообщений PIPE для модуля
    /// </summary>
    internal class UpdateObjectsArgs : EventArgs
    {
        /// <summary>
        /// Сообщения PIPE для модуля
        /// </summary>
        internal List<Msg> Messages { get; private set; }

        /// <summary>
        /// Конструктор объекта
        /// </summary>
        /// <param name="messages">сообщения PIPE для модуля</param>
        internal UpdateObjectsArgs(List<Msg> messages)
        {
            // The list is kept by reference and null is accepted.
            Messages = messages;
        }
    }
}
