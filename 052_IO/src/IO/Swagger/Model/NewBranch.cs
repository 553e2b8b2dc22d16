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
    /// NewBranch
    /// </summary>
    [DataContract]
    public class NewBranch : IEquatable<NewBranch>, IValidatableObject
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="NewBranch" /> class.
        /// </summary>
        public NewBranch(string code = default(string), string description = default(string))
        {
            // to ensure "code" is required (not null)
            if (code == null)
            {
                // Both parameters default to null, so calling with no arguments always throws.
                // Only null is refused: an empty code or description is accepted. Code is checked
                // first, so when both are null the message names only code.
                throw new InvalidDataException("code is a required property for NewBranch and cannot be null");
            }
            else
            {
                this.Code = code;
            }
            // to ensure "description" is required (not null)
            if (description == null)
            {
                throw new InvalidDataException("description is a required property for NewBranch and cannot be null");
            }
            else
            {
                this.Description = description;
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
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class NewBranch {\n");
            sb.Append("  Code: ").Append(Code).Append("\n");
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
            // Null properties, which the public setters allow after construction, are left out of
            // the JSON instead of being written as null.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as NewBranch);
        }

        /// <summary>
        /// Returns true if NewBranch instances are equal
        /// </summary>
        /// <param name="input">Instance of NewBranch to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(NewBranch input)
        {
            if (input == null)
                return false;

            // Both strings are compared by value, ordinal and case-sensitive, and two nulls count
            // as equal. A null argument is never equal.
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
                // With code hash a and description hash b, the result is (2419 + a) * 59 + b,
                // wrapped to 32 bits. A null field is skipped rather than counted as zero.
                int hashCode = 41;
                    if (this.Code != null)
                    hashCode = hashCode * 59 + this.Code.GetHashCode();
                    if (this.Description != null)
                    hashCode = hashCode * 59 + this.Description.GetHashCode();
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
            // This reports nothing. Non-null checks happen only in the constructor, and the public
            // setters can undo them afterwards.
            yield break;
        }
    }
}
