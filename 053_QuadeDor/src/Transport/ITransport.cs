using QuadeDor.modbuswrapper_run.Protocol;
using System.Threading.Tasks;

namespace QuadeDor.Transport
{
    /// <summary>
    /// Интерфейс слоя транспортных сервисов.
    /// </summary>
    internal interface ITransport
    {
        /// <summary>
        /// Метод выполняет отправку запроса.
        /// </summary>
        Task<R> Execute<R>(ModbusRequest request, ModbusChannel.ResponseConvertDelegate<R> parseDelegate)
            where R : ModbusResponse;
    }
}
