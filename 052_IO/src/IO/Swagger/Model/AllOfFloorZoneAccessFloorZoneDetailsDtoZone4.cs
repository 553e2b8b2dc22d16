using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using SwaggerDateConverter = IO.Swagger.Client.SwaggerDateConverter;

namespace IO.Swagger.Model
{
    /// <summary>
    /// ZONE04
    /// </summary>
    [DataContract]
        public class AllOfFloorZoneAccessFloorZoneDetailsDtoZone4 : FloorZoneAccess, IEquatable<AllOfFloorZoneAccessFloorZoneDetailsDtoZone4>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AllOfFloorZoneAccessFloorZoneDetailsDtoZone4" /> class.
        /// </summary>
        /// <param name="fromFloorRelayNo">Relay number for floor access.  When activated, the floor &#39;from&#39; is accessible..</param>
        /// <param name="toFloorRelayNo">Relay number for floor access.  When activated, the floor &#39;to&#39; is accessible..</param>
        /// <param name="timeZoneId">ID of the time zone.  Time zones are accessed by using TimeZonesApi..</param>
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone4(int? fromFloorRelayNo = null, int? toFloorRelayNo = null, string timeZoneId = null) : base(fromFloorRelayNo, toFloorRelayNo, timeZoneId)
        {
        }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Wraps the base text in a block named after this class, so printed output shows the
            // concrete type rather than only the base.
            var sb = new StringBuilder();
            sb.Append("class AllOfFloorZoneAccessFloorZoneDetailsDtoZone4 {\n");
            // The Replace puts two spaces after each newline of the base text, so every base line
            // is indented one level more: two spaces become four. A base text ending in a newline
            // leaves a two-space line before the closing brace.
            sb.Append("  ").Append(base.ToString().Replace("\n", "\n  ")).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public override string ToJson()
        {
            // Because of [DataContract], Newtonsoft writes only members marked [DataMember] or
            // [JsonProperty]. None are declared here, so the JSON holds just the inherited members
            // marked that way.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Other types, including a plain base instance or a sibling zone class, become null
            // here and compare unequal.
            return this.Equals(input as AllOfFloorZoneAccessFloorZoneDetailsDtoZone4);
        }

        /// <summary>
        /// Returns true if AllOfFloorZoneAccessFloorZoneDetailsDtoZone4 instances are equal
        /// </summary>
        /// <param name="input">Instance of AllOfFloorZoneAccessFloorZoneDetailsDtoZone4 to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AllOfFloorZoneAccessFloorZoneDetailsDtoZone4 input)
        {
            if (input == null)
                return false;

            return base.Equals(input);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Must stay in step with Equals. Both defer to the base, so equal instances share a
            // hash.
            return base.GetHashCode();
        }


        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
