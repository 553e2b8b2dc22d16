using System;
using System.Linq;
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
  /// SoftwareInfoResponse
  /// </summary>
  [DataContract]
  public class SoftwareInfoResponse : IEquatable<SoftwareInfoResponse>, IValidatableObject
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SoftwareInfoResponse" /> class.
    /// </summary>
    /// <param name="version">Version.</param>
    public SoftwareInfoResponse(string version = default(string))
    {
      // No member is required, so a null Version is stored as is.
      this.Version = version;
    }
    
    /// <summary>
    /// Gets or Sets Version
    /// </summary>
    [DataMember(Name="Version", EmitDefaultValue=false)]
    public string Version { get; set; }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()
    {
      var sb = new StringBuilder();
      sb.Append("class SoftwareInfoResponse {\n");
      sb.Append("  Version: ").Append(Version).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public virtual string ToJson()
    {
      // With Version null, EmitDefaultValue=false drops the member, so the output is "{}".
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="input">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object input)
    {
      return this.Equals(input as SoftwareInfoResponse);
    }

    /// <summary>
    /// Returns true if SoftwareInfoResponse instances are equal
    /// </summary>
    /// <param name="input">Instance of SoftwareInfoResponse to be compared</param>
    /// <returns>Boolean</returns>
    public bool Equals(SoftwareInfoResponse input)
    {
      if (input == null)
        return false;

      // Two instances both lacking Version compare equal. Version strings compare
      // case-sensitively.
      return 
          (
              this.Version == input.Version ||
              this.Version != null &&
              this.Version.Equals(input.Version)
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
          // A null Version leaves the result at 41. A set Version gives 2419 plus the string's
          // hash.
          int hash = 41;
          if (this.Version != null)
              hash = hash * 59 + this.Version.GetHashCode();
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
      // Yields nothing; Version has no constraints.
      yield break;
    }
  }

}
