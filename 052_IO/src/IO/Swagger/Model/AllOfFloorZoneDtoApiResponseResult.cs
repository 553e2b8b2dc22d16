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
        public class AllOfFloorZoneDtoApiResponseResult : FloorZoneDto, IEquatable<AllOfFloorZoneDtoApiResponseResult>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AllOfFloorZoneDtoApiResponseResult" /> class.
        /// </summary>
        /// <param name="zone">zone.</param>
        /// <param name="id">The identifier of the Floor Zone Level.</param>
        /// <param name="floorZoneNo">The number of the Floor Zone Level.</param>
        /// <param name="code">A user-defined identifier of the Zone Level.</param>
        /// <param name="description">The description of the Zone Level.</param>
        /// <param name="liftId">The identifier of the Lift it belongs to..</param>
        public AllOfFloorZoneDtoApiResponseResult(AllOfFloorZoneDtoZone zone = null, string id = null, int? floorZoneNo = null, string code = null, string description = null, string liftId = null) : base(zone, id, floorZoneNo, code, description, liftId)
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
            sb.Append("class AllOfFloorZoneDtoApiResponseResult {\n");
            // Two spaces go after each newline of the base text, so every base line, including any
            // nested zone block, sits one level deeper: four spaces become six. A base text ending
            // in a newline leaves a two-space line before the closing brace.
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
            // [DataContract] makes Newtonsoft take only members marked [DataMember] or
            // [JsonProperty]. This class declares none, so the JSON holds only the inherited
            // members marked that way.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Another type, a plain base instance included, becomes null here and compares
            // unequal.
            return this.Equals(input as AllOfFloorZoneDtoApiResponseResult);
        }

        /// <summary>
        /// Returns true if AllOfFloorZoneDtoApiResponseResult instances are equal
        /// </summary>
        /// <param name="input">Instance of AllOfFloorZoneDtoApiResponseResult to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AllOfFloorZoneDtoApiResponseResult input)
        {
            if (input == null)
                return false;

            // No members of its own, so the six constructor values are compared only by the base.
            return base.Equals(input);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Must match Equals. Both rest on the base, so equal instances hash alike.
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
