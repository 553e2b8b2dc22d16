using SharpHandlers;
using JaldeRen;
using QuadeDor.CerberusProRun;
using DRAREREX.Misc;


namespace QuadeDor.CerberusProRun
{
    /// <summary>
    /// обработчик сообщений
    /// </summary>
    internal class Handler : IntellectMessageHandler
    {
        /// <summary>
        /// система работы с церберусПро
        /// </summary>
        private CerberusProSystem _system;

        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="intellectId"></param>
        public Handler(string intellectId) : base(intellectId)
        {
            // The system gets this handler so it can send messages back through it.
            _system = new CerberusProSystem(intellectId, this);
        }

        /// <summary>
        /// обработка входящих сообщений
        /// </summary>
        /// <param name="msg"></param>
        public override void OnMessage(ref Msg msg)
        {
            // Every incoming message is forwarded as is. Filtering is left to the system.
            _system.OnMessage(msg);
        }

        /// <summary>
        /// остановка
        /// </summary>
        public override void Release()
        {
            // Called when the module is released. It stops the system's work.
            _system.Stop();
        }
    }
}
