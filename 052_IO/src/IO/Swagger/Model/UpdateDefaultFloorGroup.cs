using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace IO.Swagger.Model
{
    /// <summary>
    /// UpdateDefaultFloorGroup
    /// </summary>
    [DataContract]
    public class UpdateDefaultFloorGroup : IEquatable<UpdateDefaultFloorGroup>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateDefaultFloorGroup" /> class.
        /// </summary>
        /// <param name="Description">Description (required).</param>
        /// <param name="details">Details (required).</param>
        public UpdateDefaultFloorGroup(string description = null, List<DefaultFloor> details = null)
        {
            // to ensure "description" is required (not null)
            if (description == null)
            {
                // Description is required here, unlike in the other update models. It is checked
                // before details, so when both are null only description is named in the
                // exception.
                throw new InvalidDataException("description is a required property for UpdateDefaultFloorGroup and cannot be null");
            }
            else
            {
                this.Description = description;
            }
            // to ensure "details" is required (not null)
            if (details == null)
            {
                throw new InvalidDataException("details is a required property for UpdateDefaultFloorGroup and cannot be null");
            }
            else
            {
                // The caller's list is stored by reference, not copied. Floors later added or
                // removed through the caller's reference show up in this object's JSON and in its
                // equality. An empty list passes the check, since only null is rejected.
                this.Details = details;
            }
        }
        
        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [DataMember(Name="Description", EmitDefaultValue=false)]
        public string Description { get; set; }
        /// <summary>
        /// Gets or Sets Details
        /// </summary>
        [DataMember(Name="Details", EmitDefaultValue=false)]
        public List<DefaultFloor> Details { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class UpdateDefaultFloorGroup {\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  Details: ").Append(Details).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Json.NET follows the DataMember names. A Details or Description set to null after
            // construction is omitted from the JSON because EmitDefaultValue is false.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as UpdateDefaultFloorGroup);
        }
        /// <summary>
        /// Returns true if UpdateDefaultFloorGroup instances are equal
        /// </summary>
        /// <param name="input">Instance of UpdateDefaultFloorGroup to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(UpdateDefaultFloorGroup input)
        {
            if (input == null)
                return false;

            // Details match only when both are the same reference, which covers both null, or when
            // both are non-null and SequenceEqual finds equal elements in the same order. Each
            // DefaultFloor decides element equality through its own Equals. The same floors in a
            // different order count as unequal.
            return 
                (
                    this.Description == input.Description ||
                    (this.Description != null &&
                    this.Description.Equals(input.Description))
                ) && 
                (
                    this.Details == input.Details ||
                    this.Details != null &&
                    input.Details != null &&
                    this.Details.SequenceEqual(input.Details)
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
                // Example: with both properties null the result is 41. With only Description set,
                // hashing to h, it is 2419 + h.
                int hash = 41;
                // Suitable nullity checks etc, of course :)
                
                if (this.Description != null)
                    hash = hash * 59 + this.Description.GetHashCode();
                
                if (this.Details != null)
                    hash = hash * 59 + this.Details.Aggregate(17, (h, d) => h * 59 + (d == null ? 0 : d.GetHashCode()));
                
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
            // No rules are declared, so validation always yields an empty result. The
            // constructor's null checks are the only rule this class enforces.
            yield break;
        }
    }

}
