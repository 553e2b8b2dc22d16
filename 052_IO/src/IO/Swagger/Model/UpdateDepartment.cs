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
    /// UpdateDepartment
    /// </summary>
    [DataContract]
    public class UpdateDepartment : IEquatable<UpdateDepartment>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateDepartment" /> class.
        /// </summary>
        /// <param name="Description">Description.</param>
        public UpdateDepartment(string description = null)
        {
            // Description is optional and may be null. A null Description is dropped from the JSON
            // output, because EmitDefaultValue is false, rather than being sent as an explicit
            // null.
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
            sb.Append("class UpdateDepartment {\n");
            // A null Description appends nothing, leaving an empty value after the label.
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
            return this.Equals(input as UpdateDepartment);
        }
        /// <summary>
        /// Returns true if UpdateDepartment instances are equal
        /// </summary>
        /// <param name="input">Instance of UpdateDepartment to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(UpdateDepartment input)
        {
            if (input == null)
                return false;

            // Comparison is ordinal and case-sensitive. Descriptions that differ only in case or
            // surrounding spaces count as unequal, and two nulls count as equal.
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
                // Example: a null Description yields the seed, 41. A non-null one yields 41 * 59 +
                // h = 2419 + h, wrapping on overflow. Don't change Description while the instance
                // is a key in a hashed collection.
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
            // Nothing is checked, so validation always returns an empty result.
            yield break;
        }
    }

}
