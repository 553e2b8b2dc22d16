using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace IO.Swagger.Model
{
    /// <summary>
    /// AllOfAccessHolidayDtoApiResponseResult
    /// </summary>
    [DataContract]
    public class AllOfAccessHolidayDtoApiResponseResult :  AccessHolidayDto, IEquatable<AllOfAccessHolidayDtoApiResponseResult>, IValidatableObject
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="AllOfAccessHolidayDtoApiResponseResult" /> class.
        /// </summary>
        /// <param name="id">Id.</param>
        /// <param name="code">Code.</param>
        /// <param name="holidayDate01">HolidayDate01.</param>
        /// <param name="holidayDate02">HolidayDate02.</param>
        /// <param name="holidayDate03">HolidayDate03.</param>
        /// <param name="holidayDate04">HolidayDate04.</param>
        /// <param name="holidayDate05">HolidayDate05.</param>
        /// <param name="holidayDate06">HolidayDate06.</param>
        /// <param name="holidayDate07">HolidayDate07.</param>
        /// <param name="holidayDate08">HolidayDate08.</param>
        /// <param name="holidayDate09">HolidayDate09.</param>
        /// <param name="holidayDate10">HolidayDate10.</param>
        /// <param name="holidayDate11">HolidayDate11.</param>
        /// <param name="holidayDate12">HolidayDate12.</param>
        /// <param name="holidayDate13">HolidayDate13.</param>
        /// <param name="holidayDate14">HolidayDate14.</param>
        /// <param name="holidayDate15">HolidayDate15.</param>
        /// <param name="holidayDate16">HolidayDate16.</param>
        /// <param name="holidayDate17">HolidayDate17.</param>
        /// <param name="holidayDate18">HolidayDate18.</param>
        /// <param name="holidayDate19">HolidayDate19.</param>
        /// <param name="holidayDate20">HolidayDate20.</param>
        /// <param name="holidayDate21">HolidayDate21.</param>
        /// <param name="holidayDate22">HolidayDate22.</param>
        /// <param name="holidayDate23">HolidayDate23.</param>
        /// <param name="holidayDate24">HolidayDate24.</param>
        /// <param name="holidayDate25">HolidayDate25.</param>
        /// <param name="holidayDate26">HolidayDate26.</param>
        /// <param name="holidayDate27">HolidayDate27.</param>
        /// <param name="holidayDate28">HolidayDate28.</param>
        /// <param name="holidayDate29">HolidayDate29.</param>
        /// <param name="holidayDate30">HolidayDate30.</param>
        public AllOfAccessHolidayDtoApiResponseResult(string id = null, string code = null, string holidayDate01 = null, string holidayDate02 = null, string holidayDate03 = null, string holidayDate04 = null, string holidayDate05 = null, string holidayDate06 = null, string holidayDate07 = null, string holidayDate08 = null, string holidayDate09 = null, string holidayDate10 = null, string holidayDate11 = null, string holidayDate12 = null, string holidayDate13 = null, string holidayDate14 = null, string holidayDate15 = null, string holidayDate16 = null, string holidayDate17 = null, string holidayDate18 = null, string holidayDate19 = null, string holidayDate20 = null, string holidayDate21 = null, string holidayDate22 = null, string holidayDate23 = null, string holidayDate24 = null, string holidayDate25 = null, string holidayDate26 = null, string holidayDate27 = null, string holidayDate28 = null, string holidayDate29 = null, string holidayDate30 = null) : base(id, code, holidayDate01, holidayDate02, holidayDate03, holidayDate04, holidayDate05, holidayDate06, holidayDate07, holidayDate08, holidayDate09, holidayDate10, holidayDate11, holidayDate12, holidayDate13, holidayDate14, holidayDate15, holidayDate16, holidayDate17, holidayDate18, holidayDate19, holidayDate20, holidayDate21, holidayDate22, holidayDate23, holidayDate24, holidayDate25, holidayDate26, holidayDate27, holidayDate28, holidayDate29, holidayDate30)
        {
        }
        
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Prints the class name, then the base type's text nested one level in. The
            // constructor keeps nothing itself. It hands id, code and holidayDate01 to
            // holidayDate30 to the base by position in that order, so every value shown comes from
            // the base. Any date the caller leaves out is passed as null.
            var sb = new StringBuilder();
            sb.Append("class AllOfAccessHolidayDtoApiResponseResult {\n");
            
            // Adds two spaces after each newline so nested lines sit under the header. For
            // example, base text "a\nb" prints as "  a\n  b".
            sb.Append("  " + base.ToString().Replace("\n", "\n  ") + "\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public override string ToJson()
        {
            // Serializes the runtime type with indentation. This class declares no members, so it
            // adds nothing beyond what the base type exposes.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The as cast gives null for any other type, including a plain base-type instance, so
            // those compare false.
            return this.Equals(input as AllOfAccessHolidayDtoApiResponseResult);
        }

        /// <summary>
        /// Returns true if AllOfAccessHolidayDtoApiResponseResult instances are equal
        /// </summary>
        /// <param name="input">Instance of AllOfAccessHolidayDtoApiResponseResult to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AllOfAccessHolidayDtoApiResponseResult input)
        {
            // A null argument is never equal to an instance.
            if (input == null)
                return false;

            // No fields are added here, so equality rests wholly on the base comparison of id,
            // code and the thirty dates.
            return 
                base.Equals(input);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Delegating keeps hash codes in step with Equals, which also uses only base values,
            // so equal objects hash alike.
            return base.GetHashCode();
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Because this class lists IValidatableObject itself, calls through that interface
            // reach this method, which yields no errors.
            yield break;
        }
    }

}
