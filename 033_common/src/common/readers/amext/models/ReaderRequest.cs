using dralaria.dralaria_extlib.models;

using Newtonsoft.Json;

namespace common.readers.amext.models
{
    /// <summary>
    /// Request to driver process
    /// </summary>
    public class ReaderRequest
    {
        /// <summary>
        /// Driver name
        /// </summary>
        [JsonProperty("driver")]
        public string Driver { get; set; }

        /// <summary>
        /// For manual mode only
        /// </summary>
        [JsonProperty("actionId")]
        public string ActionId { get; set; }

        /// <summary>
        /// Reader action. For manual mode only
        /// </summary>
        [JsonProperty("action")]
        public Reaction Action { get; set; }

        /// <summary>
        /// Reader properties
        /// </summary>
        [JsonProperty("properties")]
        public Param[] Properties { get; set; }

        /// <summary>
        /// Auto read flag
        /// </summary>
        [JsonProperty("autoRead")]
        public Param AutoRead { get; set; }
    }
}
