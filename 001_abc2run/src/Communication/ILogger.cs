using System;

namespace abc_2_run.Communication
{
    /// <summary>
    /// Интерфейс для регистрации событий.
    /// </summary>
    internal interface ILogger
    {
        /// <summary>
        /// Takes a delegate so an implementation can skip building the string when the level is
        /// off.
        /// </summary>
        void Debug(Func<string> func);

        void Error(Func<string> func);
    }
}
