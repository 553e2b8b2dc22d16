using System.Collections.Generic;

namespace abc_2_run.Communication
{
    /// <summary>
    /// Интерфейс конвертирования пакетов для RS232 интерфейса.
    /// </summary>
    internal interface IPacketConverter<Request, Answer>
    {
        void Connect();

        void Disconnect();

        List<byte> Send(Request request);

        /// <summary>
        /// Parses from the start of the buffered bytes and returns a count through delete, so the
        /// caller can drop the consumed bytes and keep any partial packet.
        /// </summary>
        Answer Receive(List<byte> data, out int delete);
    }
}
