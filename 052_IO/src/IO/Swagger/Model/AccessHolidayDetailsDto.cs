/*
 * Holds one record with an id, a code and thirty holiday slots, Holiday01 through Holiday30, as a
 * data-contract model that Json.NET can serialize. The constructor is the only place that enforces
 * presence. It checks its arguments in declaration order and throws InvalidDataException at the
 * first null, so an instance built through it starts with every property set. The properties keep
 * public setters, so those values can later be replaced, including with null, and ToString, Equals
 * and GetHashCode all tolerate null properties. Equals and GetHashCode walk the same thirty-two
 * properties in the same order, so the hash stays in step with value equality as long as the
 * holiday types keep their own Equals and GetHashCode consistent. The IValidatableObject hook
 * reports no errors.
 */
using System;
using System.IO;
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
    /// AccessHolidayDetailsDto
    /// </summary>
    [DataContract]
    public class AccessHolidayDetailsDto : IEquatable<AccessHolidayDetailsDto>, IValidatableObject
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessHolidayDetailsDto" /> class.
        /// </summary>
        /// <param name="id">id (required).</param>
        /// <param name="code">code (required).</param>
        /// <param name="holiday01">holiday01 (required).</param>
        /// <param name="holiday02">holiday02 (required).</param>
        /// <param name="holiday03">holiday03 (required).</param>
        /// <param name="holiday04">holiday04 (required).</param>
        /// <param name="holiday05">holiday05 (required).</param>
        /// <param name="holiday06">holiday06 (required).</param>
        /// <param name="holiday07">holiday07 (required).</param>
        /// <param name="holiday08">holiday08 (required).</param>
        /// <param name="holiday09">holiday09 (required).</param>
        /// <param name="holiday10">holiday10 (required).</param>
        /// <param name="holiday11">holiday11 (required).</param>
        /// <param name="holiday12">holiday12 (required).</param>
        /// <param name="holiday13">holiday13 (required).</param>
        /// <param name="holiday14">holiday14 (required).</param>
        /// <param name="holiday15">holiday15 (required).</param>
        /// <param name="holiday16">holiday16 (required).</param>
        /// <param name="holiday17">holiday17 (required).</param>
        /// <param name="holiday18">holiday18 (required).</param>
        /// <param name="holiday19">holiday19 (required).</param>
        /// <param name="holiday20">holiday20 (required).</param>
        /// <param name="holiday21">holiday21 (required).</param>
        /// <param name="holiday22">holiday22 (required).</param>
        /// <param name="holiday23">holiday23 (required).</param>
        /// <param name="holiday24">holiday24 (required).</param>
        /// <param name="holiday25">holiday25 (required).</param>
        /// <param name="holiday26">holiday26 (required).</param>
        /// <param name="holiday27">holiday27 (required).</param>
        /// <param name="holiday28">holiday28 (required).</param>
        /// <param name="holiday29">holiday29 (required).</param>
        /// <param name="holiday30">holiday30 (required).</param>
        public AccessHolidayDetailsDto(string id = null, string code = null, AllOfAccessHolidayDetailsDtoHoliday01 holiday01 = null, AllOfAccessHolidayDetailsDtoHoliday02 holiday02 = null, AllOfAccessHolidayDetailsDtoHoliday03 holiday03 = null, AllOfAccessHolidayDetailsDtoHoliday04 holiday04 = null, AllOfAccessHolidayDetailsDtoHoliday05 holiday05 = null, AllOfAccessHolidayDetailsDtoHoliday06 holiday06 = null, AllOfAccessHolidayDetailsDtoHoliday07 holiday07 = null, AllOfAccessHolidayDetailsDtoHoliday08 holiday08 = null, AllOfAccessHolidayDetailsDtoHoliday09 holiday09 = null, AllOfAccessHolidayDetailsDtoHoliday10 holiday10 = null, AllOfAccessHolidayDetailsDtoHoliday11 holiday11 = null, AllOfAccessHolidayDetailsDtoHoliday12 holiday12 = null, AllOfAccessHolidayDetailsDtoHoliday13 holiday13 = null, AllOfAccessHolidayDetailsDtoHoliday14 holiday14 = null, AllOfAccessHolidayDetailsDtoHoliday15 holiday15 = null, AllOfAccessHolidayDetailsDtoHoliday16 holiday16 = null, AllOfAccessHolidayDetailsDtoHoliday17 holiday17 = null, AllOfAccessHolidayDetailsDtoHoliday18 holiday18 = null, AllOfAccessHolidayDetailsDtoHoliday19 holiday19 = null, AllOfAccessHolidayDetailsDtoHoliday20 holiday20 = null, AllOfAccessHolidayDetailsDtoHoliday21 holiday21 = null, AllOfAccessHolidayDetailsDtoHoliday22 holiday22 = null, AllOfAccessHolidayDetailsDtoHoliday23 holiday23 = null, AllOfAccessHolidayDetailsDtoHoliday24 holiday24 = null, AllOfAccessHolidayDetailsDtoHoliday25 holiday25 = null, AllOfAccessHolidayDetailsDtoHoliday26 holiday26 = null, AllOfAccessHolidayDetailsDtoHoliday27 holiday27 = null, AllOfAccessHolidayDetailsDtoHoliday28 holiday28 = null, AllOfAccessHolidayDetailsDtoHoliday29 holiday29 = null, AllOfAccessHolidayDetailsDtoHoliday30 holiday30 = null)
        {
            // to ensure "id" is required (not null)
            if (id == null)
            {
                // Every parameter defaults to null, so a call that leaves out id fails here before
                // any other argument is looked at; a bare new AccessHolidayDetailsDto() therefore
                // always throws with this message.
                throw new InvalidDataException("id is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                // Id is assigned only after its null check has passed, but the property setter
                // itself does no checking, so the non-null state lasts only until some caller
                // assigns the property directly.
                this.Id = id;
            }
            // to ensure "code" is required (not null)
            if (code == null)
            {
                // Checks run in parameter order, so when both id and code are missing the message
                // names id; code is reported only when id was supplied.
                throw new InvalidDataException("code is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                // Only null is rejected, so an empty string is accepted here, and the same is true
                // for Id.
                this.Code = code;
            }
            // to ensure "holiday01" is required (not null)
            if (holiday01 == null)
            {
                // Example: new AccessHolidayDetailsDto("a", "b") sets Id and Code and then stops
                // here, because holiday01 and every later holiday parameter fell back to the
                // default null.
                throw new InvalidDataException("holiday01 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                // The argument reference is stored as given, so the caller and this object share
                // the same Holiday01 instance from here on.
                this.Holiday01 = holiday01;
            }
            // to ensure "holiday02" is required (not null)
            if (holiday02 == null)
            {
                // Reaching this line means id, code and holiday01 were all non-null. The exception
                // unwinds the constructor, so the partly filled object is never handed back to the
                // caller.
                throw new InvalidDataException("holiday02 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                // Each property is set right after its own check passes, so properties fill in the
                // same order in which the checks run.
                this.Holiday02 = holiday02;
            }
            // to ensure "holiday03" is required (not null)
            if (holiday03 == null)
            {
                // InvalidDataException comes from System.IO, which the using System.IO at the top
                // supplies; a caller that catches only ArgumentNullException will not catch it.
                throw new InvalidDataException("holiday03 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday03 = holiday03;
            }
            // to ensure "holiday04" is required (not null)
            if (holiday04 == null)
            {
                // With thirty-two optional parameters, named arguments such as holiday04: value
                // keep a call readable. Any name left out becomes null and ends at one of these
                // throws.
                throw new InvalidDataException("holiday04 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday04 = holiday04;
            }
            // to ensure "holiday05" is required (not null)
            if (holiday05 == null)
            {
                // The type has no parameterless constructor, so when Json.NET creates it during
                // deserialization it goes through this constructor; a payload without Holiday05
                // therefore fails here.
                throw new InvalidDataException("holiday05 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday05 = holiday05;
            }
            // to ensure "holiday06" is required (not null)
            if (holiday06 == null)
            {
                // The message uses the lowercase parameter name holiday06, while the property and
                // the serialized member are named Holiday06.
                throw new InvalidDataException("holiday06 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday06 = holiday06;
            }
            // to ensure "holiday07" is required (not null)
            if (holiday07 == null)
            {
                // Only nullness is tested. Identical values in several slots are accepted, and no
                // slot is compared with another.
                throw new InvalidDataException("holiday07 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday07 = holiday07;
            }
            // to ensure "holiday08" is required (not null)
            if (holiday08 == null)
            {
                // One failed check aborts the whole construction, so this constructor cannot
                // produce a record with only some slots filled.
                throw new InvalidDataException("holiday08 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday08 = holiday08;
            }
            // to ensure "holiday09" is required (not null)
            if (holiday09 == null)
            {
                // The contents of holiday09 are not examined; any non-null instance passes.
                throw new InvalidDataException("holiday09 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday09 = holiday09;
            }
            // to ensure "holiday10" is required (not null)
            if (holiday10 == null)
            {
                // Ten slots have been checked once this one passes, in addition to id and code.
                throw new InvalidDataException("holiday10 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday10 = holiday10;
            }
            // to ensure "holiday11" is required (not null)
            if (holiday11 == null)
            {
                throw new InvalidDataException("holiday11 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday11 = holiday11;
            }
            // to ensure "holiday12" is required (not null)
            if (holiday12 == null)
            {
                // Example: a call that supplies every argument except holiday12 passes thirteen
                // earlier checks (id, code and holiday01 to holiday11) and throws here.
                throw new InvalidDataException("holiday12 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday12 = holiday12;
            }
            // to ensure "holiday13" is required (not null)
            if (holiday13 == null)
            {
                throw new InvalidDataException("holiday13 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday13 = holiday13;
            }
            // to ensure "holiday14" is required (not null)
            if (holiday14 == null)
            {
                throw new InvalidDataException("holiday14 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday14 = holiday14;
            }
            // to ensure "holiday15" is required (not null)
            if (holiday15 == null)
            {
                // Holiday15 is the midpoint of the thirty slots; the pattern of check then assign
                // is the same for each of them.
                throw new InvalidDataException("holiday15 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday15 = holiday15;
            }
            // to ensure "holiday16" is required (not null)
            if (holiday16 == null)
            {
                throw new InvalidDataException("holiday16 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday16 = holiday16;
            }
            // to ensure "holiday17" is required (not null)
            if (holiday17 == null)
            {
                throw new InvalidDataException("holiday17 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday17 = holiday17;
            }
            // to ensure "holiday18" is required (not null)
            if (holiday18 == null)
            {
                throw new InvalidDataException("holiday18 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday18 = holiday18;
            }
            // to ensure "holiday19" is required (not null)
            if (holiday19 == null)
            {
                throw new InvalidDataException("holiday19 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday19 = holiday19;
            }
            // to ensure "holiday20" is required (not null)
            if (holiday20 == null)
            {
                // Twenty of the thirty holiday slots have been checked by the time this line can
                // run.
                throw new InvalidDataException("holiday20 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday20 = holiday20;
            }
            // to ensure "holiday21" is required (not null)
            if (holiday21 == null)
            {
                throw new InvalidDataException("holiday21 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday21 = holiday21;
            }
            // to ensure "holiday22" is required (not null)
            if (holiday22 == null)
            {
                throw new InvalidDataException("holiday22 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday22 = holiday22;
            }
            // to ensure "holiday23" is required (not null)
            if (holiday23 == null)
            {
                throw new InvalidDataException("holiday23 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday23 = holiday23;
            }
            // to ensure "holiday24" is required (not null)
            if (holiday24 == null)
            {
                throw new InvalidDataException("holiday24 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday24 = holiday24;
            }
            // to ensure "holiday25" is required (not null)
            if (holiday25 == null)
            {
                // Because each check raises its own message, the exception text always names
                // exactly one missing parameter, even when several are null.
                throw new InvalidDataException("holiday25 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday25 = holiday25;
            }
            // to ensure "holiday26" is required (not null)
            if (holiday26 == null)
            {
                throw new InvalidDataException("holiday26 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday26 = holiday26;
            }
            // to ensure "holiday27" is required (not null)
            if (holiday27 == null)
            {
                throw new InvalidDataException("holiday27 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday27 = holiday27;
            }
            // to ensure "holiday28" is required (not null)
            if (holiday28 == null)
            {
                throw new InvalidDataException("holiday28 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday28 = holiday28;
            }
            // to ensure "holiday29" is required (not null)
            if (holiday29 == null)
            {
                throw new InvalidDataException("holiday29 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                this.Holiday29 = holiday29;
            }
            // to ensure "holiday30" is required (not null)
            if (holiday30 == null)
            {
                // This is the last check. Reaching it means thirty-one values, id, code and
                // holiday01 to holiday29, were all non-null.
                throw new InvalidDataException("holiday30 is a required property for AccessHolidayDetailsDto and cannot be null");
            }
            else
            {
                // After this assignment every property holds a non-null value, and nothing else
                // runs, so the new instance is returned in that state.
                this.Holiday30 = holiday30;
            }
        }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name="Id", EmitDefaultValue=false)]
        public string Id { get; set; }

        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name="Code", EmitDefaultValue=false)]
        public string Code { get; set; }

        /// <summary>
        /// Gets or Sets Holiday01
        /// </summary>
        [DataMember(Name="Holiday01", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday01 Holiday01 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday02
        /// </summary>
        [DataMember(Name="Holiday02", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday02 Holiday02 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday03
        /// </summary>
        [DataMember(Name="Holiday03", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday03 Holiday03 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday04
        /// </summary>
        [DataMember(Name="Holiday04", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday04 Holiday04 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday05
        /// </summary>
        [DataMember(Name="Holiday05", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday05 Holiday05 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday06
        /// </summary>
        [DataMember(Name="Holiday06", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday06 Holiday06 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday07
        /// </summary>
        [DataMember(Name="Holiday07", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday07 Holiday07 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday08
        /// </summary>
        [DataMember(Name="Holiday08", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday08 Holiday08 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday09
        /// </summary>
        [DataMember(Name="Holiday09", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday09 Holiday09 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday10
        /// </summary>
        [DataMember(Name="Holiday10", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday10 Holiday10 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday11
        /// </summary>
        [DataMember(Name="Holiday11", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday11 Holiday11 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday12
        /// </summary>
        [DataMember(Name="Holiday12", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday12 Holiday12 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday13
        /// </summary>
        [DataMember(Name="Holiday13", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday13 Holiday13 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday14
        /// </summary>
        [DataMember(Name="Holiday14", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday14 Holiday14 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday15
        /// </summary>
        [DataMember(Name="Holiday15", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday15 Holiday15 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday16
        /// </summary>
        [DataMember(Name="Holiday16", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday16 Holiday16 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday17
        /// </summary>
        [DataMember(Name="Holiday17", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday17 Holiday17 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday18
        /// </summary>
        [DataMember(Name="Holiday18", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday18 Holiday18 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday19
        /// </summary>
        [DataMember(Name="Holiday19", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday19 Holiday19 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday20
        /// </summary>
        [DataMember(Name="Holiday20", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday20 Holiday20 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday21
        /// </summary>
        [DataMember(Name="Holiday21", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday21 Holiday21 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday22
        /// </summary>
        [DataMember(Name="Holiday22", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday22 Holiday22 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday23
        /// </summary>
        [DataMember(Name="Holiday23", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday23 Holiday23 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday24
        /// </summary>
        [DataMember(Name="Holiday24", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday24 Holiday24 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday25
        /// </summary>
        [DataMember(Name="Holiday25", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday25 Holiday25 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday26
        /// </summary>
        [DataMember(Name="Holiday26", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday26 Holiday26 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday27
        /// </summary>
        [DataMember(Name="Holiday27", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday27 Holiday27 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday28
        /// </summary>
        [DataMember(Name="Holiday28", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday28 Holiday28 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday29
        /// </summary>
        [DataMember(Name="Holiday29", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday29 Holiday29 { get; set; }

        /// <summary>
        /// Gets or Sets Holiday30
        /// </summary>
        [DataMember(Name="Holiday30", EmitDefaultValue=false)]
        public AllOfAccessHolidayDetailsDtoHoliday30 Holiday30 { get; set; }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds a multi-line, human-readable dump with one line per property, in declaration
            // order.
            var sb = new StringBuilder();
            // The header and the closing brace frame the property lines, and each property line is
            // indented by two spaces.
            sb.Append("class AccessHolidayDetailsDto {\n");
            // StringBuilder.Append with a null string appends nothing, so a null Id prints as "
            // Id: " followed directly by the newline.
            sb.Append("  Id: ").Append(Id).Append("\n");
            // A null Code and an empty Code produce the same line, so this output cannot tell them
            // apart.
            sb.Append("  Code: ").Append(Code).Append("\n");
            // Appending an object calls that object's own ToString, so what appears after
            // "Holiday01: " depends on the holiday type. Any newlines in that text are not
            // indented further here.
            sb.Append("  Holiday01: ").Append(Holiday01).Append("\n");
            sb.Append("  Holiday02: ").Append(Holiday02).Append("\n");
            sb.Append("  Holiday03: ").Append(Holiday03).Append("\n");
            sb.Append("  Holiday04: ").Append(Holiday04).Append("\n");
            sb.Append("  Holiday05: ").Append(Holiday05).Append("\n");
            sb.Append("  Holiday06: ").Append(Holiday06).Append("\n");
            sb.Append("  Holiday07: ").Append(Holiday07).Append("\n");
            sb.Append("  Holiday08: ").Append(Holiday08).Append("\n");
            sb.Append("  Holiday09: ").Append(Holiday09).Append("\n");
            sb.Append("  Holiday10: ").Append(Holiday10).Append("\n");
            sb.Append("  Holiday11: ").Append(Holiday11).Append("\n");
            sb.Append("  Holiday12: ").Append(Holiday12).Append("\n");
            sb.Append("  Holiday13: ").Append(Holiday13).Append("\n");
            sb.Append("  Holiday14: ").Append(Holiday14).Append("\n");
            sb.Append("  Holiday15: ").Append(Holiday15).Append("\n");
            sb.Append("  Holiday16: ").Append(Holiday16).Append("\n");
            sb.Append("  Holiday17: ").Append(Holiday17).Append("\n");
            sb.Append("  Holiday18: ").Append(Holiday18).Append("\n");
            sb.Append("  Holiday19: ").Append(Holiday19).Append("\n");
            sb.Append("  Holiday20: ").Append(Holiday20).Append("\n");
            sb.Append("  Holiday21: ").Append(Holiday21).Append("\n");
            sb.Append("  Holiday22: ").Append(Holiday22).Append("\n");
            sb.Append("  Holiday23: ").Append(Holiday23).Append("\n");
            sb.Append("  Holiday24: ").Append(Holiday24).Append("\n");
            sb.Append("  Holiday25: ").Append(Holiday25).Append("\n");
            sb.Append("  Holiday26: ").Append(Holiday26).Append("\n");
            sb.Append("  Holiday27: ").Append(Holiday27).Append("\n");
            sb.Append("  Holiday28: ").Append(Holiday28).Append("\n");
            sb.Append("  Holiday29: ").Append(Holiday29).Append("\n");
            // The last holiday line ends with "\n" like all the others, so the closing brace
            // starts on its own line.
            sb.Append("  Holiday30: ").Append(Holiday30).Append("\n");
            // The result ends with a trailing newline after the brace.
            sb.Append("}\n");
            // A new string is built on every call; nothing is cached between calls.
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Json.NET honours the DataContract and DataMember attributes. Only the annotated
            // properties are written, under the names given there, and EmitDefaultValue=false
            // leaves out members that are null. Indented formatting spreads the output over
            // several lines.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The as cast yields null both for a null argument and for an object of another type,
            // and the typed overload turns that null into false. Instances of a subclass pass the
            // cast.
            return this.Equals(input as AccessHolidayDetailsDto);
        }

        /// <summary>
        /// Returns true if AccessHolidayDetailsDto instances are equal
        /// </summary>
        /// <param name="input">Instance of AccessHolidayDetailsDto to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(AccessHolidayDetailsDto input)
        {
            // A null argument is unequal. Comparing an instance with itself is not special-cased,
            // so it still walks every property below.
            if (input == null)
                return false;

            // Each group is true when both references are equal, including both null, or when this
            // side is non-null and its Equals accepts the other side. If this side is null and the
            // other is not, both branches fail. The && chain stops at the first mismatching
            // property, checked in the order Id, Code, Holiday01 to Holiday30. For Id and Code, ==
            // on strings already compares contents.
            return 
                (
                    this.Id == input.Id ||
                    (this.Id != null &&
                    this.Id.Equals(input.Id))
                ) && 
                (
                    this.Code == input.Code ||
                    (this.Code != null &&
                    this.Code.Equals(input.Code))
                ) && 
                (
                    this.Holiday01 == input.Holiday01 ||
                    (this.Holiday01 != null &&
                    this.Holiday01.Equals(input.Holiday01))
                ) && 
                (
                    this.Holiday02 == input.Holiday02 ||
                    (this.Holiday02 != null &&
                    this.Holiday02.Equals(input.Holiday02))
                ) && 
                (
                    this.Holiday03 == input.Holiday03 ||
                    (this.Holiday03 != null &&
                    this.Holiday03.Equals(input.Holiday03))
                ) && 
                (
                    this.Holiday04 == input.Holiday04 ||
                    (this.Holiday04 != null &&
                    this.Holiday04.Equals(input.Holiday04))
                ) && 
                (
                    this.Holiday05 == input.Holiday05 ||
                    (this.Holiday05 != null &&
                    this.Holiday05.Equals(input.Holiday05))
                ) && 
                (
                    this.Holiday06 == input.Holiday06 ||
                    (this.Holiday06 != null &&
                    this.Holiday06.Equals(input.Holiday06))
                ) && 
                (
                    this.Holiday07 == input.Holiday07 ||
                    (this.Holiday07 != null &&
                    this.Holiday07.Equals(input.Holiday07))
                ) && 
                (
                    this.Holiday08 == input.Holiday08 ||
                    (this.Holiday08 != null &&
                    this.Holiday08.Equals(input.Holiday08))
                ) && 
                (
                    this.Holiday09 == input.Holiday09 ||
                    (this.Holiday09 != null &&
                    this.Holiday09.Equals(input.Holiday09))
                ) && 
                (
                    this.Holiday10 == input.Holiday10 ||
                    (this.Holiday10 != null &&
                    this.Holiday10.Equals(input.Holiday10))
                ) && 
                (
                    this.Holiday11 == input.Holiday11 ||
                    (this.Holiday11 != null &&
                    this.Holiday11.Equals(input.Holiday11))
                ) && 
                (
                    this.Holiday12 == input.Holiday12 ||
                    (this.Holiday12 != null &&
                    this.Holiday12.Equals(input.Holiday12))
                ) && 
                (
                    this.Holiday13 == input.Holiday13 ||
                    (this.Holiday13 != null &&
                    this.Holiday13.Equals(input.Holiday13))
                ) && 
                (
                    this.Holiday14 == input.Holiday14 ||
                    (this.Holiday14 != null &&
                    this.Holiday14.Equals(input.Holiday14))
                ) && 
                (
                    this.Holiday15 == input.Holiday15 ||
                    (this.Holiday15 != null &&
                    this.Holiday15.Equals(input.Holiday15))
                ) && 
                (
                    this.Holiday16 == input.Holiday16 ||
                    (this.Holiday16 != null &&
                    this.Holiday16.Equals(input.Holiday16))
                ) && 
                (
                    this.Holiday17 == input.Holiday17 ||
                    (this.Holiday17 != null &&
                    this.Holiday17.Equals(input.Holiday17))
                ) && 
                (
                    this.Holiday18 == input.Holiday18 ||
                    (this.Holiday18 != null &&
                    this.Holiday18.Equals(input.Holiday18))
                ) && 
                (
                    this.Holiday19 == input.Holiday19 ||
                    (this.Holiday19 != null &&
                    this.Holiday19.Equals(input.Holiday19))
                ) && 
                (
                    this.Holiday20 == input.Holiday20 ||
                    (this.Holiday20 != null &&
                    this.Holiday20.Equals(input.Holiday20))
                ) && 
                (
                    this.Holiday21 == input.Holiday21 ||
                    (this.Holiday21 != null &&
                    this.Holiday21.Equals(input.Holiday21))
                ) && 
                (
                    this.Holiday22 == input.Holiday22 ||
                    (this.Holiday22 != null &&
                    this.Holiday22.Equals(input.Holiday22))
                ) && 
                (
                    this.Holiday23 == input.Holiday23 ||
                    (this.Holiday23 != null &&
                    this.Holiday23.Equals(input.Holiday23))
                ) && 
                (
                    this.Holiday24 == input.Holiday24 ||
                    (this.Holiday24 != null &&
                    this.Holiday24.Equals(input.Holiday24))
                ) && 
                (
                    this.Holiday25 == input.Holiday25 ||
                    (this.Holiday25 != null &&
                    this.Holiday25.Equals(input.Holiday25))
                ) && 
                (
                    this.Holiday26 == input.Holiday26 ||
                    (this.Holiday26 != null &&
                    this.Holiday26.Equals(input.Holiday26))
                ) && 
                (
                    this.Holiday27 == input.Holiday27 ||
                    (this.Holiday27 != null &&
                    this.Holiday27.Equals(input.Holiday27))
                ) && 
                (
                    this.Holiday28 == input.Holiday28 ||
                    (this.Holiday28 != null &&
                    this.Holiday28.Equals(input.Holiday28))
                ) && 
                (
                    this.Holiday29 == input.Holiday29 ||
                    (this.Holiday29 != null &&
                    this.Holiday29.Equals(input.Holiday29))
                ) && 
                (
                    this.Holiday30 == input.Holiday30 ||
                    (this.Holiday30 != null &&
                    this.Holiday30.Equals(input.Holiday30))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // In an unchecked block the repeated multiply-and-add wraps around on int overflow
            // instead of throwing, even if the project builds with overflow checking on.
            unchecked // Overflow is fine, just wrap
            {
                // 41 is the seed and 59 the multiplier for each step. An instance whose properties
                // are all null hashes to 41. With only Id set, to a string whose hash is h, the
                // result is 41 * 59 + h = 2419 + h.
                var hashCode = 41;
                // Suitable nullity checks etc, of course :)
                    if (this.Id != null)
                    hashCode = hashCode * 59 + this.Id.GetHashCode();
                    // A null property is skipped rather than mixed in as a constant, so collisions
                    // can occur. Example: Id null with Code hashing to c gives 2419 + c, the same
                    // value as Id hashing to c with Code null. Equals still tells such instances
                    // apart.
                    if (this.Code != null)
                    hashCode = hashCode * 59 + this.Code.GetHashCode();
                    // The slot's contribution comes from the holiday type's own GetHashCode, so
                    // this hash agrees with Equals only as far as that type's two methods agree
                    // with each other.
                    if (this.Holiday01 != null)
                    hashCode = hashCode * 59 + this.Holiday01.GetHashCode();
                    // Every step multiplies the running value by 59 before adding, so position
                    // matters: swapping the values of Holiday01 and Holiday02 generally changes
                    // the result.
                    if (this.Holiday02 != null)
                    hashCode = hashCode * 59 + this.Holiday02.GetHashCode();
                    if (this.Holiday03 != null)
                    hashCode = hashCode * 59 + this.Holiday03.GetHashCode();
                    if (this.Holiday04 != null)
                    hashCode = hashCode * 59 + this.Holiday04.GetHashCode();
                    if (this.Holiday05 != null)
                    hashCode = hashCode * 59 + this.Holiday05.GetHashCode();
                    if (this.Holiday06 != null)
                    hashCode = hashCode * 59 + this.Holiday06.GetHashCode();
                    if (this.Holiday07 != null)
                    hashCode = hashCode * 59 + this.Holiday07.GetHashCode();
                    if (this.Holiday08 != null)
                    hashCode = hashCode * 59 + this.Holiday08.GetHashCode();
                    if (this.Holiday09 != null)
                    hashCode = hashCode * 59 + this.Holiday09.GetHashCode();
                    if (this.Holiday10 != null)
                    hashCode = hashCode * 59 + this.Holiday10.GetHashCode();
                    if (this.Holiday11 != null)
                    hashCode = hashCode * 59 + this.Holiday11.GetHashCode();
                    // The holiday terms fold in one after another in the same order that Equals
                    // compares them.
                    if (this.Holiday12 != null)
                    hashCode = hashCode * 59 + this.Holiday12.GetHashCode();
                    if (this.Holiday13 != null)
                    hashCode = hashCode * 59 + this.Holiday13.GetHashCode();
                    if (this.Holiday14 != null)
                    hashCode = hashCode * 59 + this.Holiday14.GetHashCode();
                    if (this.Holiday15 != null)
                    hashCode = hashCode * 59 + this.Holiday15.GetHashCode();
                    if (this.Holiday16 != null)
                    hashCode = hashCode * 59 + this.Holiday16.GetHashCode();
                    if (this.Holiday17 != null)
                    hashCode = hashCode * 59 + this.Holiday17.GetHashCode();
                    if (this.Holiday18 != null)
                    hashCode = hashCode * 59 + this.Holiday18.GetHashCode();
                    if (this.Holiday19 != null)
                    hashCode = hashCode * 59 + this.Holiday19.GetHashCode();
                    if (this.Holiday20 != null)
                    hashCode = hashCode * 59 + this.Holiday20.GetHashCode();
                    if (this.Holiday21 != null)
                    hashCode = hashCode * 59 + this.Holiday21.GetHashCode();
                    if (this.Holiday22 != null)
                    hashCode = hashCode * 59 + this.Holiday22.GetHashCode();
                    if (this.Holiday23 != null)
                    hashCode = hashCode * 59 + this.Holiday23.GetHashCode();
                    if (this.Holiday24 != null)
                    hashCode = hashCode * 59 + this.Holiday24.GetHashCode();
                    if (this.Holiday25 != null)
                    hashCode = hashCode * 59 + this.Holiday25.GetHashCode();
                    if (this.Holiday26 != null)
                    hashCode = hashCode * 59 + this.Holiday26.GetHashCode();
                    if (this.Holiday27 != null)
                    hashCode = hashCode * 59 + this.Holiday27.GetHashCode();
                    if (this.Holiday28 != null)
                    hashCode = hashCode * 59 + this.Holiday28.GetHashCode();
                    if (this.Holiday29 != null)
                    hashCode = hashCode * 59 + this.Holiday29.GetHashCode();
                    // Holiday30 is the last term, so its hash is the only one added without a
                    // further multiplication by 59.
                    if (this.Holiday30 != null)
                    hashCode = hashCode * 59 + this.Holiday30.GetHashCode();
                // The setters are public, so changing any property after the instance has been
                // placed in a hash-based collection changes this value, and lookups for that
                // instance will no longer find it.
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
            // The method yields an empty sequence, so DataAnnotations validation reports no
            // object-level errors. A property set to null after construction is not flagged here;
            // only the constructor checks for null.
            yield break;
        }
    }
}
