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
    /// AllOfAddStaffProfile
    /// </summary>
    [DataContract]
    public class AllOfAddStaffProfile :  UserProfile, IEquatable<AllOfAddStaffProfile>, IValidatableObject
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="AllOfAddStaffProfile" /> class.
        /// </summary>
        /// <param name="nRIC">NRIC.</param>
        /// <param name="branch">Branch.</param>
        /// <param name="department">Department.</param>
        /// <param name="division">Division.</param>
        /// <param name="jobTitle">JobTitle.</param>
        /// <param name="company">Company.</param>
        /// <param name="emailAddress">EmailAddress.</param>
        /// <param name="contactNo">ContactNo.</param>
        /// <param name="attendanceDoorGroup">AttendanceDoorGroup.</param>
        /// <param name="holidaySet">HolidaySet.</param>
        /// <param name="shift">Shift.</param>
        /// <param name="vehicleNo">VehicleNo.</param>
        /// <param name="parkingLot">ParkingLot.</param>
        /// <param name="remark1">Remark1.</param>
        /// <param name="remark2">Remark2.</param>
        /// <param name="remark3">Remark3.</param>
        /// <param name="userDefinedField1">UserDefinedField1.</param>
        /// <param name="userDefinedField2">UserDefinedField2.</param>
        /// <param name="userDefinedField3">UserDefinedField3.</param>
        /// <param name="userDefinedField4">UserDefinedField4.</param>
        /// <param name="userDefinedField5">UserDefinedField5.</param>
        /// <param name="userDefinedField6">UserDefinedField6.</param>
        /// <param name="userDefinedField7">UserDefinedField7.</param>
        /// <param name="userDefinedField8">UserDefinedField8.</param>
        public AllOfAddStaffProfile(string nRIC = null, string branch = null, string department = null, string division = null, string jobTitle = null, string company = null, string emailAddress = null, string contactNo = null, string attendanceDoorGroup = null, string holidaySet = null, string shift = null, string vehicleNo = null, string parkingLot = null, string remark1 = null, string remark2 = null, string remark3 = null, string userDefinedField1 = null, string userDefinedField2 = null, string userDefinedField3 = null, string userDefinedField4 = null, string userDefinedField5 = null, string userDefinedField6 = null, string userDefinedField7 = null, string userDefinedField8 = null) : base(nRIC, branch, department, division, jobTitle, company, emailAddress, contactNo, attendanceDoorGroup, holidaySet, shift, vehicleNo, parkingLot, remark1, remark2, remark3, userDefinedField1, userDefinedField2, userDefinedField3, userDefinedField4, userDefinedField5, userDefinedField6, userDefinedField7, userDefinedField8)
        {
        }
        
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Prints the class name, then the base type's text nested one level in. The
            // constructor keeps nothing itself. It forwards all twenty-four strings to the base by
            // position, from nRIC through userDefinedField8, so the order of the two lists must
            // match. Any field the caller leaves out is passed as null.
            var sb = new StringBuilder();
            sb.Append("class AllOfAddStaffProfile {\n");
            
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
            return this.Equals(input as AllOfAddStaffProfile);
        }

        /// <summary>
        /// Returns true if AllOfAddStaffProfile instances are equal
        /// </summary>
        /// <param name="input">Instance of AllOfAddStaffProfile to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AllOfAddStaffProfile input)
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
