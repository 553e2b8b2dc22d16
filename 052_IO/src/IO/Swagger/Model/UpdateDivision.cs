using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace IO.Swagger.Model
{
    /// <summary>
    /// UpdateDivision
    /// </summary>
    [DataContract]
    public class UpdateDivision : IEquatable<UpdateDivision>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateDivision" /> class.
        /// </summary>
        /// <param name="Description">Description.</param>
        public UpdateDivision(string description = null)
        {
            // Description is optional and null is kept as given. Since EmitDefaultValue is false,
            // a null Description does not appear in the JSON at all.
            this.Description = description;
        }
        
        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [DataMember(Name="Description", EmitDefaultValue=false)]
        public string Description { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class UpdateDivision {\n");
            // A null Description shows as an empty value after the label.
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as UpdateDivision);
        }
        /// <summary>
        /// Returns true if UpdateDivision instances are equal
        /// </summary>
        /// <param name="input">Instance of UpdateDivision to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(UpdateDivision input)
        {
            if (input == null)
                return false;

            // Value comparison, ordinal and case-sensitive. Both null means equal; exactly one
            // null means unequal.
            return 
                (
                    this.Description == input.Description ||
                    (this.Description != null &&
                    this.Description.Equals(input.Description))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                // Example: a null Description hashes to 41. Otherwise the hash is 2419 + h, with h
                // the string's own hash code. The hash follows the current Description, so keep it
                // fixed while the instance is used as a key.
                int hash = 41;
                // Suitable nullity checks etc, of course :)
                
                if (this.Description != null)
                    hash = hash * 59 + this.Description.GetHashCode();
                
                return hash;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are declared, so validation reports nothing for any instance.
            yield break;
        }
    }

}
