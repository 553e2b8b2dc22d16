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
        public class AllOfFloorZoneDtoZone : FloorZoneAccessFloorZoneDetailsDto, IEquatable<AllOfFloorZoneDtoZone>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AllOfFloorZoneDtoZone" /> class.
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
        public AllOfFloorZoneDtoZone(AllOfFloorZoneAccessFloorZoneDetailsDtoZone1 zone1 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone2 zone2 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone3 zone3 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone4 zone4 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone5 zone5 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone6 zone6 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone7 zone7 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone8 zone8 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone9 zone9 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone10 zone10 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone11 zone11 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone12 zone12 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone13 zone13 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone14 zone14 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone15 zone15 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone16 zone16 = null) : base(zone1, zone2, zone3, zone4, zone5, zone6, zone7, zone8, zone9, zone10, zone11, zone12, zone13, zone14, zone15, zone16)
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
            sb.Append("class AllOfFloorZoneDtoZone {\n");
            // Each newline in the base text gains two spaces, so every base line, and each nested
            // zone block inside it, moves one level deeper: four spaces become six. A trailing
            // newline in the base text leaves a line of two spaces before the closing brace.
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
            // Because of [DataContract], Newtonsoft serializes only members marked [DataMember] or
            // [JsonProperty]. This class declares none, so the sixteen zone values appear only as
            // far as the base marks them.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Any other type becomes null here and compares unequal, including a plain base
            // instance with the same zones.
            return this.Equals(input as AllOfFloorZoneDtoZone);
        }

        /// <summary>
        /// Returns true if AllOfFloorZoneDtoZone instances are equal
        /// </summary>
        /// <param name="input">Instance of AllOfFloorZoneDtoZone to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AllOfFloorZoneDtoZone input)
        {
            if (input == null)
                return false;

            // Adds no members, so equality over all sixteen zone values rests on the base.
            return base.Equals(input);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Tied to Equals. Both defer to the base, so equal instances hash alike, and a member
            // added here must join both.
            return base.GetHashCode();
        }


        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields nothing. The zone values are not checked through this path.
            yield break;
        }
    }
}
