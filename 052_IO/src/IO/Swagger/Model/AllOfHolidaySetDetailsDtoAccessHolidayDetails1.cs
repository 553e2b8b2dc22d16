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
    /// Access to floor by holiday set
    /// </summary>
    [DataContract]
        public class AllOfHolidaySetDetailsDtoAccessHolidayDetails1 : AccessHolidayDetailsDto, IEquatable<AllOfHolidaySetDetailsDtoAccessHolidayDetails1>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AllOfHolidaySetDetailsDtoAccessHolidayDetails1" /> class.
        /// </summary>
        /// <param name="id">The identifier of the Holiday set.</param>
        /// <param name="code">The number of the Holiday set.</param>
        /// <param name="holiday01">holiday01.</param>
        /// <param name="holiday02">holiday02.</param>
        /// <param name="holiday03">holiday03.</param>
        /// <param name="holiday04">holiday04.</param>
        /// <param name="holiday05">holiday05.</param>
        /// <param name="holiday06">holiday06.</param>
        /// <param name="holiday07">holiday07.</param>
        /// <param name="holiday08">holiday08.</param>
        /// <param name="holiday09">holiday09.</param>
        /// <param name="holiday10">holiday10.</param>
        /// <param name="holiday11">holiday11.</param>
        /// <param name="holiday12">holiday12.</param>
        /// <param name="holiday13">holiday13.</param>
        /// <param name="holiday14">holiday14.</param>
        /// <param name="holiday15">holiday15.</param>
        /// <param name="holiday16">holiday16.</param>
        /// <param name="holiday17">holiday17.</param>
        /// <param name="holiday18">holiday18.</param>
        /// <param name="holiday19">holiday19.</param>
        /// <param name="holiday20">holiday20.</param>
        /// <param name="holiday21">holiday21.</param>
        /// <param name="holiday22">holiday22.</param>
        /// <param name="holiday23">holiday23.</param>
        /// <param name="holiday24">holiday24.</param>
        /// <param name="holiday25">holiday25.</param>
        /// <param name="holiday26">holiday26.</param>
        /// <param name="holiday27">holiday27.</param>
        /// <param name="holiday28">holiday28.</param>
        /// <param name="holiday29">holiday29.</param>
        /// <param name="holiday30">holiday30.</param>
        public AllOfHolidaySetDetailsDtoAccessHolidayDetails1(string id = null, string code = null, AllOfAccessHolidayDetailsDtoHoliday01 holiday01 = null, AllOfAccessHolidayDetailsDtoHoliday02 holiday02 = null, AllOfAccessHolidayDetailsDtoHoliday03 holiday03 = null, AllOfAccessHolidayDetailsDtoHoliday04 holiday04 = null, AllOfAccessHolidayDetailsDtoHoliday05 holiday05 = null, AllOfAccessHolidayDetailsDtoHoliday06 holiday06 = null, AllOfAccessHolidayDetailsDtoHoliday07 holiday07 = null, AllOfAccessHolidayDetailsDtoHoliday08 holiday08 = null, AllOfAccessHolidayDetailsDtoHoliday09 holiday09 = null, AllOfAccessHolidayDetailsDtoHoliday10 holiday10 = null, AllOfAccessHolidayDetailsDtoHoliday11 holiday11 = null, AllOfAccessHolidayDetailsDtoHoliday12 holiday12 = null, AllOfAccessHolidayDetailsDtoHoliday13 holiday13 = null, AllOfAccessHolidayDetailsDtoHoliday14 holiday14 = null, AllOfAccessHolidayDetailsDtoHoliday15 holiday15 = null, AllOfAccessHolidayDetailsDtoHoliday16 holiday16 = null, AllOfAccessHolidayDetailsDtoHoliday17 holiday17 = null, AllOfAccessHolidayDetailsDtoHoliday18 holiday18 = null, AllOfAccessHolidayDetailsDtoHoliday19 holiday19 = null, AllOfAccessHolidayDetailsDtoHoliday20 holiday20 = null, AllOfAccessHolidayDetailsDtoHoliday21 holiday21 = null, AllOfAccessHolidayDetailsDtoHoliday22 holiday22 = null, AllOfAccessHolidayDetailsDtoHoliday23 holiday23 = null, AllOfAccessHolidayDetailsDtoHoliday24 holiday24 = null, AllOfAccessHolidayDetailsDtoHoliday25 holiday25 = null, AllOfAccessHolidayDetailsDtoHoliday26 holiday26 = null, AllOfAccessHolidayDetailsDtoHoliday27 holiday27 = null, AllOfAccessHolidayDetailsDtoHoliday28 holiday28 = null, AllOfAccessHolidayDetailsDtoHoliday29 holiday29 = null, AllOfAccessHolidayDetailsDtoHoliday30 holiday30 = null) : base(id, code, holiday01, holiday02, holiday03, holiday04, holiday05, holiday06, holiday07, holiday08, holiday09, holiday10, holiday11, holiday12, holiday13, holiday14, holiday15, holiday16, holiday17, holiday18, holiday19, holiday20, holiday21, holiday22, holiday23, holiday24, holiday25, holiday26, holiday27, holiday28, holiday29, holiday30)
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
            sb.Append("class AllOfHolidaySetDetailsDtoAccessHolidayDetails1 {\n");
            // Two spaces are added after every newline of the base text, so each base line sits
            // one level deeper. Nested holiday blocks move with it: a line at four spaces ends at
            // six. A trailing newline in the base text leaves a line of only two spaces before the
            // closing brace.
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
            // With [DataContract] on the class, Newtonsoft writes only members marked [DataMember]
            // or [JsonProperty]. This class declares none, so the id, the code and the thirty
            // holiday slots appear only as far as the base marks them.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Any object not of this type or a subtype becomes null here and compares unequal,
            // including a plain base instance holding the same id, code and holidays.
            return this.Equals(input as AllOfHolidaySetDetailsDtoAccessHolidayDetails1);
        }

        /// <summary>
        /// Returns true if AllOfHolidaySetDetailsDtoAccessHolidayDetails1 instances are equal
        /// </summary>
        /// <param name="input">Instance of AllOfHolidaySetDetailsDtoAccessHolidayDetails1 to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AllOfHolidaySetDetailsDtoAccessHolidayDetails1 input)
        {
            if (input == null)
                return false;

            // This class adds no members, so matching the id, the code and all thirty holiday
            // values passed to the base constructor is decided entirely by the base.
            return base.Equals(input);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Kept in step with Equals. Both defer to the base, so instances that compare equal
            // hash alike, and any member added to this class must be added to both.
            return base.GetHashCode();
        }


        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields an empty sequence, so validating through this interface reports nothing of
            // its own. Neither the base values nor the thirty holiday slots are checked from here.
            yield break;
        }
    }
}
