using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace IO.Swagger.Model
{
    /// <summary>
    /// InputNumbers
    /// </summary>
    [DataContract]
    public class InputNumbers
    {
        /// <summary>
        /// Gets or Sets Count
        /// </summary>
        [DataMember(Name="count", EmitDefaultValue=false)]
        public int Count { get; set; }

        /// <summary>
        /// Gets or Sets UidItems
        /// </summary>
        [DataMember(Name="uid_items", EmitDefaultValue=false)]
        public string[] UidItems { get; set; }
    }
}
