using System;

namespace abc_2_run.Communication
{
    /// <summary>Нет соединения</summary>
    internal class NoConnectionException : Exception
    {
        /// <summary>Создание объекта</summary>
        public NoConnectionException()
            : base(global::abc_2_run.abc_2_run.Properties.Resources.NoConnection)
        {
        }
    }
}
