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
    /// AllOfAddStaffAccessControlData
    /// </summary>
    [DataContract]
    public class AllOfAddStaffAccessControlData :  UserAccessControlData, IEquatable<AllOfAddStaffAccessControlData>, IValidatableObject
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="AllOfAddStaffAccessControlData" /> class.
        /// </summary>
        /// <param name="accessEntryDate">AccessEntryDate.</param>
        /// <param name="accessExitDate">AccessExitDate.</param>
        /// <param name="isActive">IsActive.</param>
        /// <param name="lockedOutEnabled">LockedOutEnabled.</param>
        /// <param name="antipassbackEnabled">AntipassbackEnabled.</param>
        /// <param name="isSuperCard">IsSuperCard.</param>
        /// <param name="canPerformGuardTour">CanPerformGuardTour.</param>
        /// <param name="allowFPIdentification">AllowFPIdentification.</param>
        /// <param name="doorAccessRightId">DoorAccessRightId.</param>
        /// <param name="floorAccessRightId">FloorAccessRightId.</param>
        /// <param name="defaultFloorGroupId">DefaultFloorGroupId.</param>
        /// <param name="pinNo">PinNo.</param>
        public AllOfAddStaffAccessControlData(DateTime? accessEntryDate = default(DateTime?), DateTime? accessExitDate = default(DateTime?), bool? isActive = default(bool?), bool? lockedOutEnabled = default(bool?), bool? antipassbackEnabled = default(bool?), bool? isSuperCard = default(bool?), bool? canPerformGuardTour = default(bool?), bool? allowFPIdentification = default(bool?), string doorAccessRightId = null, string floorAccessRightId = null, string defaultFloorGroupId = null, int? pinNo = default(int?)) : base(accessEntryDate, accessExitDate, isActive, lockedOutEnabled, antipassbackEnabled, isSuperCard, canPerformGuardTour, allowFPIdentification, doorAccessRightId, floorAccessRightId, defaultFloorGroupId, pinNo)
        {
        }
        
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Prints the class name, then the base type's text nested one level in. The
            // constructor keeps nothing itself and forwards all twelve values by position. Every
            // parameter is nullable and defaults to null, so an instance built with no arguments
            // hands twelve nulls to the base.
            var sb = new StringBuilder();
            sb.Append("class AllOfAddStaffAccessControlData {\n");
            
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
            return this.Equals(input as AllOfAddStaffAccessControlData);
        }

        /// <summary>
        /// Returns true if AllOfAddStaffAccessControlData instances are equal
        /// </summary>
        /// <param name="input">Instance of AllOfAddStaffAccessControlData to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AllOfAddStaffAccessControlData input)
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
