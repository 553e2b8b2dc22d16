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
    /// The result wrapper with details
    /// </summary>
    [DataContract]
        public class AllOfFloorZoneDetailsDtoApiResponseResult : FloorZoneDetailsDto, IEquatable<AllOfFloorZoneDetailsDtoApiResponseResult>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AllOfFloorZoneDetailsDtoApiResponseResult" /> class.
        /// </summary>
        /// <param name="controllerId">A unique identifier assigned by the system.  Usually 9-12 digits..</param>
        /// <param name="zoneDetails">zoneDetails.</param>
        /// <param name="id">The identifier of the Floor Zone Level.</param>
        /// <param name="floorZoneNo">The number of the Floor Zone Level.</param>
        /// <param name="code">A user-defined identifier of the Zone Level.</param>
        /// <param name="description">The description of the Zone Level.</param>
        /// <param name="liftId">The identifier of the Lift it belongs to..</param>
        public AllOfFloorZoneDetailsDtoApiResponseResult(string controllerId = null, AllOfFloorZoneDetailsDtoZoneDetails zoneDetails = null, string id = null, int? floorZoneNo = null, string code = null, string description = null, string liftId = null) : base(controllerId, zoneDetails, id, floorZoneNo, code, description, liftId)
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
            sb.Append("class AllOfFloorZoneDetailsDtoApiResponseResult {\n");
            // Two spaces follow each newline of the base text, so each base line sits one level
            // deeper, and any block nested in the base text, such as the zone details, moves with
            // it: four spaces become six. A trailing newline in the base text leaves a two-space
            // line before the closing brace.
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
            // Under [DataContract], Newtonsoft writes only members marked [DataMember] or
            // [JsonProperty]. This class declares none, so the JSON comes wholly from the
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
            // Any other type, including a plain base instance with the same values, becomes null
            // here and compares unequal.
            return this.Equals(input as AllOfFloorZoneDetailsDtoApiResponseResult);
        }

        /// <summary>
        /// Returns true if AllOfFloorZoneDetailsDtoApiResponseResult instances are equal
        /// </summary>
        /// <param name="input">Instance of AllOfFloorZoneDetailsDtoApiResponseResult to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AllOfFloorZoneDetailsDtoApiResponseResult input)
        {
            if (input == null)
                return false;

            // This class adds no members, so whether the seven values given to the base
            // constructor match is decided entirely by the base comparison.
            return base.Equals(input);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Must agree with Equals. Both defer to the base, so equal instances hash alike.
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
