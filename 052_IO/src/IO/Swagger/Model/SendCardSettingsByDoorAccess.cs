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
  /// SendCardSettingsByDoorAccess
  /// </summary>
  [DataContract]
  public class SendCardSettingsByDoorAccess : IEquatable<SendCardSettingsByDoorAccess>, IValidatableObject
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SendCardSettingsByDoorAccess" /> class.
    /// </summary>
    /// <param name="action">Action (required).</param>
    /// <param name="controllerId">ControllerId (required).</param>
    /// <param name="selectiveDownload">SelectiveDownload (required).</param>
    /// <param name="startDoorAccessId">StartDoorAccessId (required).</param>
    /// <param name="endDoorAccessId">EndDoorAccessId (required).</param>
    public SendCardSettingsByDoorAccess(AllOfSendCardSettingsByDoorAccessAction action = default(AllOfSendCardSettingsByDoorAccessAction), string controllerId = default(string), bool? selectiveDownload = default(bool?), int? startDoorAccessId = default(int?), int? endDoorAccessId = default(int?))
    {
      // to ensure "action" is required (not null)
      if (action == null)
      {
        // Newtonsoft.Json binds JSON members to these parameters by name, so a body missing Action
        // stops here first. Later arguments are not examined once one check throws.
        throw new InvalidDataException("action is a required property for SendCardSettingsByDoorAccess and cannot be null");
      }
      else
      {
        this.Action = action;
      }
      // to ensure "controllerId" is required (not null)
      if (controllerId == null)
      {
        throw new InvalidDataException("controllerId is a required property for SendCardSettingsByDoorAccess and cannot be null");
      }
      else
      {
        this.ControllerId = controllerId;
      }
      // to ensure "selectiveDownload" is required (not null)
      if (selectiveDownload == null)
      {
        throw new InvalidDataException("selectiveDownload is a required property for SendCardSettingsByDoorAccess and cannot be null");
      }
      else
      {
        // Only null is rejected. False is accepted and still serialized, because the bool? default
        // compared by EmitDefaultValue is null.
        this.SelectiveDownload = selectiveDownload;
      }
      // to ensure "startDoorAccessId" is required (not null)
      if (startDoorAccessId == null)
      {
        throw new InvalidDataException("startDoorAccessId is a required property for SendCardSettingsByDoorAccess and cannot be null");
      }
      else
      {
        this.StartDoorAccessId = startDoorAccessId;
      }
      // to ensure "endDoorAccessId" is required (not null)
      if (endDoorAccessId == null)
      {
        throw new InvalidDataException("endDoorAccessId is a required property for SendCardSettingsByDoorAccess and cannot be null");
      }
      else
      {
        // Only nullness is checked. StartDoorAccessId may exceed EndDoorAccessId, and zero or
        // negative ids pass unchanged.
        this.EndDoorAccessId = endDoorAccessId;
      }
    }
    
    /// <summary>
    /// Gets or Sets Action
    /// </summary>
    [DataMember(Name="Action", EmitDefaultValue=false)]
    public AllOfSendCardSettingsByDoorAccessAction Action { get; set; }

    /// <summary>
    /// Gets or Sets ControllerId
    /// </summary>
    [DataMember(Name="ControllerId", EmitDefaultValue=false)]
    public string ControllerId { get; set; }

    /// <summary>
    /// Gets or Sets SelectiveDownload
    /// </summary>
    [DataMember(Name="SelectiveDownload", EmitDefaultValue=false)]
    public bool? SelectiveDownload { get; set; }

    /// <summary>
    /// Gets or Sets StartDoorAccessId
    /// </summary>
    [DataMember(Name="StartDoorAccessId", EmitDefaultValue=false)]
    public int? StartDoorAccessId { get; set; }

    /// <summary>
    /// Gets or Sets EndDoorAccessId
    /// </summary>
    [DataMember(Name="EndDoorAccessId", EmitDefaultValue=false)]
    public int? EndDoorAccessId { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      // Fields print in declaration order, and null members print as an empty value after the
      // label.
      var sb = new StringBuilder();
      sb.Append("class SendCardSettingsByDoorAccess {\n");
      sb.Append("  Action: ").Append(Action).Append("\n");
      sb.Append("  ControllerId: ").Append(ControllerId).Append("\n");
      sb.Append("  SelectiveDownload: ").Append(SelectiveDownload).Append("\n");
      sb.Append("  StartDoorAccessId: ").Append(StartDoorAccessId).Append("\n");
      sb.Append("  EndDoorAccessId: ").Append(EndDoorAccessId).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
      // Members set to null after construction are omitted from this output because of
      // EmitDefaultValue=false. Zero is still written, since the int? default is null.
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="input">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object input)
    {
      return this.Equals(input as SendCardSettingsByDoorAccess);
    }

    /// <summary>
    /// Returns true if SendCardSettingsByDoorAccess instances are equal
    /// </summary>
    /// <param name="input">Instance of SendCardSettingsByDoorAccess to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(SendCardSettingsByDoorAccess input)
    {
      if (input == null)
        return false;

      // Both-null pairs count as equal through the first test of each clause. ControllerId
      // comparison is case-sensitive.
      return 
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
              this.SelectiveDownload == input.SelectiveDownload ||
              this.SelectiveDownload != null &&
              this.SelectiveDownload.Equals(input.SelectiveDownload)
          ) && 
          (
              this.StartDoorAccessId == input.StartDoorAccessId ||
              this.StartDoorAccessId != null &&
              this.StartDoorAccessId.Equals(input.StartDoorAccessId)
          ) && 
          (
              this.EndDoorAccessId == input.EndDoorAccessId ||
              this.EndDoorAccessId != null &&
              this.EndDoorAccessId.Equals(input.EndDoorAccessId)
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
          // With all five members set, the seed alone reaches 41·59^5 = 29,311,896,259. That is
          // beyond int.MaxValue (2,147,483,647), so wrapping is expected. Null members add
          // nothing, and mutating a member changes the hash of an instance already stored in a
          // set.
          int hash = 41;
          if (this.Action != null)
              hash = hash * 59 + this.Action.GetHashCode();
          if (this.ControllerId != null)
              hash = hash * 59 + this.ControllerId.GetHashCode();
          if (this.SelectiveDownload != null)
              hash = hash * 59 + this.SelectiveDownload.GetHashCode();
          if (this.StartDoorAccessId != null)
              hash = hash * 59 + this.StartDoorAccessId.GetHashCode();
          if (this.EndDoorAccessId != null)
              hash = hash * 59 + this.EndDoorAccessId.GetHashCode();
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
      // Adds no rules; required members are enforced only in the constructor.
      yield break;
    }
  }

}
