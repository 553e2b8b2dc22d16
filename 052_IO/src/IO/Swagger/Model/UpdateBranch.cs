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
    /// UpdateBranch
    /// </summary>
    [DataContract]
    public class UpdateBranch : IEquatable<UpdateBranch>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateBranch" /> class.
        /// </summary>
        /// <param name="Description">Description.</param>
        public UpdateBranch(string description = null)
        {
            // Description is optional here and null is stored as given. With EmitDefaultValue
            // false, a null Description is left out of the JSON entirely instead of being sent as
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
            sb.Append("class UpdateBranch {\n");
            // A null Description prints as an empty value after the label.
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
            return this.Equals(input as UpdateBranch);
        }
        /// <summary>
        /// Returns true if UpdateBranch instances are equal
        /// </summary>
        /// <param name="input">Instance of UpdateBranch to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(UpdateBranch input)
        {
            if (input == null)
                return false;

            // Description compares by value, ordinal and case-sensitive. Two null descriptions are
            // equal; a null and a non-null one are not.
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
                // Example: a null Description gives 41. Otherwise the result is 41 * 59 + h = 2419
                // + h, where h is the string's hash code. Mutating Description changes the hash,
                // so don't change it while the instance is a key.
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
            // No rules are declared, so validation always yields an empty result.
            yield break;
        }
    }

}
