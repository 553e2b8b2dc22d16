/*
 * Carries thirty holiday-date strings as one request body. The constructor checks that each one is
 * present, and after that they are plain read-write properties. It walks the parameters from 01 to
 * 30 and throws InvalidDataException at the first null, so a newly built instance has all thirty
 * set; the public setters can later store null again. Each property is a DataMember with the
 * property's own name and EmitDefaultValue=false, which ToJson relies on through Json.NET to leave
 * null members out of the JSON. Equals and GetHashCode read the same thirty properties in the same
 * order, so equal instances hash alike, and the IValidatableObject hook reports no errors.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace IO.Swagger.Model
{
    /// <summary>
    /// UpdateAccessHoliday
    /// </summary>
    [DataContract]
    public class UpdateAccessHoliday : IEquatable<UpdateAccessHoliday>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateAccessHoliday" /> class.
        /// </summary>
        /// <param name="HolidayDate01">HolidayDate01 (required).</param>
        /// <param name="HolidayDate02">HolidayDate02 (required).</param>
        /// <param name="HolidayDate03">HolidayDate03 (required).</param>
        /// <param name="HolidayDate04">HolidayDate04 (required).</param>
        /// <param name="HolidayDate05">HolidayDate05 (required).</param>
        /// <param name="HolidayDate06">HolidayDate06 (required).</param>
        /// <param name="HolidayDate07">HolidayDate07 (required).</param>
        /// <param name="HolidayDate08">HolidayDate08 (required).</param>
        /// <param name="HolidayDate09">HolidayDate09 (required).</param>
        /// <param name="HolidayDate10">HolidayDate10 (required).</param>
        /// <param name="HolidayDate11">HolidayDate11 (required).</param>
        /// <param name="HolidayDate12">HolidayDate12 (required).</param>
        /// <param name="HolidayDate13">HolidayDate13 (required).</param>
        /// <param name="HolidayDate14">HolidayDate14 (required).</param>
        /// <param name="HolidayDate15">HolidayDate15 (required).</param>
        /// <param name="HolidayDate16">HolidayDate16 (required).</param>
        /// <param name="HolidayDate17">HolidayDate17 (required).</param>
        /// <param name="HolidayDate18">HolidayDate18 (required).</param>
        /// <param name="HolidayDate19">HolidayDate19 (required).</param>
        /// <param name="HolidayDate20">HolidayDate20 (required).</param>
        /// <param name="HolidayDate21">HolidayDate21 (required).</param>
        /// <param name="HolidayDate22">HolidayDate22 (required).</param>
        /// <param name="HolidayDate23">HolidayDate23 (required).</param>
        /// <param name="HolidayDate24">HolidayDate24 (required).</param>
        /// <param name="HolidayDate25">HolidayDate25 (required).</param>
        /// <param name="HolidayDate26">HolidayDate26 (required).</param>
        /// <param name="HolidayDate27">HolidayDate27 (required).</param>
        /// <param name="HolidayDate28">HolidayDate28 (required).</param>
        /// <param name="HolidayDate29">HolidayDate29 (required).</param>
        /// <param name="HolidayDate30">HolidayDate30 (required).</param>
        public UpdateAccessHoliday(string holidayDate01 = null, string holidayDate02 = null, string holidayDate03 = null, string holidayDate04 = null, string holidayDate05 = null, string holidayDate06 = null, string holidayDate07 = null, string holidayDate08 = null, string holidayDate09 = null, string holidayDate10 = null, string holidayDate11 = null, string holidayDate12 = null, string holidayDate13 = null, string holidayDate14 = null, string holidayDate15 = null, string holidayDate16 = null, string holidayDate17 = null, string holidayDate18 = null, string holidayDate19 = null, string holidayDate20 = null, string holidayDate21 = null, string holidayDate22 = null, string holidayDate23 = null, string holidayDate24 = null, string holidayDate25 = null, string holidayDate26 = null, string holidayDate27 = null, string holidayDate28 = null, string holidayDate29 = null, string holidayDate30 = null)
        {
            // to ensure "holidayDate01" is required (not null)
            if (holidayDate01 == null)
            {
                // This is thrown before any later parameter is looked at. If both holidayDate01
                // and holidayDate05 are null, only this message for 01 is reported.
                // InvalidDataException is the System.IO type, which is why that namespace is
                // imported, so a caller catching ArgumentNullException will not see it. Once this
                // throws, the object under construction is never handed back to the caller.
                throw new InvalidDataException("holidayDate01 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                // Only null is rejected. The string is stored exactly as given, with no trimming,
                // parsing or format check, so any text counts as a holiday date here, and Validate
                // below checks nothing further.
                this.HolidayDate01 = holidayDate01;
            }
            // to ensure "holidayDate02" is required (not null)
            if (holidayDate02 == null)
            {
                // Every parameter defaults to null, so a call such as new UpdateAccessHoliday("x")
                // passes the check for 01, stores it, then stops here. The message names
                // holidayDate02 alone, not the twenty-nine values that are missing.
                throw new InvalidDataException("holidayDate02 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                // Assignments made before a later throw are lost with the object, so no
                // half-filled instance is left to clean up.
                this.HolidayDate02 = holidayDate02;
            }
            // to ensure "holidayDate03" is required (not null)
            if (holidayDate03 == null)
            {
                throw new InvalidDataException("holidayDate03 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                // Every slot repeats the same null-then-assign block. Adding or removing a slot
                // means matching edits to the parameter list, this chain, the property
                // declaration, ToString, Equals and GetHashCode, since none of them loops over the
                // slots.
                this.HolidayDate03 = holidayDate03;
            }
            // to ensure "holidayDate04" is required (not null)
            if (holidayDate04 == null)
            {
                // The check compares the reference against null and nothing else. The message is a
                // fixed literal, so if a parameter is renamed its text has to be updated by hand
                // to keep reports accurate.
                throw new InvalidDataException("holidayDate04 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate04 = holidayDate04;
            }
            // to ensure "holidayDate05" is required (not null)
            if (holidayDate05 == null)
            {
                // The message text is the only sign of which slot failed. InvalidDataException
                // carries no separate field for the slot, so a caller that needs the number must
                // read it from this string.
                throw new InvalidDataException("holidayDate05 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                // When a serializer builds the object through this constructor, a JSON body that
                // lacks one of the thirty keys, or has an explicit null for it, arrives here as a
                // null argument and construction fails. A serializer that creates instances
                // without running constructors, such as DataContractSerializer, skips all of these
                // checks.
                this.HolidayDate05 = holidayDate05;
            }
            // to ensure "holidayDate06" is required (not null)
            if (holidayDate06 == null)
            {
                throw new InvalidDataException("holidayDate06 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                // Slots are independent. Nothing checks that two slots differ, so the same string
                // may be stored in several of them, and Equals and GetHashCode simply see the
                // repeated values.
                this.HolidayDate06 = holidayDate06;
            }
            // to ensure "holidayDate07" is required (not null)
            if (holidayDate07 == null)
            {
                throw new InvalidDataException("holidayDate07 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate07 = holidayDate07;
            }
            // to ensure "holidayDate08" is required (not null)
            if (holidayDate08 == null)
            {
                // No order between slots is enforced either. HolidayDate08 may hold text that
                // sorts before HolidayDate07, and every method in the class keeps each value in
                // the slot it was passed to.
                throw new InvalidDataException("holidayDate08 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate08 = holidayDate08;
            }
            // to ensure "holidayDate09" is required (not null)
            if (holidayDate09 == null)
            {
                throw new InvalidDataException("holidayDate09 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                // All thirty slots are mandatory together, so a caller with fewer real holidays
                // still has to supply a non-null string for each remaining slot.
                this.HolidayDate09 = holidayDate09;
            }
            // to ensure "holidayDate10" is required (not null)
            if (holidayDate10 == null)
            {
                throw new InvalidDataException("holidayDate10 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                // Named arguments let a caller pass the thirty values in any order, but the checks
                // still run from 01 to 30. The slot reported is always the lowest-numbered null.
                this.HolidayDate10 = holidayDate10;
            }
            // to ensure "holidayDate11" is required (not null)
            if (holidayDate11 == null)
            {
                throw new InvalidDataException("holidayDate11 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate11 = holidayDate11;
            }
            // to ensure "holidayDate12" is required (not null)
            if (holidayDate12 == null)
            {
                throw new InvalidDataException("holidayDate12 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate12 = holidayDate12;
            }
            // to ensure "holidayDate13" is required (not null)
            if (holidayDate13 == null)
            {
                throw new InvalidDataException("holidayDate13 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate13 = holidayDate13;
            }
            // to ensure "holidayDate14" is required (not null)
            if (holidayDate14 == null)
            {
                throw new InvalidDataException("holidayDate14 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate14 = holidayDate14;
            }
            // to ensure "holidayDate15" is required (not null)
            if (holidayDate15 == null)
            {
                throw new InvalidDataException("holidayDate15 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate15 = holidayDate15;
            }
            // to ensure "holidayDate16" is required (not null)
            if (holidayDate16 == null)
            {
                throw new InvalidDataException("holidayDate16 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate16 = holidayDate16;
            }
            // to ensure "holidayDate17" is required (not null)
            if (holidayDate17 == null)
            {
                throw new InvalidDataException("holidayDate17 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate17 = holidayDate17;
            }
            // to ensure "holidayDate18" is required (not null)
            if (holidayDate18 == null)
            {
                throw new InvalidDataException("holidayDate18 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate18 = holidayDate18;
            }
            // to ensure "holidayDate19" is required (not null)
            if (holidayDate19 == null)
            {
                throw new InvalidDataException("holidayDate19 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate19 = holidayDate19;
            }
            // to ensure "holidayDate20" is required (not null)
            if (holidayDate20 == null)
            {
                throw new InvalidDataException("holidayDate20 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate20 = holidayDate20;
            }
            // to ensure "holidayDate21" is required (not null)
            if (holidayDate21 == null)
            {
                throw new InvalidDataException("holidayDate21 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate21 = holidayDate21;
            }
            // to ensure "holidayDate22" is required (not null)
            if (holidayDate22 == null)
            {
                throw new InvalidDataException("holidayDate22 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                // A value's position is part of the object's identity. Swapping the strings in two
                // slots gives an object that Equals reports as different and that usually hashes
                // differently as well.
                this.HolidayDate22 = holidayDate22;
            }
            // to ensure "holidayDate23" is required (not null)
            if (holidayDate23 == null)
            {
                throw new InvalidDataException("holidayDate23 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate23 = holidayDate23;
            }
            // to ensure "holidayDate24" is required (not null)
            if (holidayDate24 == null)
            {
                throw new InvalidDataException("holidayDate24 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate24 = holidayDate24;
            }
            // to ensure "holidayDate25" is required (not null)
            if (holidayDate25 == null)
            {
                throw new InvalidDataException("holidayDate25 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate25 = holidayDate25;
            }
            // to ensure "holidayDate26" is required (not null)
            if (holidayDate26 == null)
            {
                throw new InvalidDataException("holidayDate26 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                // Every branch in this chain either throws or assigns, so no path leaves a
                // property at its default without raising an exception.
                this.HolidayDate26 = holidayDate26;
            }
            // to ensure "holidayDate27" is required (not null)
            if (holidayDate27 == null)
            {
                throw new InvalidDataException("holidayDate27 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate27 = holidayDate27;
            }
            // to ensure "holidayDate28" is required (not null)
            if (holidayDate28 == null)
            {
                throw new InvalidDataException("holidayDate28 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate28 = holidayDate28;
            }
            // to ensure "holidayDate29" is required (not null)
            if (holidayDate29 == null)
            {
                throw new InvalidDataException("holidayDate29 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                this.HolidayDate29 = holidayDate29;
            }
            // to ensure "holidayDate30" is required (not null)
            if (holidayDate30 == null)
            {
                // This is the last check. Reaching the assignment below means slots 01 through 29
                // have already been stored.
                throw new InvalidDataException("holidayDate30 is a required property for UpdateAccessHoliday and cannot be null");
            }
            else
            {
                // From here all thirty properties are non-null, but only until a public setter is
                // used. HolidayDate07 = null compiles and is accepted; after that ToJson drops
                // that key and Equals treats the slot as equal only to another null.
                this.HolidayDate30 = holidayDate30;
            }
        }
        
        /// <summary>
        /// Gets or Sets HolidayDate01
        /// </summary>
        [DataMember(Name="HolidayDate01", EmitDefaultValue=false)]
        public string HolidayDate01 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate02
        /// </summary>
        [DataMember(Name="HolidayDate02", EmitDefaultValue=false)]
        public string HolidayDate02 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate03
        /// </summary>
        [DataMember(Name="HolidayDate03", EmitDefaultValue=false)]
        public string HolidayDate03 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate04
        /// </summary>
        [DataMember(Name="HolidayDate04", EmitDefaultValue=false)]
        public string HolidayDate04 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate05
        /// </summary>
        [DataMember(Name="HolidayDate05", EmitDefaultValue=false)]
        public string HolidayDate05 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate06
        /// </summary>
        [DataMember(Name="HolidayDate06", EmitDefaultValue=false)]
        public string HolidayDate06 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate07
        /// </summary>
        [DataMember(Name="HolidayDate07", EmitDefaultValue=false)]
        public string HolidayDate07 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate08
        /// </summary>
        [DataMember(Name="HolidayDate08", EmitDefaultValue=false)]
        public string HolidayDate08 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate09
        /// </summary>
        [DataMember(Name="HolidayDate09", EmitDefaultValue=false)]
        public string HolidayDate09 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate10
        /// </summary>
        [DataMember(Name="HolidayDate10", EmitDefaultValue=false)]
        public string HolidayDate10 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate11
        /// </summary>
        [DataMember(Name="HolidayDate11", EmitDefaultValue=false)]
        public string HolidayDate11 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate12
        /// </summary>
        [DataMember(Name="HolidayDate12", EmitDefaultValue=false)]
        public string HolidayDate12 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate13
        /// </summary>
        [DataMember(Name="HolidayDate13", EmitDefaultValue=false)]
        public string HolidayDate13 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate14
        /// </summary>
        [DataMember(Name="HolidayDate14", EmitDefaultValue=false)]
        public string HolidayDate14 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate15
        /// </summary>
        [DataMember(Name="HolidayDate15", EmitDefaultValue=false)]
        public string HolidayDate15 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate16
        /// </summary>
        [DataMember(Name="HolidayDate16", EmitDefaultValue=false)]
        public string HolidayDate16 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate17
        /// </summary>
        [DataMember(Name="HolidayDate17", EmitDefaultValue=false)]
        public string HolidayDate17 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate18
        /// </summary>
        [DataMember(Name="HolidayDate18", EmitDefaultValue=false)]
        public string HolidayDate18 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate19
        /// </summary>
        [DataMember(Name="HolidayDate19", EmitDefaultValue=false)]
        public string HolidayDate19 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate20
        /// </summary>
        [DataMember(Name="HolidayDate20", EmitDefaultValue=false)]
        public string HolidayDate20 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate21
        /// </summary>
        [DataMember(Name="HolidayDate21", EmitDefaultValue=false)]
        public string HolidayDate21 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate22
        /// </summary>
        [DataMember(Name="HolidayDate22", EmitDefaultValue=false)]
        public string HolidayDate22 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate23
        /// </summary>
        [DataMember(Name="HolidayDate23", EmitDefaultValue=false)]
        public string HolidayDate23 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate24
        /// </summary>
        [DataMember(Name="HolidayDate24", EmitDefaultValue=false)]
        public string HolidayDate24 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate25
        /// </summary>
        [DataMember(Name="HolidayDate25", EmitDefaultValue=false)]
        public string HolidayDate25 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate26
        /// </summary>
        [DataMember(Name="HolidayDate26", EmitDefaultValue=false)]
        public string HolidayDate26 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate27
        /// </summary>
        [DataMember(Name="HolidayDate27", EmitDefaultValue=false)]
        public string HolidayDate27 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate28
        /// </summary>
        [DataMember(Name="HolidayDate28", EmitDefaultValue=false)]
        public string HolidayDate28 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate29
        /// </summary>
        [DataMember(Name="HolidayDate29", EmitDefaultValue=false)]
        public string HolidayDate29 { get; set; }
        /// <summary>
        /// Gets or Sets HolidayDate30
        /// </summary>
        [DataMember(Name="HolidayDate30", EmitDefaultValue=false)]
        public string HolidayDate30 { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Produces a readable multi-line dump rather than JSON: a header line, one indented
            // "Name: value" line per slot in numeric order, then a closing brace. Each line ends
            // with \n whatever the platform's newline is.
            var sb = new StringBuilder();
            sb.Append("class UpdateAccessHoliday {\n");
            // StringBuilder.Append with a null string appends nothing. A slot set to null after
            // construction therefore shows as its label followed directly by the line break,
            // instead of throwing or printing "null".
            sb.Append("  HolidayDate01: ").Append(HolidayDate01).Append("\n");
            sb.Append("  HolidayDate02: ").Append(HolidayDate02).Append("\n");
            sb.Append("  HolidayDate03: ").Append(HolidayDate03).Append("\n");
            sb.Append("  HolidayDate04: ").Append(HolidayDate04).Append("\n");
            // Values are written raw, without quotes or escaping, so a string that contains a line
            // break splits its entry across lines in the output.
            sb.Append("  HolidayDate05: ").Append(HolidayDate05).Append("\n");
            sb.Append("  HolidayDate06: ").Append(HolidayDate06).Append("\n");
            sb.Append("  HolidayDate07: ").Append(HolidayDate07).Append("\n");
            sb.Append("  HolidayDate08: ").Append(HolidayDate08).Append("\n");
            sb.Append("  HolidayDate09: ").Append(HolidayDate09).Append("\n");
            sb.Append("  HolidayDate10: ").Append(HolidayDate10).Append("\n");
            sb.Append("  HolidayDate11: ").Append(HolidayDate11).Append("\n");
            sb.Append("  HolidayDate12: ").Append(HolidayDate12).Append("\n");
            sb.Append("  HolidayDate13: ").Append(HolidayDate13).Append("\n");
            sb.Append("  HolidayDate14: ").Append(HolidayDate14).Append("\n");
            sb.Append("  HolidayDate15: ").Append(HolidayDate15).Append("\n");
            sb.Append("  HolidayDate16: ").Append(HolidayDate16).Append("\n");
            sb.Append("  HolidayDate17: ").Append(HolidayDate17).Append("\n");
            sb.Append("  HolidayDate18: ").Append(HolidayDate18).Append("\n");
            sb.Append("  HolidayDate19: ").Append(HolidayDate19).Append("\n");
            sb.Append("  HolidayDate20: ").Append(HolidayDate20).Append("\n");
            sb.Append("  HolidayDate21: ").Append(HolidayDate21).Append("\n");
            sb.Append("  HolidayDate22: ").Append(HolidayDate22).Append("\n");
            sb.Append("  HolidayDate23: ").Append(HolidayDate23).Append("\n");
            sb.Append("  HolidayDate24: ").Append(HolidayDate24).Append("\n");
            sb.Append("  HolidayDate25: ").Append(HolidayDate25).Append("\n");
            sb.Append("  HolidayDate26: ").Append(HolidayDate26).Append("\n");
            sb.Append("  HolidayDate27: ").Append(HolidayDate27).Append("\n");
            sb.Append("  HolidayDate28: ").Append(HolidayDate28).Append("\n");
            sb.Append("  HolidayDate29: ").Append(HolidayDate29).Append("\n");
            // This list is not generated from the property declarations, so it has to stay in step
            // with them by hand.
            sb.Append("  HolidayDate30: ").Append(HolidayDate30).Append("\n");
            // With every slot set, the result has thirty-two lines: the header, thirty value lines
            // and this closing line.
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Json.NET honors the DataContract and DataMember attributes on this class. Keys use
            // the DataMember names, and a null property is left out rather than written as null
            // because of EmitDefaultValue=false. With all slots set the output is one object with
            // thirty keys, each on its own line because of Formatting.Indented. The method is
            // virtual, so a subclass can change this output, and it does not go through ToString.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The as cast gives null for a null argument or for an object of another type, and the
            // typed overload then returns false. An instance of a subclass passes the cast and is
            // compared on the thirty slots alone.
            return this.Equals(input as UpdateAccessHoliday);
        }
        /// <summary>
        /// Returns true if UpdateAccessHoliday instances are equal
        /// </summary>
        /// <param name="input">Instance of UpdateAccessHoliday to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(UpdateAccessHoliday input)
        {
            // A null input is never equal. There is no check for the same reference first, so
            // comparing an instance with itself still walks all thirty slots before returning
            // true. Generic collections that use EqualityComparer<UpdateAccessHoliday>.Default
            // call this overload directly through IEquatable and skip the object overload above.
            if (input == null)
                return false;

            // The slots are compared pairwise in order, and && stops at the first mismatch. On
            // string operands, == compares by value, ordinal and case-sensitive, so "ab" and "AB"
            // differ, two nulls are equal, and null against any string is not. The Equals call
            // after it gives the same answer when the left value is non-null. No culture or date
            // parsing is applied, so two different texts for the same calendar day count as
            // unequal.
            return 
                (
                    this.HolidayDate01 == input.HolidayDate01 ||
                    (this.HolidayDate01 != null &&
                    this.HolidayDate01.Equals(input.HolidayDate01))
                ) && 
                (
                    this.HolidayDate02 == input.HolidayDate02 ||
                    (this.HolidayDate02 != null &&
                    this.HolidayDate02.Equals(input.HolidayDate02))
                ) && 
                (
                    this.HolidayDate03 == input.HolidayDate03 ||
                    (this.HolidayDate03 != null &&
                    this.HolidayDate03.Equals(input.HolidayDate03))
                ) && 
                (
                    this.HolidayDate04 == input.HolidayDate04 ||
                    (this.HolidayDate04 != null &&
                    this.HolidayDate04.Equals(input.HolidayDate04))
                ) && 
                (
                    this.HolidayDate05 == input.HolidayDate05 ||
                    (this.HolidayDate05 != null &&
                    this.HolidayDate05.Equals(input.HolidayDate05))
                ) && 
                (
                    this.HolidayDate06 == input.HolidayDate06 ||
                    (this.HolidayDate06 != null &&
                    this.HolidayDate06.Equals(input.HolidayDate06))
                ) && 
                (
                    this.HolidayDate07 == input.HolidayDate07 ||
                    (this.HolidayDate07 != null &&
                    this.HolidayDate07.Equals(input.HolidayDate07))
                ) && 
                (
                    this.HolidayDate08 == input.HolidayDate08 ||
                    (this.HolidayDate08 != null &&
                    this.HolidayDate08.Equals(input.HolidayDate08))
                ) && 
                (
                    this.HolidayDate09 == input.HolidayDate09 ||
                    (this.HolidayDate09 != null &&
                    this.HolidayDate09.Equals(input.HolidayDate09))
                ) && 
                (
                    this.HolidayDate10 == input.HolidayDate10 ||
                    (this.HolidayDate10 != null &&
                    this.HolidayDate10.Equals(input.HolidayDate10))
                ) && 
                (
                    this.HolidayDate11 == input.HolidayDate11 ||
                    (this.HolidayDate11 != null &&
                    this.HolidayDate11.Equals(input.HolidayDate11))
                ) && 
                (
                    this.HolidayDate12 == input.HolidayDate12 ||
                    (this.HolidayDate12 != null &&
                    this.HolidayDate12.Equals(input.HolidayDate12))
                ) && 
                (
                    this.HolidayDate13 == input.HolidayDate13 ||
                    (this.HolidayDate13 != null &&
                    this.HolidayDate13.Equals(input.HolidayDate13))
                ) && 
                (
                    this.HolidayDate14 == input.HolidayDate14 ||
                    (this.HolidayDate14 != null &&
                    this.HolidayDate14.Equals(input.HolidayDate14))
                ) && 
                (
                    this.HolidayDate15 == input.HolidayDate15 ||
                    (this.HolidayDate15 != null &&
                    this.HolidayDate15.Equals(input.HolidayDate15))
                ) && 
                (
                    this.HolidayDate16 == input.HolidayDate16 ||
                    (this.HolidayDate16 != null &&
                    this.HolidayDate16.Equals(input.HolidayDate16))
                ) && 
                (
                    this.HolidayDate17 == input.HolidayDate17 ||
                    (this.HolidayDate17 != null &&
                    this.HolidayDate17.Equals(input.HolidayDate17))
                ) && 
                (
                    this.HolidayDate18 == input.HolidayDate18 ||
                    (this.HolidayDate18 != null &&
                    this.HolidayDate18.Equals(input.HolidayDate18))
                ) && 
                (
                    this.HolidayDate19 == input.HolidayDate19 ||
                    (this.HolidayDate19 != null &&
                    this.HolidayDate19.Equals(input.HolidayDate19))
                ) && 
                (
                    this.HolidayDate20 == input.HolidayDate20 ||
                    (this.HolidayDate20 != null &&
                    this.HolidayDate20.Equals(input.HolidayDate20))
                ) && 
                (
                    this.HolidayDate21 == input.HolidayDate21 ||
                    (this.HolidayDate21 != null &&
                    this.HolidayDate21.Equals(input.HolidayDate21))
                ) && 
                (
                    this.HolidayDate22 == input.HolidayDate22 ||
                    (this.HolidayDate22 != null &&
                    this.HolidayDate22.Equals(input.HolidayDate22))
                ) && 
                (
                    this.HolidayDate23 == input.HolidayDate23 ||
                    (this.HolidayDate23 != null &&
                    this.HolidayDate23.Equals(input.HolidayDate23))
                ) && 
                (
                    this.HolidayDate24 == input.HolidayDate24 ||
                    (this.HolidayDate24 != null &&
                    this.HolidayDate24.Equals(input.HolidayDate24))
                ) && 
                (
                    this.HolidayDate25 == input.HolidayDate25 ||
                    (this.HolidayDate25 != null &&
                    this.HolidayDate25.Equals(input.HolidayDate25))
                ) && 
                (
                    this.HolidayDate26 == input.HolidayDate26 ||
                    (this.HolidayDate26 != null &&
                    this.HolidayDate26.Equals(input.HolidayDate26))
                ) && 
                (
                    this.HolidayDate27 == input.HolidayDate27 ||
                    (this.HolidayDate27 != null &&
                    this.HolidayDate27.Equals(input.HolidayDate27))
                ) && 
                (
                    this.HolidayDate28 == input.HolidayDate28 ||
                    (this.HolidayDate28 != null &&
                    this.HolidayDate28.Equals(input.HolidayDate28))
                ) && 
                (
                    this.HolidayDate29 == input.HolidayDate29 ||
                    (this.HolidayDate29 != null &&
                    this.HolidayDate29.Equals(input.HolidayDate29))
                ) && 
                (
                    this.HolidayDate30 == input.HolidayDate30 ||
                    (this.HolidayDate30 != null &&
                    this.HolidayDate30.Equals(input.HolidayDate30))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Multiplying by 59 across thirty slots overflows int quickly. Unchecked makes the
            // value wrap instead of throwing OverflowException, even in a build compiled with
            // overflow checking on.
            unchecked // Overflow is fine, just wrap
            {
                // The hash starts at 41, and each non-null slot applies hash = hash * 59 +
                // slotHash. With only HolidayDate01 set and its string hashing to h, the result is
                // 41 * 59 + h = 2419 + h. With 01 and 02 set it becomes (2419 + h1) * 59 + h2 =
                // 142721 + 59 * h1 + h2, all modulo 2^32.
                int hash = 41;
                // Suitable nullity checks etc, of course :)
                
                if (this.HolidayDate01 != null)
                    hash = hash * 59 + this.HolidayDate01.GetHashCode();
                
                // A null slot is skipped rather than folded in as zero, so no multiplier is
                // applied for it. An instance with only HolidayDate01 set to some string and
                // another with only HolidayDate02 set to the same string therefore get the same
                // hash. Equals still tells them apart, so such pairs only collide.
                if (this.HolidayDate02 != null)
                    hash = hash * 59 + this.HolidayDate02.GetHashCode();
                
                if (this.HolidayDate03 != null)
                    hash = hash * 59 + this.HolidayDate03.GetHashCode();
                
                if (this.HolidayDate04 != null)
                    hash = hash * 59 + this.HolidayDate04.GetHashCode();
                
                // Slots are folded in the fixed order 01 to 30. Each step multiplies the running
                // value, so order matters: moving a line here changes every hash computed
                // afterwards, while Equals stays the same.
                if (this.HolidayDate05 != null)
                    hash = hash * 59 + this.HolidayDate05.GetHashCode();
                
                if (this.HolidayDate06 != null)
                    hash = hash * 59 + this.HolidayDate06.GetHashCode();
                
                if (this.HolidayDate07 != null)
                    hash = hash * 59 + this.HolidayDate07.GetHashCode();
                
                if (this.HolidayDate08 != null)
                    hash = hash * 59 + this.HolidayDate08.GetHashCode();
                
                if (this.HolidayDate09 != null)
                    hash = hash * 59 + this.HolidayDate09.GetHashCode();
                
                if (this.HolidayDate10 != null)
                    hash = hash * 59 + this.HolidayDate10.GetHashCode();
                
                // Instances that compare equal have ordinally equal strings in every slot. They
                // therefore have identical string hashes and get the same result from this method.
                if (this.HolidayDate11 != null)
                    hash = hash * 59 + this.HolidayDate11.GetHashCode();
                
                if (this.HolidayDate12 != null)
                    hash = hash * 59 + this.HolidayDate12.GetHashCode();
                
                if (this.HolidayDate13 != null)
                    hash = hash * 59 + this.HolidayDate13.GetHashCode();
                
                if (this.HolidayDate14 != null)
                    hash = hash * 59 + this.HolidayDate14.GetHashCode();
                
                if (this.HolidayDate15 != null)
                    hash = hash * 59 + this.HolidayDate15.GetHashCode();
                
                if (this.HolidayDate16 != null)
                    hash = hash * 59 + this.HolidayDate16.GetHashCode();
                
                // The properties are mutable, so the hash changes whenever a slot is reassigned.
                // An instance used as a dictionary key or set member should not be edited while it
                // is stored there.
                if (this.HolidayDate17 != null)
                    hash = hash * 59 + this.HolidayDate17.GetHashCode();
                
                if (this.HolidayDate18 != null)
                    hash = hash * 59 + this.HolidayDate18.GetHashCode();
                
                if (this.HolidayDate19 != null)
                    hash = hash * 59 + this.HolidayDate19.GetHashCode();
                
                if (this.HolidayDate20 != null)
                    hash = hash * 59 + this.HolidayDate20.GetHashCode();
                
                if (this.HolidayDate21 != null)
                    hash = hash * 59 + this.HolidayDate21.GetHashCode();
                
                if (this.HolidayDate22 != null)
                    hash = hash * 59 + this.HolidayDate22.GetHashCode();
                
                if (this.HolidayDate23 != null)
                    hash = hash * 59 + this.HolidayDate23.GetHashCode();
                
                if (this.HolidayDate24 != null)
                    hash = hash * 59 + this.HolidayDate24.GetHashCode();
                
                if (this.HolidayDate25 != null)
                    hash = hash * 59 + this.HolidayDate25.GetHashCode();
                
                if (this.HolidayDate26 != null)
                    hash = hash * 59 + this.HolidayDate26.GetHashCode();
                
                if (this.HolidayDate27 != null)
                    hash = hash * 59 + this.HolidayDate27.GetHashCode();
                
                if (this.HolidayDate28 != null)
                    hash = hash * 59 + this.HolidayDate28.GetHashCode();
                
                if (this.HolidayDate29 != null)
                    hash = hash * 59 + this.HolidayDate29.GetHashCode();
                
                // Each of the thirty if-statements here mirrors a clause in Equals. A slot that
                // appears in one method but not the other would break the rule that equal objects
                // share a hash.
                if (this.HolidayDate30 != null)
                    hash = hash * 59 + this.HolidayDate30.GetHashCode();
                
                // String hash codes are not guaranteed to match across processes or runtime
                // versions. This value is for in-memory lookups only and should not be saved or
                // sent.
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
            // Returns an empty sequence, so validation through this hook adds no errors whatever
            // the slot values are. The properties carry no DataAnnotations attributes, so the
            // constructor's null checks are the only checks the type makes.
            yield break;
        }
    }

}
