/*
 * Describes a function by type and name with its parameter list, each mapped to a camelCase JSON
 * key through Newtonsoft attributes.
 */
using dralaria.dralaria_extlib.models;

using Newtonsoft.Json;

namespace common.readers.amext.models
{
    public class Function
    {
        /// <summary>
        /// Function type name
        /// </summary>
        [JsonProperty("functionType")]
        public string FunctionType { get; set; }

        /// <summary>
        /// Function name
        /// </summary>
        [JsonProperty("functionName")]
        public string FunctionName { get; set; }

        /// <summary>
        /// Parameter list for the function; stays null when the JSON has no properties key.
        /// </summary>
        [JsonProperty("properties")]
        public Param[] Properties { get; set; }
    }
}
