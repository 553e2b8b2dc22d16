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
    /// The result wrapper with holiday date details
    /// </summary>
    [DataContract]
        public class AllOfHolidayDateDtoApiResponseResult : HolidayDateDto, IEquatable<AllOfHolidayDateDtoApiResponseResult>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AllOfHolidayDateDtoApiResponseResult" /> class.
        /// </summary>
        /// <param name="id">The identifier of the holiday set.</param>
        /// <param name="code">The number of the holiday set.</param>
        /// <param name="description">A user-defined description of the holiday set.</param>
        /// <param name="holidayDate">holidayDate.</param>
        public AllOfHolidayDateDtoApiResponseResult(string id = null, string code = null, string description = null, string holidayDate = null) : base(id, code, description, holidayDate)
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
            sb.Append("class AllOfHolidayDateDtoApiResponseResult {\n");
            // Each newline in the base text gains two spaces, so every base line sits one level
            // deeper: a line at two spaces ends at four. If the base text ends with a newline, a
            // two-space line is left before the closing brace.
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
            // Any other type, including a plain base instance with the same values, becomes null
            // here and compares unequal.
            return this.Equals(input as AllOfHolidayDateDtoApiResponseResult);
        }

        /// <summary>
        /// Returns true if AllOfHolidayDateDtoApiResponseResult instances are equal
        /// </summary>
        /// <param name="input">Instance of AllOfHolidayDateDtoApiResponseResult to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AllOfHolidayDateDtoApiResponseResult input)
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
