using dralaria.dralaria_extlib.models;

using Newtonsoft.Json;

namespace common.readers.amext.readers_server
{
    /// <summary>
    /// Модель для парсинга результата сообщения от вебсокета
    /// </summary>
    public class WebSocketResult
    {
        /// <summary>
        /// Identifies which request a socket message answers; it is not read when messages are
        /// handled.
        /// </summary>
        [JsonProperty("RequestId")]
        public string RequestId { get; set; }

        /// <summary>
        /// Тип данных
        /// </summary>
        [JsonProperty("ModelType")]
        public object ModelType { get; set; }

        /// <summary>
        /// Only this field is forwarded to subscribers, as the message text.
        /// </summary>
        [JsonProperty("Model")]
        public string Model { get; set; }
    }
}
