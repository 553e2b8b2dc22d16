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
  /// SendCardSettingsByCardGuid
  /// </summary>
  [DataContract]
  public class SendCardSettingsByCardGuid : IEquatable<SendCardSettingsByCardGuid>, IValidatableObject
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SendCardSettingsByCardGuid" /> class.
    /// </summary>
    /// <param name="startCardGuid">StartCardGuid (required).</param>
    /// <param name="endCardGuid">EndCardGuid (required).</param>
    /// <param name="action">Action (required).</param>
    /// <param name="controllerId">ControllerId (required).</param>
    /// <param name="isAllCard">IsAllCard (required).</param>
    /// <param name="selectiveDownload">SelectiveDownload (required).</param>
    public SendCardSettingsByCardGuid(int? startCardGuid = default(int?), int? endCardGuid = default(int?), AllOfSendCardSettingsByCardGuidAction action = default(AllOfSendCardSettingsByCardGuidAction), string controllerId = default(string), bool? isAllCard = default(bool?), bool? selectiveDownload = default(bool?))
    {
      // to ensure "startCardGuid" is required (not null)
      if (startCardGuid == null)
      {
        // Newtonsoft.Json finds no parameterless constructor here, so it binds JSON members to
        // these parameters by name. A body without StartCardGuid therefore fails at this throw
        // rather than yielding a half-filled object. Checks run in parameter order, so only the
        // first null argument is reported.
        throw new InvalidDataException("startCardGuid is a required property for SendCardSettingsByCardGuid and cannot be null");
      }
      else
      {
        this.StartCardGuid = startCardGuid;
      }
      // to ensure "endCardGuid" is required (not null)
      if (endCardGuid == null)
      {
        throw new InvalidDataException("endCardGuid is a required property for SendCardSettingsByCardGuid and cannot be null");
      }
      else
      {
        // Only nullness is checked. A StartCardGuid greater than EndCardGuid, or a negative value,
        // is kept as given.
        this.EndCardGuid = endCardGuid;
      }
      // to ensure "action" is required (not null)
      if (action == null)
      {
        throw new InvalidDataException("action is a required property for SendCardSettingsByCardGuid and cannot be null");
      }
      else
      {
        this.Action = action;
      }
      // to ensure "controllerId" is required (not null)
      if (controllerId == null)
      {
        throw new InvalidDataException("controllerId is a required property for SendCardSettingsByCardGuid and cannot be null");
      }
      else
      {
        this.ControllerId = controllerId;
      }
      // to ensure "isAllCard" is required (not null)
      if (isAllCard == null)
      {
        throw new InvalidDataException("isAllCard is a required property for SendCardSettingsByCardGuid and cannot be null");
      }
      else
      {
        // Only null is rejected, so false passes. False is still written to JSON because
        // EmitDefaultValue compares against the bool? default, which is null, not false.
        this.IsAllCard = isAllCard;
      }
      // to ensure "selectiveDownload" is required (not null)
      if (selectiveDownload == null)
      {
        throw new InvalidDataException("selectiveDownload is a required property for SendCardSettingsByCardGuid and cannot be null");
      }
      else
      {
        this.SelectiveDownload = selectiveDownload;
      }
    }
    
    /// <summary>
    /// Gets or Sets StartCardGuid
    /// </summary>
    [DataMember(Name="StartCardGuid", EmitDefaultValue=false)]
    public int? StartCardGuid { get; set; }

    /// <summary>
    /// Gets or Sets EndCardGuid
    /// </summary>
    [DataMember(Name="EndCardGuid", EmitDefaultValue=false)]
    public int? EndCardGuid { get; set; }

    /// <summary>
    /// Gets or Sets Action
    /// </summary>
    [DataMember(Name="Action", EmitDefaultValue=false)]
    public AllOfSendCardSettingsByCardGuidAction Action { get; set; }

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
      // A null member appends nothing, so a cleared ControllerId prints as "  ControllerId: ".
      // Bools print as True or False.
      var sb = new StringBuilder();
      sb.Append("class SendCardSettingsByCardGuid {\n");
      sb.Append("  StartCardGuid: ").Append(StartCardGuid).Append("\n");
      sb.Append("  EndCardGuid: ").Append(EndCardGuid).Append("\n");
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
      // Newtonsoft.Json honours the DataMember names and EmitDefaultValue=false here. A property
      // set back to null after construction is left out of the JSON rather than written as null.
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="input">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object input)
    {
      return this.Equals(input as SendCardSettingsByCardGuid);
    }

    /// <summary>
    /// Returns true if SendCardSettingsByCardGuid instances are equal
    /// </summary>
    /// <param name="input">Instance of SendCardSettingsByCardGuid to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(SendCardSettingsByCardGuid input)
    {
      if (input == null)
        return false;

      // Each clause holds when both sides are null or the values match. ControllerId uses string
      // equality, which is case-sensitive, so "A1" and "a1" differ.
      return 
          (
              this.StartCardGuid == input.StartCardGuid ||
              this.StartCardGuid != null &&
              this.StartCardGuid.Equals(input.StartCardGuid)
          ) && 
          (
              this.EndCardGuid == input.EndCardGuid ||
              this.EndCardGuid != null &&
              this.EndCardGuid.Equals(input.EndCardGuid)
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
          // Null members are skipped rather than mixed in, so an instance with every member null
          // hashes to 41. With all six set, the seed alone reaches 41·59^6, about 1.7 trillion, so
          // wrapping is routine. The setters are public, so changing a member while the instance
          // is a dictionary key strands it under its old hash.
          int hash = 41;
          if (this.StartCardGuid != null)
              hash = hash * 59 + this.StartCardGuid.GetHashCode();
          if (this.EndCardGuid != null)
              hash = hash * 59 + this.EndCardGuid.GetHashCode();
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
      // Yields nothing, so validation adds no checks. The null rules live only in the constructor,
      // and the public setters can put null back afterwards.
      yield break;
    }
  }

}
