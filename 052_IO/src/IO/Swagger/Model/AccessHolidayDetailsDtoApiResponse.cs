using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;

namespace IO.Swagger.Model
{
    /// <summary>
    /// AccessHolidayDetailsDtoApiResponse
    /// </summary>
    [DataContract]
    public class AccessHolidayDetailsDtoApiResponse : IEquatable<AccessHolidayDetailsDtoApiResponse>, IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessHolidayDetailsDtoApiResponse" /> class.
        /// </summary>
        /// <param name="result">result.</param>
        /// <param name="statusCode">statusCode.</param>
        /// <param name="message">message.</param>
        public AccessHolidayDetailsDtoApiResponse(AllOfAccessHolidayDetailsDtoApiResponseResult result = null, int? statusCode = null, string message = null)
        {
            // Unlike AccessHolidayDetailsDto, nothing here is required and every argument may be
            // null. An instance may carry no Result, StatusCode or Message, and ToJson then leaves
            // those keys out because of EmitDefaultValue=false.
            this.Result = result;
            // EmitDefaultValue=false drops StatusCode from JSON only when it is null, since null
            // is the default of int?, so a StatusCode of 0 is still written.
            this.StatusCode = statusCode;
            this.Message = message;
        }


        /// <summary>
        /// Gets or Sets Result
        /// </summary>
        [DataMember(Name="Result", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoApiResponseResult Result { get; set; }

        /// <summary>
        /// Gets or Sets StatusCode
        /// </summary>
        [DataMember(Name="StatusCode", EmitDefaultValue=false)]
        public int? StatusCode { get; set; }

        /// <summary>
        /// Gets or Sets Message
        /// </summary>
        [DataMember(Name="Message", EmitDefaultValue=false)]
        public string Message { get; set; }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class AccessHolidayDetailsDtoApiResponse {\n");
            sb.Append("  Result: ").Append(Result).Append("\n");
            sb.Append("  StatusCode: ").Append(StatusCode).Append("\n");
            sb.Append("  Message: ").Append(Message).Append("\n");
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
            return this.Equals(input as AccessHolidayDetailsDtoApiResponse);
        }

        /// <summary>
        /// Returns true if AccessHolidayDetailsDtoApiResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of AccessHolidayDetailsDtoApiResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AccessHolidayDetailsDtoApiResponse input)
        {
            if (input == null)
                return false;

            // == on int? compares the values and treats two nulls as equal, so StatusCode 200
            // matches 200 and null matches only null.
            return 
                (
                    this.Result == input.Result ||
                    (this.Result != null &&
                    this.Result.Equals(input.Result))
                ) && 
                (
                    this.StatusCode == input.StatusCode ||
                    (this.StatusCode != null &&
                    this.StatusCode.Equals(input.StatusCode))
                ) && 
                (
                    this.Message == input.Message ||
                    (this.Message != null &&
                    this.Message.Equals(input.Message))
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
                var hashCode = 41;
                // Suitable nullity checks etc, of course :)
                    if (this.Result != null)
                    hashCode = hashCode * 59 + this.Result.GetHashCode();
                    // A StatusCode that has a value hashes as that int. With only StatusCode = 200
                    // set, the result is 41 * 59 + 200 = 2619.
                    if (this.StatusCode != null)
                    hashCode = hashCode * 59 + this.StatusCode.GetHashCode();
                    if (this.Message != null)
                    hashCode = hashCode * 59 + this.Message.GetHashCode();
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
            // Reports no validation results, and the contents of Result are not validated through
            // this object.
            yield break;
        }
    }
}
