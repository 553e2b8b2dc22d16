using System;

namespace abc_2_run.Communication
{
    /// <summary>Уже подключен</summary>
    internal class AlredyConnectedException : Exception
    {
        /// <summary>Создание объекта</summary>
        public AlredyConnectedException()
            : base(global::abc_2_run.abc_2_run.Properties.Resources.AlredyConnected)
        {
        }
    }
}
