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
    /// Access to floor by floor zone
    /// </summary>
    [DataContract]
        public class AllOfFloorZoneDetailsDtoZoneDetails : FloorZoneAccessDetailsFloorZoneDetailsDto, IEquatable<AllOfFloorZoneDetailsDtoZoneDetails>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AllOfFloorZoneDetailsDtoZoneDetails" /> class.
        /// </summary>
        /// <param name="zone1">zone1.</param>
        /// <param name="zone2">zone2.</param>
        /// <param name="zone3">zone3.</param>
        /// <param name="zone4">zone4.</param>
        /// <param name="zone5">zone5.</param>
        /// <param name="zone6">zone6.</param>
        /// <param name="zone7">zone7.</param>
        /// <param name="zone8">zone8.</param>
        /// <param name="zone9">zone9.</param>
        /// <param name="zone10">zone10.</param>
        /// <param name="zone11">zone11.</param>
        /// <param name="zone12">zone12.</param>
        /// <param name="zone13">zone13.</param>
        /// <param name="zone14">zone14.</param>
        /// <param name="zone15">zone15.</param>
        /// <param name="zone16">zone16.</param>
        public AllOfFloorZoneDetailsDtoZoneDetails(AllOfFloorZoneAccessDetailsFloorZoneDetailsDtoZone1 zone1 = null, AllOfFloorZoneAccessDetailsFloorZoneDetailsDtoZone2 zone2 = null, AllOfFloorZoneAccessDetailsFloorZoneDetailsDtoZone3 zone3 = null, AllOfFloorZoneAccessDetailsFloorZoneDetailsDtoZone4 zone4 = null, AllOfFloorZoneAccessDetailsFloorZoneDetailsDtoZone5 zone5 = null, AllOfFloorZoneAccessDetailsFloorZoneDetailsDtoZone6 zone6 = null, AllOfFloorZoneAccessDetailsFloorZoneDetailsDtoZone7 zone7 = null, AllOfFloorZoneAccessDetailsFloorZoneDetailsDtoZone8 zone8 = null, AllOfFloorZoneAccessDetailsFloorZoneDetailsDtoZone9 zone9 = null, AllOfFloorZoneAccessDetailsFloorZoneDetailsDtoZone10 zone10 = null, AllOfFloorZoneAccessDetailsFloorZoneDetailsDtoZone11 zone11 = null, AllOfFloorZoneAccessDetailsFloorZoneDetailsDtoZone12 zone12 = null, AllOfFloorZoneAccessDetailsFloorZoneDetailsDtoZone13 zone13 = null, AllOfFloorZoneAccessDetailsFloorZoneDetailsDtoZone14 zone14 = null, AllOfFloorZoneAccessDetailsFloorZoneDetailsDtoZone15 zone15 = null, AllOfFloorZoneAccessDetailsFloorZoneDetailsDtoZone16 zone16 = null) : base(zone1, zone2, zone3, zone4, zone5, zone6, zone7, zone8, zone9, zone10, zone11, zone12, zone13, zone14, zone15, zone16)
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
            sb.Append("class AllOfFloorZoneDetailsDtoZoneDetails {\n");
            // Each newline of the base text gains two spaces, so every base line moves one level
            // deeper, nested zone blocks included: a zone line at four spaces ends at six. If the
            // base text ends in a newline, a two-space line remains before the closing brace.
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
            // [JsonProperty]. Nothing is declared here, so the JSON holds only the inherited
            // members marked that way, the sixteen zone values among them only if the base marks
            // them.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Any other type, including a plain base instance holding the same sixteen zones,
            // becomes null here and compares unequal.
            return this.Equals(input as AllOfFloorZoneDetailsDtoZoneDetails);
        }

        /// <summary>
        /// Returns true if AllOfFloorZoneDetailsDtoZoneDetails instances are equal
        /// </summary>
        /// <param name="input">Instance of AllOfFloorZoneDetailsDtoZoneDetails to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AllOfFloorZoneDetailsDtoZoneDetails input)
        {
            if (input == null)
                return false;

            // This class adds no members, so equality over the sixteen zone values is decided
            // entirely by the base.
            return base.Equals(input);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Kept in step with Equals. Both defer to the base, so equal instances hash alike, and
            // a member added here must join both.
            return base.GetHashCode();
        }


        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields an empty sequence. Nothing from the base or the nested zones is checked
            // through this path.
            yield break;
        }
    }
}
