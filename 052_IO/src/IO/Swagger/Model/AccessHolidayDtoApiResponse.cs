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
    /// Response wrapper around one calendar result, with a status code and a message. Every field
    /// is optional and may be null, and null fields are left out of the JSON. Equality and hashing
    /// of Result come from that type's own Equals and GetHashCode.
    /// </summary>
    [DataContract]
    public class AccessHolidayDtoApiResponse : IEquatable<AccessHolidayDtoApiResponse>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessHolidayDtoApiResponse" /> class.
        /// </summary>
        /// <param name="result">Result.</param>
        /// <param name="statusCode">StatusCode.</param>
        /// <param name="message">Message.</param>
        public AccessHolidayDtoApiResponse(AllOfAccessHolidayDtoApiResponseResult result = null, int? statusCode = null, string message = null)
        {
            // Stored without checks; any combination of nulls is accepted.
            this.Result = result;
            this.StatusCode = statusCode;
            this.Message = message;
        }
        
        /// <summary>
        /// Gets or Sets Result
        /// </summary>
        [DataMember(Name="Result", EmitDefaultValue=false)]
        public AllOfAccessHolidayDtoApiResponseResult Result { get; set; }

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
            sb.Append("class AccessHolidayDtoApiResponse {\n");
            sb.Append("  Result: ").Append(Result).Append("\n");
            // A null StatusCode prints as nothing. Since EmitDefaultValue=false skips only null
            // for int?, a code of 0 is still written to JSON.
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
            return this.Equals(input as AccessHolidayDtoApiResponse);
        }

        /// <summary>
        /// Returns true if AccessHolidayDtoApiResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of AccessHolidayDtoApiResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AccessHolidayDtoApiResponse input)
        {
            if (input == null)
                return false;

            // For the nullable StatusCode, == compares values, and two nulls are equal. A null
            // Result equals only another null Result.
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
                // Worked example: with a null Result, StatusCode 200 and a null Message, the int
                // hash is the value itself, giving 41 * 59 + 200 = 2619.
                int hashCode = 41;
                if (this.Result != null)
                    hashCode = hashCode * 59 + this.Result.GetHashCode();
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
            // Always yields no results, so validation never rejects this wrapper.
            yield break;
        }
    }
}
