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
    /// ZONE07
    /// </summary>
    [DataContract]
        public class AllOfFloorZoneAccessFloorZoneDetailsDtoZone7 : FloorZoneAccess, IEquatable<AllOfFloorZoneAccessFloorZoneDetailsDtoZone7>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AllOfFloorZoneAccessFloorZoneDetailsDtoZone7" /> class.
        /// </summary>
        /// <param name="fromFloorRelayNo">Relay number for floor access.  When activated, the floor &#39;from&#39; is accessible..</param>
        /// <param name="toFloorRelayNo">Relay number for floor access.  When activated, the floor &#39;to&#39; is accessible..</param>
        /// <param name="timeZoneId">ID of the time zone.  Time zones are accessed by using TimeZonesApi..</param>
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone7(int? fromFloorRelayNo = null, int? toFloorRelayNo = null, string timeZoneId = null) : base(fromFloorRelayNo, toFloorRelayNo, timeZoneId)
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
            sb.Append("class AllOfFloorZoneAccessFloorZoneDetailsDtoZone7 {\n");
            // Two spaces are inserted after each newline of the base text, so each base line is
            // indented one level more: a line at two spaces lands at four. A trailing newline in
            // the base text leaves a two-space line before the closing brace.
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
            // With [DataContract], Newtonsoft writes only members marked [DataMember] or
            // [JsonProperty]. This class adds none, so the JSON shows only the inherited members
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
            // Any other type, a base instance or sibling zone class included, becomes null here
            // and compares unequal.
            return this.Equals(input as AllOfFloorZoneAccessFloorZoneDetailsDtoZone7);
        }

        /// <summary>
        /// Returns true if AllOfFloorZoneAccessFloorZoneDetailsDtoZone7 instances are equal
        /// </summary>
        /// <param name="input">Instance of AllOfFloorZoneAccessFloorZoneDetailsDtoZone7 to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AllOfFloorZoneAccessFloorZoneDetailsDtoZone7 input)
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
            // Kept in line with Equals. Both defer to the base, so equal instances hash alike.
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
