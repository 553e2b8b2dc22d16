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
    /// ZONE02
    /// </summary>
    [DataContract]
        public class AllOfFloorZoneAccessFloorZoneDetailsDtoZone2 : FloorZoneAccess, IEquatable<AllOfFloorZoneAccessFloorZoneDetailsDtoZone2>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AllOfFloorZoneAccessFloorZoneDetailsDtoZone2" /> class.
        /// </summary>
        /// <param name="fromFloorRelayNo">Relay number for floor access.  When activated, the floor &#39;from&#39; is accessible..</param>
        /// <param name="toFloorRelayNo">Relay number for floor access.  When activated, the floor &#39;to&#39; is accessible..</param>
        /// <param name="timeZoneId">ID of the time zone.  Time zones are accessed by using TimeZonesApi..</param>
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone2(int? fromFloorRelayNo = null, int? toFloorRelayNo = null, string timeZoneId = null) : base(fromFloorRelayNo, toFloorRelayNo, timeZoneId)
        {
        }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Wraps the base text in a block named after this class, so printed output shows the
            // concrete type and not only the base.
            var sb = new StringBuilder();
            sb.Append("class AllOfFloorZoneAccessFloorZoneDetailsDtoZone2 {\n");
            // Each newline in the base text gains two spaces after it, so every base line moves
            // one level deeper: two spaces become four. A trailing newline in the base text leaves
            // a line of only two spaces before the closing brace.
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
            // With [DataContract] on the class, Newtonsoft serializes only members marked
            // [DataMember] or [JsonProperty]. Nothing is declared here, so the JSON carries only
            // the inherited members marked that way.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // A different type, whether a plain base instance or another zone class, turns into
            // null here and compares unequal.
            return this.Equals(input as AllOfFloorZoneAccessFloorZoneDetailsDtoZone2);
        }

        /// <summary>
        /// Returns true if AllOfFloorZoneAccessFloorZoneDetailsDtoZone2 instances are equal
        /// </summary>
        /// <param name="input">Instance of AllOfFloorZoneAccessFloorZoneDetailsDtoZone2 to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AllOfFloorZoneAccessFloorZoneDetailsDtoZone2 input)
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
            // Kept in step with Equals. Both rest on the base, so equal instances give equal
            // hashes.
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
