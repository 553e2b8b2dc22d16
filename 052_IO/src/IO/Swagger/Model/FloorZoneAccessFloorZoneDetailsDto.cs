/*
 * Carries sixteen required zone values as one serializable object with value equality.
 * Construction fails fast with InvalidDataException on the first null argument, checked from zone1
 * up to zone16. Once built, the instance is plain mutable state: the same sixteen properties feed
 * a text dump, indented JSON through Json.NET, a field-by-field Equals and a hash that folds them
 * in the same fixed order. The validation hook returns no results, so the constructor's checks are
 * the only guard against nulls.
 */
using System;
using System.Linq;
using System.IO;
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
    /// FloorZoneAccessFloorZoneDetailsDto
    /// </summary>
    [DataContract]
    public class FloorZoneAccessFloorZoneDetailsDto : IEquatable<FloorZoneAccessFloorZoneDetailsDto>, IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="FloorZoneAccessFloorZoneDetailsDto" /> class.
        /// </summary>
        public FloorZoneAccessFloorZoneDetailsDto(AllOfFloorZoneAccessFloorZoneDetailsDtoZone1 zone1 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone2 zone2 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone3 zone3 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone4 zone4 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone5 zone5 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone6 zone6 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone7 zone7 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone8 zone8 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone9 zone9 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone10 zone10 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone11 zone11 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone12 zone12 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone13 zone13 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone14 zone14 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone15 zone15 = null, AllOfFloorZoneAccessFloorZoneDetailsDtoZone16 zone16 = null)
        {
            // to ensure "zone1" is required (not null)
            if (zone1 == null)
            {
                // The parameters are optional in syntax only. Any omitted or null argument reaches
                // one of these throws, and zone1 is tested first, so with several nulls the
                // message always names the lowest-numbered one.
                throw new InvalidDataException("zone1 is a required property for FloorZoneAccessFloorZoneDetailsDto and cannot be null");
            }
            else
            {
                // The value is kept before zone2 is even looked at. A throw further down still
                // discards the whole object, so no caller ever sees a half-populated instance.
                this.Zone1 = zone1;
            }
            // to ensure "zone2" is required (not null)
            if (zone2 == null)
            {
                // Reaching this test means zone1 passed. With arguments where only zone2 and zone9
                // are null, the exception names zone2 and zone9 is never examined.
                throw new InvalidDataException("zone2 is a required property for FloorZoneAccessFloorZoneDetailsDto and cannot be null");
            }
            else
            {
                this.Zone2 = zone2;
            }
            // to ensure "zone3" is required (not null)
            if (zone3 == null)
            {
                throw new InvalidDataException("zone3 is a required property for FloorZoneAccessFloorZoneDetailsDto and cannot be null");
            }
            else
            {
                this.Zone3 = zone3;
            }
            // to ensure "zone4" is required (not null)
            if (zone4 == null)
            {
                throw new InvalidDataException("zone4 is a required property for FloorZoneAccessFloorZoneDetailsDto and cannot be null");
            }
            else
            {
                this.Zone4 = zone4;
            }
            // to ensure "zone5" is required (not null)
            if (zone5 == null)
            {
                // From zone5 on, the blocks repeat the same test-then-assign shape. Their order
                // decides only which name the error message carries when more than one argument is
                // null.
                throw new InvalidDataException("zone5 is a required property for FloorZoneAccessFloorZoneDetailsDto and cannot be null");
            }
            else
            {
                this.Zone5 = zone5;
            }
            // to ensure "zone6" is required (not null)
            if (zone6 == null)
            {
                throw new InvalidDataException("zone6 is a required property for FloorZoneAccessFloorZoneDetailsDto and cannot be null");
            }
            else
            {
                this.Zone6 = zone6;
            }
            // to ensure "zone7" is required (not null)
            if (zone7 == null)
            {
                throw new InvalidDataException("zone7 is a required property for FloorZoneAccessFloorZoneDetailsDto and cannot be null");
            }
            else
            {
                this.Zone7 = zone7;
            }
            // to ensure "zone8" is required (not null)
            if (zone8 == null)
            {
                throw new InvalidDataException("zone8 is a required property for FloorZoneAccessFloorZoneDetailsDto and cannot be null");
            }
            else
            {
                this.Zone8 = zone8;
            }
            // to ensure "zone9" is required (not null)
            if (zone9 == null)
            {
                throw new InvalidDataException("zone9 is a required property for FloorZoneAccessFloorZoneDetailsDto and cannot be null");
            }
            else
            {
                this.Zone9 = zone9;
            }
            // to ensure "zone10" is required (not null)
            if (zone10 == null)
            {
                throw new InvalidDataException("zone10 is a required property for FloorZoneAccessFloorZoneDetailsDto and cannot be null");
            }
            else
            {
                this.Zone10 = zone10;
            }
            // to ensure "zone11" is required (not null)
            if (zone11 == null)
            {
                throw new InvalidDataException("zone11 is a required property for FloorZoneAccessFloorZoneDetailsDto and cannot be null");
            }
            else
            {
                this.Zone11 = zone11;
            }
            // to ensure "zone12" is required (not null)
            if (zone12 == null)
            {
                throw new InvalidDataException("zone12 is a required property for FloorZoneAccessFloorZoneDetailsDto and cannot be null");
            }
            else
            {
                this.Zone12 = zone12;
            }
            // to ensure "zone13" is required (not null)
            if (zone13 == null)
            {
                throw new InvalidDataException("zone13 is a required property for FloorZoneAccessFloorZoneDetailsDto and cannot be null");
            }
            else
            {
                this.Zone13 = zone13;
            }
            // to ensure "zone14" is required (not null)
            if (zone14 == null)
            {
                throw new InvalidDataException("zone14 is a required property for FloorZoneAccessFloorZoneDetailsDto and cannot be null");
            }
            else
            {
                this.Zone14 = zone14;
            }
            // to ensure "zone15" is required (not null)
            if (zone15 == null)
            {
                throw new InvalidDataException("zone15 is a required property for FloorZoneAccessFloorZoneDetailsDto and cannot be null");
            }
            else
            {
                this.Zone15 = zone15;
            }
            // to ensure "zone16" is required (not null)
            if (zone16 == null)
            {
                throw new InvalidDataException("zone16 is a required property for FloorZoneAccessFloorZoneDetailsDto and cannot be null");
            }
            else
            {
                // Passing this final check guarantees non-null zones at the moment of construction
                // only. The public setters accept null later, and the other members below are
                // written to tolerate that.
                this.Zone16 = zone16;
            }
        }
        
        /// <summary>
        /// Gets or Sets Zone1
        /// </summary>
        [DataMember(Name="Zone1", EmitDefaultValue=false)]
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone1 Zone1 { get; set; }

        /// <summary>
        /// Gets or Sets Zone2
        /// </summary>
        [DataMember(Name="Zone2", EmitDefaultValue=false)]
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone2 Zone2 { get; set; }

        /// <summary>
        /// Gets or Sets Zone3
        /// </summary>
        [DataMember(Name="Zone3", EmitDefaultValue=false)]
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone3 Zone3 { get; set; }

        /// <summary>
        /// Gets or Sets Zone4
        /// </summary>
        [DataMember(Name="Zone4", EmitDefaultValue=false)]
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone4 Zone4 { get; set; }

        /// <summary>
        /// Gets or Sets Zone5
        /// </summary>
        [DataMember(Name="Zone5", EmitDefaultValue=false)]
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone5 Zone5 { get; set; }

        /// <summary>
        /// Gets or Sets Zone6
        /// </summary>
        [DataMember(Name="Zone6", EmitDefaultValue=false)]
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone6 Zone6 { get; set; }

        /// <summary>
        /// Gets or Sets Zone7
        /// </summary>
        [DataMember(Name="Zone7", EmitDefaultValue=false)]
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone7 Zone7 { get; set; }

        /// <summary>
        /// Gets or Sets Zone8
        /// </summary>
        [DataMember(Name="Zone8", EmitDefaultValue=false)]
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone8 Zone8 { get; set; }

        /// <summary>
        /// Gets or Sets Zone9
        /// </summary>
        [DataMember(Name="Zone9", EmitDefaultValue=false)]
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone9 Zone9 { get; set; }

        /// <summary>
        /// Gets or Sets Zone10
        /// </summary>
        [DataMember(Name="Zone10", EmitDefaultValue=false)]
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone10 Zone10 { get; set; }

        /// <summary>
        /// Gets or Sets Zone11
        /// </summary>
        [DataMember(Name="Zone11", EmitDefaultValue=false)]
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone11 Zone11 { get; set; }

        /// <summary>
        /// Gets or Sets Zone12
        /// </summary>
        [DataMember(Name="Zone12", EmitDefaultValue=false)]
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone12 Zone12 { get; set; }

        /// <summary>
        /// Gets or Sets Zone13
        /// </summary>
        [DataMember(Name="Zone13", EmitDefaultValue=false)]
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone13 Zone13 { get; set; }

        /// <summary>
        /// Gets or Sets Zone14
        /// </summary>
        [DataMember(Name="Zone14", EmitDefaultValue=false)]
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone14 Zone14 { get; set; }

        /// <summary>
        /// Gets or Sets Zone15
        /// </summary>
        [DataMember(Name="Zone15", EmitDefaultValue=false)]
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone15 Zone15 { get; set; }

        /// <summary>
        /// Gets or Sets Zone16
        /// </summary>
        [DataMember(Name="Zone16", EmitDefaultValue=false)]
        public AllOfFloorZoneAccessFloorZoneDetailsDtoZone16 Zone16 { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Produces a readable, multi-line listing of all sixteen zones, delegating each
            // value's text to its own ToString.
            var sb = new StringBuilder();
            // The class name in the header is hard-coded text and does not follow a rename.
            sb.Append("class FloorZoneAccessFloorZoneDetailsDto {\n");
            // A null zone makes Append(object) add nothing, giving a line such as "  Zone1: " with
            // an empty value instead of an exception. Multi-line zone text is copied without
            // re-indentation.
            sb.Append("  Zone1: ").Append(Zone1).Append("\n");
            sb.Append("  Zone2: ").Append(Zone2).Append("\n");
            sb.Append("  Zone3: ").Append(Zone3).Append("\n");
            sb.Append("  Zone4: ").Append(Zone4).Append("\n");
            sb.Append("  Zone5: ").Append(Zone5).Append("\n");
            sb.Append("  Zone6: ").Append(Zone6).Append("\n");
            sb.Append("  Zone7: ").Append(Zone7).Append("\n");
            sb.Append("  Zone8: ").Append(Zone8).Append("\n");
            sb.Append("  Zone9: ").Append(Zone9).Append("\n");
            sb.Append("  Zone10: ").Append(Zone10).Append("\n");
            sb.Append("  Zone11: ").Append(Zone11).Append("\n");
            sb.Append("  Zone12: ").Append(Zone12).Append("\n");
            sb.Append("  Zone13: ").Append(Zone13).Append("\n");
            sb.Append("  Zone14: ").Append(Zone14).Append("\n");
            sb.Append("  Zone15: ").Append(Zone15).Append("\n");
            // Each zone has its own hand-written line, so a newly added property would not appear
            // in the listing unless a line is added for it here.
            sb.Append("  Zone16: ").Append(Zone16).Append("\n");
            // Every listing ends with a closing brace and newline, whatever the zones contain.
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Json.NET reads the DataMember attributes, so the output keys are "Zone1" through
            // "Zone16", and EmitDefaultValue=false leaves null zones out rather than writing null.
            // Formatting.Indented spreads the result over several lines. Being virtual, the method
            // can be overridden by a subclass.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Casting with as yields null for a null argument or an unrelated type, and the typed
            // overload then returns false without touching any property.
            return this.Equals(input as FloorZoneAccessFloorZoneDetailsDto);
        }

        /// <summary>
        /// Returns true if FloorZoneAccessFloorZoneDetailsDto instances are equal
        /// </summary>
        /// <param name="input">Instance of FloorZoneAccessFloorZoneDetailsDto to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(FloorZoneAccessFloorZoneDetailsDto input)
        {
            // Null input is unequal by definition. It is also what an object of another type
            // becomes after the cast in Equals(object).
            if (input == null)
                return false;

            // Walks Zone1 to Zone16 and short-circuits at the first pair that differs. A pair
            // matches when == holds, which covers both values being null, or when this side is
            // non-null and its Equals accepts the other. A null on this side paired with a value
            // on the other never matches.
            return 
                (
                    this.Zone1 == input.Zone1 ||
                    (this.Zone1 != null &&
                    this.Zone1.Equals(input.Zone1))
                ) && 
                (
                    this.Zone2 == input.Zone2 ||
                    (this.Zone2 != null &&
                    this.Zone2.Equals(input.Zone2))
                ) && 
                (
                    this.Zone3 == input.Zone3 ||
                    (this.Zone3 != null &&
                    this.Zone3.Equals(input.Zone3))
                ) && 
                (
                    this.Zone4 == input.Zone4 ||
                    (this.Zone4 != null &&
                    this.Zone4.Equals(input.Zone4))
                ) && 
                (
                    this.Zone5 == input.Zone5 ||
                    (this.Zone5 != null &&
                    this.Zone5.Equals(input.Zone5))
                ) && 
                (
                    this.Zone6 == input.Zone6 ||
                    (this.Zone6 != null &&
                    this.Zone6.Equals(input.Zone6))
                ) && 
                (
                    this.Zone7 == input.Zone7 ||
                    (this.Zone7 != null &&
                    this.Zone7.Equals(input.Zone7))
                ) && 
                (
                    this.Zone8 == input.Zone8 ||
                    (this.Zone8 != null &&
                    this.Zone8.Equals(input.Zone8))
                ) && 
                (
                    this.Zone9 == input.Zone9 ||
                    (this.Zone9 != null &&
                    this.Zone9.Equals(input.Zone9))
                ) && 
                (
                    this.Zone10 == input.Zone10 ||
                    (this.Zone10 != null &&
                    this.Zone10.Equals(input.Zone10))
                ) && 
                (
                    this.Zone11 == input.Zone11 ||
                    (this.Zone11 != null &&
                    this.Zone11.Equals(input.Zone11))
                ) && 
                (
                    this.Zone12 == input.Zone12 ||
                    (this.Zone12 != null &&
                    this.Zone12.Equals(input.Zone12))
                ) && 
                (
                    this.Zone13 == input.Zone13 ||
                    (this.Zone13 != null &&
                    this.Zone13.Equals(input.Zone13))
                ) && 
                (
                    this.Zone14 == input.Zone14 ||
                    (this.Zone14 != null &&
                    this.Zone14.Equals(input.Zone14))
                ) && 
                (
                    this.Zone15 == input.Zone15 ||
                    (this.Zone15 != null &&
                    this.Zone15.Equals(input.Zone15))
                ) && 
                (
                    this.Zone16 == input.Zone16 ||
                    (this.Zone16 != null &&
                    this.Zone16.Equals(input.Zone16))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Without unchecked, the running product could raise OverflowException in a checked
            // build. Wrapping is acceptable here because only the bit pattern matters for a hash.
            unchecked // Overflow is fine, just wrap
            {
                // An instance whose zones were all set to null after construction hashes to
                // exactly this seed, 41.
                int hashCode = 41;
                // Null zones are skipped; each non-null zone updates the total as hash * 59 +
                // zoneHash. Example: Zone1 hashing to 3 with the rest null gives 41 * 59 + 3 =
                // 2422, and only Zone3 set to a value hashing to 3 also gives 2422, because
                // skipped slots add no multiplication.
                if (this.Zone1 != null)
                    hashCode = hashCode * 59 + this.Zone1.GetHashCode();
                if (this.Zone2 != null)
                    hashCode = hashCode * 59 + this.Zone2.GetHashCode();
                if (this.Zone3 != null)
                    hashCode = hashCode * 59 + this.Zone3.GetHashCode();
                if (this.Zone4 != null)
                    hashCode = hashCode * 59 + this.Zone4.GetHashCode();
                if (this.Zone5 != null)
                    hashCode = hashCode * 59 + this.Zone5.GetHashCode();
                if (this.Zone6 != null)
                    hashCode = hashCode * 59 + this.Zone6.GetHashCode();
                if (this.Zone7 != null)
                    hashCode = hashCode * 59 + this.Zone7.GetHashCode();
                if (this.Zone8 != null)
                    hashCode = hashCode * 59 + this.Zone8.GetHashCode();
                if (this.Zone9 != null)
                    hashCode = hashCode * 59 + this.Zone9.GetHashCode();
                if (this.Zone10 != null)
                    hashCode = hashCode * 59 + this.Zone10.GetHashCode();
                if (this.Zone11 != null)
                    hashCode = hashCode * 59 + this.Zone11.GetHashCode();
                if (this.Zone12 != null)
                    hashCode = hashCode * 59 + this.Zone12.GetHashCode();
                if (this.Zone13 != null)
                    hashCode = hashCode * 59 + this.Zone13.GetHashCode();
                if (this.Zone14 != null)
                    hashCode = hashCode * 59 + this.Zone14.GetHashCode();
                if (this.Zone15 != null)
                    hashCode = hashCode * 59 + this.Zone15.GetHashCode();
                // Zone16 is folded in last. Any zone added to or removed from Equals must get the
                // same treatment here, or objects that compare equal could produce different
                // hashes.
                if (this.Zone16 != null)
                    hashCode = hashCode * 59 + this.Zone16.GetHashCode();
                // The value depends on mutable properties. Assigning a zone while the object sits
                // in a hash-based collection leaves it under its old bucket, so later lookups miss
                // it.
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
            // As an iterator containing only yield break, this returns an empty sequence.
            // IValidatableObject-based validation therefore always succeeds for this type, even
            // when zones have been set to null after construction.
            yield break;
        }
    }
}
