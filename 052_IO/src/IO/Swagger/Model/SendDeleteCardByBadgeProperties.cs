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
  /// SendDeleteCardByBadgeProperties
  /// </summary>
  [DataContract]
  public class SendDeleteCardByBadgeProperties : IEquatable<SendDeleteCardByBadgeProperties>, IValidatableObject
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SendDeleteCardByBadgeProperties" /> class.
    /// </summary>
    /// <param name="controllerId">ControllerId (required).</param>
    /// <param name="badgeNo">BadgeNo (required).</param>
    /// <param name="badgeCategory">BadgeCategory (required).</param>
    /// <param name="cardSerialNo">CardSerialNo.</param>
    public SendDeleteCardByBadgeProperties(string controllerId = default(string), string badgeNo = default(string), AllOfSendDeleteCardByBadgePropertiesBadgeCategory badgeCategory = default(AllOfSendDeleteCardByBadgePropertiesBadgeCategory), string cardSerialNo = default(string))
    {
      // to ensure "controllerId" is required (not null)
      if (controllerId == null)
      {
        // Newtonsoft.Json binds JSON members to these parameters by name. A body missing
        // ControllerId, BadgeNo or BadgeCategory throws at the first missing one, checked in
        // parameter order.
        throw new InvalidDataException("controllerId is a required property for SendDeleteCardByBadgeProperties and cannot be null");
      }
      else
      {
        this.ControllerId = controllerId;
      }
      // to ensure "badgeNo" is required (not null)
      if (badgeNo == null)
      {
        throw new InvalidDataException("badgeNo is a required property for SendDeleteCardByBadgeProperties and cannot be null");
      }
      else
      {
        // Only nullness is checked, so an empty BadgeNo passes.
        this.BadgeNo = badgeNo;
      }
      // to ensure "badgeCategory" is required (not null)
      if (badgeCategory == null)
      {
        throw new InvalidDataException("badgeCategory is a required property for SendDeleteCardByBadgeProperties and cannot be null");
      }
      else
      {
        this.BadgeCategory = badgeCategory;
      }
      // CardSerialNo is optional and taken without a check. When it is null,
      // EmitDefaultValue=false leaves it out of the JSON.
      this.CardSerialNo = cardSerialNo;
    }
    
    /// <summary>
    /// Gets or Sets ControllerId
    /// </summary>
    [DataMember(Name="ControllerId", EmitDefaultValue=false)]
    public string ControllerId { get; set; }

    /// <summary>
    /// Gets or Sets BadgeNo
    /// </summary>
    [DataMember(Name="BadgeNo", EmitDefaultValue=false)]
    public string BadgeNo { get; set; }

    /// <summary>
    /// Gets or Sets BadgeCategory
    /// </summary>
    [DataMember(Name="BadgeCategory", EmitDefaultValue=false)]
    public AllOfSendDeleteCardByBadgePropertiesBadgeCategory BadgeCategory { get; set; }

    /// <summary>
    /// Gets or Sets CardSerialNo
    /// </summary>
    [DataMember(Name="CardSerialNo", EmitDefaultValue=false)]
    public string CardSerialNo { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      // A null CardSerialNo prints as the label with nothing after it.
      var sb = new StringBuilder();
      sb.Append("class SendDeleteCardByBadgeProperties {\n");
      sb.Append("  ControllerId: ").Append(ControllerId).Append("\n");
      sb.Append("  BadgeNo: ").Append(BadgeNo).Append("\n");
      sb.Append("  BadgeCategory: ").Append(BadgeCategory).Append("\n");
      sb.Append("  CardSerialNo: ").Append(CardSerialNo).Append("\n");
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
      return this.Equals(input as SendDeleteCardByBadgeProperties);
    }

    /// <summary>
    /// Returns true if SendDeleteCardByBadgeProperties instances are equal
    /// </summary>
    /// <param name="input">Instance of SendDeleteCardByBadgeProperties to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(SendDeleteCardByBadgeProperties input)
    {
      if (input == null)
        return false;

      // Two instances that both lack CardSerialNo compare equal on that member. BadgeNo and
      // CardSerialNo compare case-sensitively.
      return 
          (
              this.ControllerId == input.ControllerId ||
              this.ControllerId != null &&
              this.ControllerId.Equals(input.ControllerId)
          ) && 
          (
              this.BadgeNo == input.BadgeNo ||
              this.BadgeNo != null &&
              this.BadgeNo.Equals(input.BadgeNo)
          ) && 
          (
              this.BadgeCategory == input.BadgeCategory ||
              this.BadgeCategory != null &&
              this.BadgeCategory.Equals(input.BadgeCategory)
          ) && 
          (
              this.CardSerialNo == input.CardSerialNo ||
              this.CardSerialNo != null &&
              this.CardSerialNo.Equals(input.CardSerialNo)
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
          // A null CardSerialNo is skipped, so an instance without one hashes as if only three
          // members existed. Mutating a member after insertion into a hash set strands the
          // instance.
          int hash = 41;
          if (this.ControllerId != null)
              hash = hash * 59 + this.ControllerId.GetHashCode();
          if (this.BadgeNo != null)
              hash = hash * 59 + this.BadgeNo.GetHashCode();
          if (this.BadgeCategory != null)
              hash = hash * 59 + this.BadgeCategory.GetHashCode();
          if (this.CardSerialNo != null)
              hash = hash * 59 + this.CardSerialNo.GetHashCode();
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
      // Adds no rules beyond the constructor's null checks.
      yield break;
    }
  }

}
