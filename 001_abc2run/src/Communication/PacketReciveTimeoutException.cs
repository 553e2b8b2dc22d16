/*
 * Thrown by PacketConnection.Receive when no complete answer is parsed in time; its message is
 * always the fixed text "Timeout."
 */
using System;

namespace abc_2_run.Communication
{
    /// <summary>Таймаут приема пакета</summary>
    internal class PacketReciveTimeoutException : Exception
    {
        /// <summary>Создание объекта</summary>
        public PacketReciveTimeoutException()
        {
        }

        public override string Message
        {
            get { return "Timeout."; }
        }
    }
}
