using System;

namespace QuadeDor.bacnetwrapper_run.IntellectObjects.Utils
{
    /// <summary>
    /// Предоставляет возможные типы подписки.
    /// </summary>
    [Flags]
    internal enum SubscribeType
    {
        /// <summary>
        /// Подписка отключена.
        /// </summary>
        None = 0,
        /// <summary>
        /// Подписка на события по COV.
        /// </summary>
        Normal = 1 << 0,
        /// <summary>
        /// Опрос.
        /// </summary>
        ReadProperties = 1 << 1,
    }
}
