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
    /// ZONE06
    /// </summary>
    [DataContract]
        public class AllOfFloorZoneAccessFloorZoneDetailsDtoZone6 : FloorZoneAccess, IEquatable<AllOfFloorZoneAccessFloorZoneDetailsDtoZone6>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AllOfFloorZoneAccessFloorZoneDetailsDtoZone6" /> class.
        /// </summary>
        /// <param name="fromFloorRelayNo">Relay number for floor access.  When activated, the floor &#39;from&#39; is accessible..</param>
        /// <param name="toFloorRelayNo">Relay number for floor access.  When activated, the floor &#39;to&#39; is accessible..</param>
        /// <param name="timeZoneId">ID of the time zone.  Time zones are accessed by using TimeZonesApi..</param>
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone6(int? fromFloorRelayNo = null, int? toFloorRelayNo = null, string timeZoneId = null) : base(fromFloorRelayNo, toFloorRelayNo, timeZoneId)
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
            sb.Append("class AllOfFloorZoneAccessFloorZoneDetailsDtoZone6 {\n");
            // Each newline in the base text is followed by two added spaces, so every base line
            // moves one level in: two spaces become four. If the base text ends in a newline, a
            // line of two spaces precedes the closing brace.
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
            // [DataContract] restricts Newtonsoft to members marked [DataMember] or
            // [JsonProperty]. Nothing of that kind is declared here, so the JSON holds only the
            // inherited members marked that way.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // A sibling zone class or a plain base instance becomes null here and compares
            // unequal, even when it holds the same values.
            return this.Equals(input as AllOfFloorZoneAccessFloorZoneDetailsDtoZone6);
        }

        /// <summary>
        /// Returns true if AllOfFloorZoneAccessFloorZoneDetailsDtoZone6 instances are equal
        /// </summary>
        /// <param name="input">Instance of AllOfFloorZoneAccessFloorZoneDetailsDtoZone6 to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AllOfFloorZoneAccessFloorZoneDetailsDtoZone6 input)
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
            // Tied to Equals. Both defer to the base, so equal instances hash alike.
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
