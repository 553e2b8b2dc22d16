using CSharpRunUtils.IntellectTree;

namespace QuadeDor.bacnetwrapper_run.Utils.Subscribe
{
    /// <summary>
    /// Интерфейс, предоставляющий функциональные возможности для подписки на получение данных и моментальный опрос.
    /// </summary>
    internal interface ISubscriber
    {
        /// <summary>
        /// Событие, вызываемое при получении или опросе данных.
        /// </summary>
        event System.EventHandler<ReceivePropertiesEventArgs> ReceiveProperties;

        /// <summary>
        /// Событие, вызываемое при изменении статуса подписки.
        /// </summary>
        event System.EventHandler<SubscribeStatusEventArgs> Status;

        /// <summary>
        /// Выполняет подписку.
        /// </summary>
        void Subscribe();

        /// <summary>
        /// Выполняет отписку.
        /// </summary>
        void Unsubscribe();
    }
}
