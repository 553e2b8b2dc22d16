using dralaria.dralaria_extlib.models;

using Newtonsoft.Json;

namespace common.readers.amext.models
{
    /// <summary>
    /// Reader info
    /// </summary>
    public class Reader
    {
        /// <summary>
        /// Reader Name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Driver
        /// </summary>
        [JsonProperty("driver")]
        public string Driver { get; set; }

        /// <summary>
        /// Supported languages or descriptive name
        /// </summary>
        [JsonProperty("lang")]
        public string[] Languages { get; set; }

        /// <summary>
        /// Actions of reader
        /// </summary>
        [JsonProperty("actions")]
        public Reaction[] Actions { get; set; }

        /// <summary>
        /// Reader settings
        /// </summary>
        [JsonProperty("properties")]
        public Param[] Properties { get; set; }

        /// <summary>
        /// Represent as name
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The reader list shows this text, so a reader without a name shows as an empty entry.
            return Name;
        }
    }
}
