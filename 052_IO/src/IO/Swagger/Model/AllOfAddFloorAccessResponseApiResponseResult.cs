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
    /// AllOfAddFloorAccessResponseApiResponseResult
    /// </summary>
    [DataContract]
    public class AllOfAddFloorAccessResponseApiResponseResult :  AddFloorAccessResponse, IEquatable<AllOfAddFloorAccessResponseApiResponseResult>, IValidatableObject
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="AllOfAddFloorAccessResponseApiResponseResult" /> class.
        /// </summary>
        /// <param name="id">Id.</param>
        public AllOfAddFloorAccessResponseApiResponseResult(string id = null) : base(id)
        {
        }
        
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Prints the class name, then the base type's text nested one level in. The
            // constructor passes only id to the base, so every value shown comes from there.
            var sb = new StringBuilder();
            sb.Append("class AllOfAddFloorAccessResponseApiResponseResult {\n");
            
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
            return this.Equals(input as AllOfAddFloorAccessResponseApiResponseResult);
        }

        /// <summary>
        /// Returns true if AllOfAddFloorAccessResponseApiResponseResult instances are equal
        /// </summary>
        /// <param name="input">Instance of AllOfAddFloorAccessResponseApiResponseResult to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AllOfAddFloorAccessResponseApiResponseResult input)
        {
            if (input == null)
                return false;

            // No fields are added here, so equality rests wholly on the base comparison.
            return 
                base.Equals(input);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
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
