using System;
using System.Linq;
using System.IO;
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
    /// NewDefaultFloorGroupDTO
    /// </summary>
    [DataContract]
    public class NewDefaultFloorGroupDTO : IEquatable<NewDefaultFloorGroupDTO>, IValidatableObject
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="NewDefaultFloorGroupDTO" /> class.
        /// </summary>
        public NewDefaultFloorGroupDTO(string code = default(string), string description = default(string), List<DefaultFloor> details = default(List<DefaultFloor>))
        {
            // to ensure "code" is required (not null)
            if (code == null)
            {
                // All three parameters default to null, so each must be passed. They are checked
                // in the order code, description, details, and the message names only the first
                // null one. Empty strings are accepted.
                throw new InvalidDataException("code is a required property for NewDefaultFloorGroupDTO and cannot be null");
            }
            else
            {
                this.Code = code;
            }
            // to ensure "description" is required (not null)
            if (description == null)
            {
                throw new InvalidDataException("description is a required property for NewDefaultFloorGroupDTO and cannot be null");
            }
            else
            {
                this.Description = description;
            }
            // to ensure "details" is required (not null)
            if (details == null)
            {
                throw new InvalidDataException("details is a required property for NewDefaultFloorGroupDTO and cannot be null");
            }
            else
            {
                // The caller's list is stored by reference, not copied, so later changes made
                // through the caller's variable show up in this object's output and equality. An
                // empty list passes, and neither the count nor null elements are checked.
                this.Details = details;
            }
        }
        
        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name="Code", EmitDefaultValue=false)]
        public string Code { get; set; }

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
            sb.Append("class NewDefaultFloorGroupDTO {\n");
            sb.Append("  Code: ").Append(Code).Append("\n");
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
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as NewDefaultFloorGroupDTO);
        }

        /// <summary>
        /// Returns true if NewDefaultFloorGroupDTO instances are equal
        /// </summary>
        /// <param name="input">Instance of NewDefaultFloorGroupDTO to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(NewDefaultFloorGroupDTO input)
        {
            if (input == null)
                return false;

            // Details are equal when both are the same list, or when both are non-null and
            // SequenceEqual holds: same count, same order, with each pair compared through
            // DefaultFloor's Equals. Two empty lists are equal, while a null list and an empty one
            // are not. The order of floors matters.
            return 
                (
                    this.Code == input.Code ||
                    (this.Code != null &&
                    this.Code.Equals(input.Code))
                ) && 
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
                int hashCode = 41;
                    if (this.Code != null)
                    hashCode = hashCode * 59 + this.Code.GetHashCode();
                    if (this.Description != null)
                    hashCode = hashCode * 59 + this.Description.GetHashCode();
                    if (this.Details != null)
                    foreach (var detail in this.Details)
                    hashCode = hashCode * 59 + (detail != null ? detail.GetHashCode() : 0);
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // This yields no results, so interface-based validation never flags this type. Empty
            // lists and empty strings pass, and only the constructor refuses nulls.
            yield break;
        }
    }
}
