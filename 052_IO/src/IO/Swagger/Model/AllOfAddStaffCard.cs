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
    /// AllOfAddStaffCard
    /// </summary>
    [DataContract]
    public class AllOfAddStaffCard :  Card, IEquatable<AllOfAddStaffCard>, IValidatableObject
    { 
        /// <summary>
        /// Initializes a new instance of the <see cref="AllOfAddStaffCard" /> class.
        /// </summary>
        /// <param name="badgeCategory">BadgeCategory (required).</param>
        /// <param name="token">Token (required).</param>
        /// <param name="badgeNo">BadgeNo (required).</param>
        /// <param name="cardSerialNo">CardSerialNo (required).</param>
        /// <param name="cardGuid">CardGuid.</param>
        /// <param name="qRCodeType">QRCodeType (required).</param>
        public AllOfAddStaffCard(BadgeCategory badgeCategory, Token token, string badgeNo, string cardSerialNo, int? cardGuid, QRCodeType qRCodeType) : base(badgeCategory, token, badgeNo, cardSerialNo, cardGuid, qRCodeType)
        {
        }
        
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Prints the class name, then the base type's text nested one level in. None of the
            // six constructor parameters has a default, so every caller must supply all of them.
            // Only cardGuid, an int?, can be passed as null by its type.
            var sb = new StringBuilder();
            sb.Append("class AllOfAddStaffCard {\n");
            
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
            return this.Equals(input as AllOfAddStaffCard);
        }

        /// <summary>
        /// Returns true if AllOfAddStaffCard instances are equal
        /// </summary>
        /// <param name="input">Instance of AllOfAddStaffCard to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AllOfAddStaffCard input)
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
