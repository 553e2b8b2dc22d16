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
  /// SendCardSettingsByStaffProfile
  /// </summary>
  [DataContract]
  public class SendCardSettingsByStaffProfile : IEquatable<SendCardSettingsByStaffProfile>, IValidatableObject
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SendCardSettingsByStaffProfile" /> class.
    /// </summary>
    /// <param name="profileField">ProfileField (required).</param>
    /// <param name="startValue">StartValue (required).</param>
    /// <param name="endValue">EndValue (required).</param>
    /// <param name="action">Action (required).</param>
    /// <param name="controllerId">ControllerId (required).</param>
    /// <param name="isAllCard">IsAllCard (required).</param>
    /// <param name="selectiveDownload">SelectiveDownload (required).</param>
    public SendCardSettingsByStaffProfile(AllOfSendCardSettingsByStaffProfileProfileField profileField = default(AllOfSendCardSettingsByStaffProfileProfileField), string startValue = default(string), string endValue = default(string), AllOfSendCardSettingsByStaffProfileAction action = default(AllOfSendCardSettingsByStaffProfileAction), string controllerId = default(string), bool? isAllCard = default(bool?), bool? selectiveDownload = default(bool?))
    {
      // to ensure "profileField" is required (not null)
      if (profileField == null)
      {
        // Newtonsoft.Json binds JSON members to these parameters by name, so a body missing
        // ProfileField fails here before any other argument is examined. Only the first null
        // argument is reported.
        throw new InvalidDataException("profileField is a required property for SendCardSettingsByStaffProfile and cannot be null");
      }
      else
      {
        this.ProfileField = profileField;
      }
      // to ensure "startValue" is required (not null)
      if (startValue == null)
      {
        throw new InvalidDataException("startValue is a required property for SendCardSettingsByStaffProfile and cannot be null");
      }
      else
      {
        // An empty string passes; only null is rejected. No format or length rule is applied to
        // StartValue.
        this.StartValue = startValue;
      }
      // to ensure "endValue" is required (not null)
      if (endValue == null)
      {
        throw new InvalidDataException("endValue is a required property for SendCardSettingsByStaffProfile and cannot be null");
      }
      else
      {
        // StartValue and EndValue are stored as given, and their order is not compared.
        this.EndValue = endValue;
      }
      // to ensure "action" is required (not null)
      if (action == null)
      {
        throw new InvalidDataException("action is a required property for SendCardSettingsByStaffProfile and cannot be null");
      }
      else
      {
        this.Action = action;
      }
      // to ensure "controllerId" is required (not null)
      if (controllerId == null)
      {
        throw new InvalidDataException("controllerId is a required property for SendCardSettingsByStaffProfile and cannot be null");
      }
      else
      {
        this.ControllerId = controllerId;
      }
      // to ensure "isAllCard" is required (not null)
      if (isAllCard == null)
      {
        throw new InvalidDataException("isAllCard is a required property for SendCardSettingsByStaffProfile and cannot be null");
      }
      else
      {
        // False passes this check and is still written to JSON, since EmitDefaultValue compares
        // against null, the bool? default.
        this.IsAllCard = isAllCard;
      }
      // to ensure "selectiveDownload" is required (not null)
      if (selectiveDownload == null)
      {
        throw new InvalidDataException("selectiveDownload is a required property for SendCardSettingsByStaffProfile and cannot be null");
      }
      else
      {
        this.SelectiveDownload = selectiveDownload;
      }
    }
    
    /// <summary>
    /// Gets or Sets ProfileField
    /// </summary>
    [DataMember(Name="ProfileField", EmitDefaultValue=false)]
    public AllOfSendCardSettingsByStaffProfileProfileField ProfileField { get; set; }

    /// <summary>
    /// Gets or Sets StartValue
    /// </summary>
    [DataMember(Name="StartValue", EmitDefaultValue=false)]
    public string StartValue { get; set; }

    /// <summary>
    /// Gets or Sets EndValue
    /// </summary>
    [DataMember(Name="EndValue", EmitDefaultValue=false)]
    public string EndValue { get; set; }

    /// <summary>
    /// Gets or Sets Action
    /// </summary>
    [DataMember(Name="Action", EmitDefaultValue=false)]
    public AllOfSendCardSettingsByStaffProfileAction Action { get; set; }

    /// <summary>
    /// Gets or Sets ControllerId
    /// </summary>
    [DataMember(Name="ControllerId", EmitDefaultValue=false)]
    public string ControllerId { get; set; }

    /// <summary>
    /// Gets or Sets IsAllCard
    /// </summary>
    [DataMember(Name="IsAllCard", EmitDefaultValue=false)]
    public bool? IsAllCard { get; set; }

    /// <summary>
    /// Gets or Sets SelectiveDownload
    /// </summary>
    [DataMember(Name="SelectiveDownload", EmitDefaultValue=false)]
    public bool? SelectiveDownload { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      // Null members append nothing, so a member cleared after construction prints as its label
      // alone.
      var sb = new StringBuilder();
      sb.Append("class SendCardSettingsByStaffProfile {\n");
      sb.Append("  ProfileField: ").Append(ProfileField).Append("\n");
      sb.Append("  StartValue: ").Append(StartValue).Append("\n");
      sb.Append("  EndValue: ").Append(EndValue).Append("\n");
      sb.Append("  Action: ").Append(Action).Append("\n");
      sb.Append("  ControllerId: ").Append(ControllerId).Append("\n");
      sb.Append("  IsAllCard: ").Append(IsAllCard).Append("\n");
      sb.Append("  SelectiveDownload: ").Append(SelectiveDownload).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
      // Honours DataMember names and EmitDefaultValue=false, so null members are dropped from the
      // output while false and empty strings remain.
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="input">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object input)
    {
      return this.Equals(input as SendCardSettingsByStaffProfile);
    }

    /// <summary>
    /// Returns true if SendCardSettingsByStaffProfile instances are equal
    /// </summary>
    /// <param name="input">Instance of SendCardSettingsByStaffProfile to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(SendCardSettingsByStaffProfile input)
    {
      if (input == null)
        return false;

      // Seven clauses, each true when both sides are null or the values match. StartValue,
      // EndValue and ControllerId compare case-sensitively, so "abc" and "ABC" make the instances
      // unequal.
      return 
          (
              this.ProfileField == input.ProfileField ||
              this.ProfileField != null &&
              this.ProfileField.Equals(input.ProfileField)
          ) && 
          (
              this.StartValue == input.StartValue ||
              this.StartValue != null &&
              this.StartValue.Equals(input.StartValue)
          ) && 
          (
              this.EndValue == input.EndValue ||
              this.EndValue != null &&
              this.EndValue.Equals(input.EndValue)
          ) && 
          (
              this.Action == input.Action ||
              this.Action != null &&
              this.Action.Equals(input.Action)
          ) && 
          (
              this.ControllerId == input.ControllerId ||
              this.ControllerId != null &&
              this.ControllerId.Equals(input.ControllerId)
          ) && 
          (
              this.IsAllCard == input.IsAllCard ||
              this.IsAllCard != null &&
              this.IsAllCard.Equals(input.IsAllCard)
          ) && 
          (
              this.SelectiveDownload == input.SelectiveDownload ||
              this.SelectiveDownload != null &&
              this.SelectiveDownload.Equals(input.SelectiveDownload)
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
          // Null members are skipped, so an all-null instance hashes to 41. With all seven set,
          // the seed reaches 41·59^7, over a hundred trillion, so wrapping is routine. The public
          // setters mean a change after insertion into a hash set leaves the instance under a
          // stale hash.
          int hash = 41;
          if (this.ProfileField != null)
              hash = hash * 59 + this.ProfileField.GetHashCode();
          if (this.StartValue != null)
              hash = hash * 59 + this.StartValue.GetHashCode();
          if (this.EndValue != null)
              hash = hash * 59 + this.EndValue.GetHashCode();
          if (this.Action != null)
              hash = hash * 59 + this.Action.GetHashCode();
          if (this.ControllerId != null)
              hash = hash * 59 + this.ControllerId.GetHashCode();
          if (this.IsAllCard != null)
              hash = hash * 59 + this.IsAllCard.GetHashCode();
          if (this.SelectiveDownload != null)
              hash = hash * 59 + this.SelectiveDownload.GetHashCode();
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
      // No checks here. The required rules hold only at construction, since any setter can store
      // null later.
      yield break;
    }
  }

}
