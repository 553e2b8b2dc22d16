using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace IO.Swagger.Model {
  /// <summary>
  /// SendClearCardDB
  /// </summary>
  [DataContract]
  public class SendClearCardDB : IEquatable<SendClearCardDB>, IValidatableObject
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SendClearCardDB" /> class.
    /// </summary>
    /// <param name="controllerId">ControllerId (required).</param>
    public SendClearCardDB(string controllerId = default(string))
    {
      // to ensure "controllerId" is required (not null)
      if (controllerId == null)
      {
        // Only null is rejected; an empty ControllerId passes. Newtonsoft.Json binds the JSON
        // member to this parameter by name, so a body without ControllerId throws here.
        throw new InvalidDataException("controllerId is a required property for SendClearCardDB and cannot be null");
      }
      else
      {
        this.ControllerId = controllerId;
      }
    }
    
    /// <summary>
    /// Gets or Sets ControllerId
    /// </summary>
    [DataMember(Name="ControllerId", EmitDefaultValue=false)]
    public string ControllerId { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      var sb = new StringBuilder();
      sb.Append("class SendClearCardDB {\n");
      sb.Append("  ControllerId: ").Append(ControllerId).Append("\n");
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
      return this.Equals(input as SendClearCardDB);
    }

    /// <summary>
    /// Returns true if SendClearCardDB instances are equal
    /// </summary>
    /// <param name="input">Instance of SendClearCardDB to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(SendClearCardDB input)
    {
      if (input == null)
        return false;

      // String equality here is case-sensitive. Two instances whose ControllerId are both null are
      // equal.
      return 
          (
              this.ControllerId == input.ControllerId ||
              this.ControllerId != null &&
              this.ControllerId.Equals(input.ControllerId)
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
          // With ControllerId null the result is 41. With it set, the result is 41·59 = 2419 plus
          // the string's hash.
          int hash = 41;
          if (this.ControllerId != null)
              hash = hash * 59 + this.ControllerId.GetHashCode();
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
      // Yields nothing; the constructor is the only null check.
      yield break;
    }
  }

}
