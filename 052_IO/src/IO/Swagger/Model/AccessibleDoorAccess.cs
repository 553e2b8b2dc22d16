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
    /// Door access settings: a tri-state AccessAll flag and an optional group. Nothing is required,
    /// and null fields are omitted from the JSON. A false AccessAll is not null, so it is still
    /// written.
    /// </summary>
    [DataContract]
    public class AccessibleDoorAccess : IEquatable<AccessibleDoorAccess>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessibleDoorAccess" /> class.
        /// </summary>
        /// <param name="accessAll">AccessAll.</param>
        /// <param name="doorAccessGroup">DoorAccessGroup.</param>
        public AccessibleDoorAccess(bool? accessAll = null, AllOfAccessibleDoorAccessDoorAccessGroup doorAccessGroup = null)
        {
            this.AccessAll = accessAll;
            this.DoorAccessGroup = doorAccessGroup;
        }
        
        /// <summary>
        /// Gets or Sets AccessAll
        /// </summary>
        [DataMember(Name="AccessAll", EmitDefaultValue=false)]
        public bool? AccessAll { get; set; }

        /// <summary>
        /// Gets or Sets DoorAccessGroup
        /// </summary>
        [DataMember(Name="DoorAccessGroup", EmitDefaultValue=false)]
        public AllOfAccessibleDoorAccessDoorAccessGroup DoorAccessGroup { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class AccessibleDoorAccess {\n");
            // The boxed bool? prints as "True" or "False", and null prints nothing.
            sb.Append("  AccessAll: ").Append(AccessAll).Append("\n");
            sb.Append("  DoorAccessGroup: ").Append(DoorAccessGroup).Append("\n");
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
            return this.Equals(input as AccessibleDoorAccess);
        }

        /// <summary>
        /// Returns true if AccessibleDoorAccess instances are equal
        /// </summary>
        /// <param name="input">Instance of AccessibleDoorAccess to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AccessibleDoorAccess input)
        {
            if (input == null)
                return false;

            // For AccessAll, null is a third state: it equals only null, never false.
            return 
                (
                    this.AccessAll == input.AccessAll ||
                    (this.AccessAll != null &&
                    this.AccessAll.Equals(input.AccessAll))
                ) && 
                (
                    this.DoorAccessGroup == input.DoorAccessGroup ||
                    (this.DoorAccessGroup != null &&
                    this.DoorAccessGroup.Equals(input.DoorAccessGroup))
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
                // A bool hashes to 1 for true and 0 for false. Worked example with a null group:
                // true gives 41 * 59 + 1 = 2420, false gives 2419, and null skips the step and
                // stays 41, so all three states differ.
                if (this.AccessAll != null)
                    hashCode = hashCode * 59 + this.AccessAll.GetHashCode();
                if (this.DoorAccessGroup != null)
                    hashCode = hashCode * 59 + this.DoorAccessGroup.GetHashCode();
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
            yield break;
        }
    }
}
