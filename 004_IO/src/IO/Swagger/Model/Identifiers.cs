using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace IO.Swagger.Model
{
    /// <summary>
    /// Identifiers
    /// </summary>
    [DataContract]
    public class Identifiers
    {
        /// <summary>
        /// Gets or Sets Physicals
        /// </summary>
        [DataMember(Name="physicals", EmitDefaultValue=false)]
        public Physicals Physicals { get; set; }

        /// <summary>
        /// Gets or Sets InputNumbers
        /// </summary>
        [DataMember(Name="input_numbers", EmitDefaultValue=false)]
        public InputNumbers InputNumbers { get; set; }
    }
}
