using System;

namespace abc_2_run.Communication
{
    /// <summary>Уже отсоединен</summary>
    internal class AlredyDisconnectedException : Exception
    {
        /// <summary>Создание объекта</summary>
        public AlredyDisconnectedException()
            : base(global::abc_2_run.abc_2_run.Properties.Resources.AlredyDisconnected)
        {
        }
    }
}
