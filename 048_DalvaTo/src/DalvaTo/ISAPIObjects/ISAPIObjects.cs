/*
 * Declares the JSON shapes exchanged with the device's ISAPI interface, bound by Newtonsoft.Json.
 * Json.NET reads and writes these internal members only because each one carries a JsonProperty
 * attribute. Configuration bodies (multi-card groups, group validity periods, alarm outputs), user
 * and face-library records, delete conditions, reply status bodies and pushed event payloads each
 * nest their inner objects as child classes that mirror the JSON nesting. The Required settings
 * decide which keys must be present: Always demands a non-null value both when reading and when
 * writing, AllowNull demands the key but accepts null, and Default leaves the key optional. Only a
 * few types carry logic: text summaries for periods and responses, helpers that build delete
 * requests, and an MD5 digest of a user record.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
// ReSharper disable InconsistentNaming
// ReSharper disable MemberHidesStaticFromOuterClass

namespace DalvaTo.ISAPIObjects
{
    /// <summary>
    /// Wraps the body under the top-level MultiCardCfg key. The nesting runs MultiCardCfg, then a
    /// GroupCfg array, then a GroupCombination array inside each group, so every group holds its
    /// own list of combinations.
    /// </summary>
    internal class MCFGRoot
    {
        [JsonProperty("MultiCardCfg")]
        internal MCFGInternal MultiCardCfg { get; set; }

        internal class MCFGInternal
        {
            [JsonProperty("enable")]
            internal bool Enabled { get; set; }

            /// <summary>
            /// Held as a byte, so a JSON value outside 0–255 makes deserialization fail instead of
            /// wrapping around.
            /// </summary>
            [JsonProperty("swipeIntervalTimeout")]
            internal byte SwipeIntervalTimeout { get; set; }

            [JsonProperty("GroupCfg")]
            internal GroupCfgInternal[] GroupCfg { get; set; }

            internal class GroupCfgInternal
            {
                [JsonProperty("id")]
                internal int Id { get; set; }

                [JsonProperty("enable")]
                internal bool Enabled { get; set; }

                [JsonProperty("enableOfflineVerifyMode")]
                internal bool OfflineVerifyModeEnabled { get; set; }

                [JsonProperty("templateNo")]
                internal uint TemplateNo { get; set; }

                [JsonProperty("GroupCombination")]
                internal GroupCombInternal[] GroupCombination { get; set; }

                /// <summary>
                /// One member slot of a group's combination; the two constructors let both Json.NET
                /// and code build it.
                /// </summary>
                internal class GroupCombInternal
                {
                    [JsonProperty("enable")]
                    internal bool Enabled { get; set;  }
                    [JsonProperty("memberNum")]
                    internal byte MemberCount { get; set; }
                    [JsonProperty("sequenceNo")]
                    internal byte SequenceNumber { get; set; }
                    [JsonProperty("groupNo")]
                    internal ushort GroupNumber { get; set; }

                    /// <summary>
                    /// The JsonConstructor attribute makes Json.NET pick this zeroing constructor
                    /// over the four-argument one and then fill whichever properties the JSON
                    /// carries, so absent keys stay false or 0.
                    /// </summary>
                    [JsonConstructor]
                    internal GroupCombInternal()
                    {
                        Enabled = false;
                        MemberCount = 0;
                        SequenceNumber = 0;
                        GroupNumber = 0;
                    }

                    /// <summary>
                    /// Builds a combination in code. For example, (true, 2, 1, 5) gives an enabled
                    /// entry with member count 2, sequence 1 and group 5. The arguments go straight
                    /// to the properties without range checks.
                    /// </summary>
                    internal GroupCombInternal(bool enabled, byte membersCount, byte sequenceNumber, ushort groupNumber)
                    {
                        Enabled = enabled;
                        MemberCount = membersCount;
                        SequenceNumber = sequenceNumber;
                        GroupNumber = groupNumber;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Body under the GroupCfg key: a group's enable flag, its name and a validity window that can
    /// be switched off.
    /// </summary>
    internal class GroupCfgRoot
    {
        [JsonProperty("GroupCfg")]
        internal CfgInternal Cfg { get; set; }

        internal class CfgInternal
        {
            [JsonProperty("enable")]
            internal bool Enabled { get; set; }

            [JsonProperty("ValidPeriodCfg")]
            internal PeriodInternal Period { get; set; }

            [JsonProperty("groupName")]
            internal string GroupName { get; set;  }

            internal class PeriodInternal
            {
                [JsonProperty("enable")]
                internal bool Enabled { get; set; }

                [JsonProperty("beginTime")]
                internal DateTime BeginTime { get; set; }

                [JsonProperty("endTime")]
                internal DateTime EndTime { get; set; }

                /// <summary>
                /// Starts disabled with both ends at SDKConsts.SDK_DATE_TIME_MIN, a state that
                /// ToString renders as an empty string.
                /// </summary>
                internal PeriodInternal()
                {
                    Enabled = false;
                    BeginTime = SDKConsts.SDK_DATE_TIME_MIN;
                    EndTime = SDKConsts.SDK_DATE_TIME_MIN;
                }

                /// <summary>
                /// Because of the JsonConstructor attribute, Json.NET uses this constructor rather
                /// than the parameterless one when reading.
                /// </summary>
                [JsonConstructor]
                internal PeriodInternal(bool enabled, DateTime begin, DateTime end)
                {
                    Enabled = enabled;
                    BeginTime = begin;
                    EndTime = end;
                }

                /// <summary>
                /// Formats an enabled window's begin and end with
                /// NET_DVR_TIME_EX.CORE_DATE_TIME_FORMAT and joins them with "+", giving
                /// "&lt;begin&gt;+&lt;end&gt;". A disabled window yields an empty string whatever
                /// its times hold.
                /// </summary>
                public override string ToString()
                {
                    return Enabled ? string.Join("+", BeginTime.ToString(NET_DVR_TIME_EX.CORE_DATE_TIME_FORMAT),
                        EndTime.ToString(NET_DVR_TIME_EX.CORE_DATE_TIME_FORMAT)) : string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// The body sits under the AlarmOutCfg key, which must be present and non-null both when
    /// reading and when writing.
    /// </summary>
    internal class AlarmOutInternal
    {
        [JsonProperty("AlarmOutCfg", Required = Required.Always)]
        internal AlarmOutCfg OutCfg { get; set;  }

        internal class AlarmOutCfg
        {
            [JsonProperty("name")]
            internal string Name { get; set; }
            [JsonProperty("delay")]
            internal int Delay { get; set; }

            /// <summary>
            /// The parameter names match the JSON keys name and delay, so Json.NET passes those
            /// values in through this constructor. A missing key reaches it as null or 0.
            /// </summary>
            [JsonConstructor]
            internal AlarmOutCfg(string name, int delay)
            {
                Name = name;
                Delay = delay;
            }
        }
    }

    /// <summary>
    /// Validity window of a user record: enable, beginTime and endTime must all be present and
    /// non-null, while timeType may be left out.
    /// </summary>
    internal class Valid
    {
        [JsonProperty("enable", Required = Required.Always)]
        internal bool Enable { get; set; }

        [JsonProperty("beginTime", Required = Required.Always)]
        internal DateTime Begin { get; set; }

        [JsonProperty("endTime", Required = Required.Always)]
        internal DateTime End { get; set; }

        [JsonProperty("timeType", Required = Required.Default)]
        internal string TimeType { get; set; }
    }

    /// <summary>
    /// One door's plan entry in a user record. Both keys are optional, and the nullable door number
    /// stays null when the JSON omits it.
    /// </summary>
    internal class Rightplan
    {
        [JsonProperty("doorNo", Required = Required.Default)]
        internal int? DoorNumber { get; set; }

        [JsonProperty("planTemplateNo", Required = Required.Default)]
        internal string TemplateNumbers { get; set; }
    }

    /// <summary>
    /// Status body of a device reply, with an optional AdditionalErr block that lists a status for
    /// each item.
    /// </summary>
    internal class ResponseStatus
    {
        [JsonProperty("requestURL")]
        internal string RequestURL { get; set; }

        /// <summary>
        /// StatusCodes is an enum, so Json.NET accepts either a member name or a number for this
        /// key.
        /// </summary>
        [JsonProperty("statusCode")]
        internal StatusCodes StatusCode { get; set; }

        [JsonProperty("statusString")]
        internal string StatusString { get; set; }

        [JsonProperty("subStatusCode")]
        internal string SubStatusCode { get; set; }

        [JsonProperty("errorCode")]
        internal int ErrorCode { get; set; }

        [JsonProperty("errorMsg")]
        internal string ErrorMessage { get; set; }

        [JsonProperty("id")]
        internal int ID { get; set; }

        [JsonProperty("AdditionalErr")]
        internal AdditionalErrorInternal AdditionalError { get; set; }

        /// <summary>
        /// Always writes the status line. The error part is added only when ErrorCode is above 0,
        /// and the AdditionalErr note only inside that branch. For example, ErrorCode 0 gives just
        /// the Response part even when AdditionalError is set. A positive code with AdditionalError
        /// set appends both the error and "; AddError present!".
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendFormat("Response: {0} ({1}/{2})", StatusCode, StatusString, SubStatusCode);
            if (this.ErrorCode > 0)
            {
                builder.AppendFormat("; Error: {0} ({1})", this.ErrorCode, this.ErrorMessage);
                if (this.AdditionalError != null)
                {
                    builder.Append("; AddError present!");
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Each StatusList entry wraps one Status object that repeats the top-level status fields
        /// for a single item, identified by id.
        /// </summary>
        internal class AdditionalErrorInternal
        {
            [JsonProperty("StatusList")]
            internal StatusListInternal[] StatusList { get; set; }

            internal class StatusListInternal
            {
                [JsonProperty("Status")]
                internal StatusInternal Status { get; set; }

                internal class StatusInternal
                {
                    [JsonProperty("id")]
                    internal int ID { get; set; }

                    [JsonProperty("statusCode")]
                    internal StatusCodes StatusCode { get; set; }

                    [JsonProperty("statusString")]
                    internal string StatusString { get; set; }

                    [JsonProperty("subStatusCode")]
                    internal string SubStatusCode { get; set; }

                    [JsonProperty("errorCode")]
                    internal int ErrorCode { get; set; }

                    [JsonProperty("errorMsg")]
                    internal string ErrorMessage { get; set; }
                }
            }
        }
    }

    /// <summary>
    /// Common envelope of a pushed alarm event; the fixed keys map to the properties below.
    /// </summary>
    internal class ISAPIAlarmEvent
    {
        [JsonProperty("ipAddress")]
        internal string DeviceIP { get; set; }
        [JsonProperty("portNo")]
        internal int DevicePort { get; set; }
        [JsonProperty("channelID")]
        internal int ChannelID { get; set; }
        [JsonProperty("dateTime")]
        internal DateTime EventDateTime { get; set; }
        [JsonProperty("activePostCount")]
        internal int ActivePostCount { get; set; }
        [JsonProperty("eventType")]
        internal string EventType { get; set; }
        [JsonProperty("eventState")]
        internal string EventState { get; set; }
        [JsonProperty("eventDescription")]
        internal string EventDescription { get; set; }

        /// <summary>
        /// JsonExtensionData collects every JSON key that matches no property above, keyed by its
        /// JSON name, so event-specific blocks are kept as raw JTokens. When the object is written
        /// back, these entries are emitted again as ordinary keys.
        /// </summary>
        [JsonExtensionData]
        internal Dictionary<string, JToken> SpecificEventData { get; set; }
    }

    internal class RegionCoordinates
    {
        [JsonProperty("positionX")]
        internal int X { get; set; }
        [JsonProperty("positionY")]
        internal int Y { get; set; }
    }

    /// <summary>
    /// Temperature block of a face measurement event. Binding goes by the JsonProperty strings, so
    /// they must match the device's keys exactly, whatever the C# property names are.
    /// </summary>
    internal class FaceTemperatureMeasurementData
    {
        [JsonProperty("deviceName")]
        internal string DeviceName { get; set; }

        [JsonProperty("serialNo")]
        internal int DeviceSerial { get; set; }

        [JsonProperty("thermometryUnit")]
        internal string ThermometryUnit { get; set; }

        [JsonProperty("currTemperature")]
        internal float Temperature { get; set; }

        [JsonProperty("isAbnomalTemperature")]
        internal bool IsAbnormal { get; set; }

        [JsonProperty("RegionCoordinates")]
        internal RegionCoordinates Coordinates { get; set; }

        [JsonProperty("mask")]
        internal string Mask { get; set; }

        [JsonProperty("picturesNumber")]
        internal int PicturesCount { get; set; }
    }

    /// <summary>
    /// Access-control event detail. The enum-typed fields (major type, card type, reader kind)
    /// accept either numbers or member names, as Json.NET allows for enums.
    /// </summary>
    internal class AccessControllerEventData
    {
        [JsonProperty("deviceName")]
        internal string DeviceName { get; set; }

        [JsonProperty("majorEventType")]
        internal SDKLogMajorTypesEnum MajorEventType { get; set; }

        [JsonProperty("subEventType")]
        internal uint SubEventType { get; set; }

        [JsonProperty("cardNo")]
        internal string Card { get; set; }

        [JsonProperty("cardType")]
        internal CardTypesEnum CardType { get; set; }

        [JsonProperty("name")]
        internal string EmployeeName { get; set; }

        [JsonProperty("reportChannel")]
        internal int ReportChannel { get; set; }

        [JsonProperty("cardReaderKind")]
        internal CardReaderTypesEnum CardReaderKind { get; set; }

        [JsonProperty("cardReaderNo")]
        internal uint CardReaderNumber { get; set; }

        [JsonProperty("verifyNo")]
        internal int VerifyNumber { get; set; }

        [JsonProperty("employeeNoString")]
        internal string EmployeeNumber { get; set; }

        [JsonProperty("doorNo")]
        internal uint DoorNumber { get; set; }

        [JsonProperty("serialNo")]
        internal int DeviceSerial { get; set; }

        [JsonProperty("currentVerifyMode")]
        internal string CurrentVerifyMode { get; set; }

        [JsonProperty("currentEvent")]
        internal bool IsCurrentEvent { get; set; }

        [JsonProperty("thermometryUnit")]
        internal string ThermometryUnit { get; set; }

        [JsonProperty("currTemperature")]
        internal float Temperature { get; set; }

        /// <summary>
        /// This internal property has no JsonProperty attribute, so Json.NET neither fills nor
        /// writes it. It stays 0 unless code sets it.
        /// </summary>
        internal int BodyMaxTemperatureValue { get; set; }

        [JsonProperty("isAbnomalTemperature")]
        internal bool IsAbnormal { get; set; }

        [JsonProperty("RegionCoordinates")]
        internal RegionCoordinates Coordinates { get; set; }

        [JsonProperty("mask")]
        internal string Mask { get; set; }

        [JsonProperty("frontSerialNo")]
        internal int FrontSerialNumber { get; set; }

        [JsonProperty("attendanceStatus")]
        internal string AttendanceStatus { get; set; }

        [JsonProperty("statusValue")]
        internal int StatusValue { get; set; }

        [JsonProperty("picturesNumber")]
        internal int PicturesNumber { get; set; }
    }

    /// <summary>
    /// Face-library record key: faceLibType, FDID and FPID must all be present and non-null when
    /// reading or writing.
    /// </summary>
    internal class FDLibRecordHeader
    {
        [JsonProperty("faceLibType", Required = Required.Always)]
        internal string FaceLibType { get; set; }
        [JsonProperty("FDID", Required = Required.Always)]
        internal string FaceLibraryID { get; set; }
        [JsonProperty("FPID", Required = Required.Always)]
        internal string Employee { get; set; }
    }

    internal class FDLibDeleteHeader
    {
        [JsonProperty("FPID", Required = Required.Always)]
        internal FPID[] Employees { get; set; }

        /// <summary>
        /// Wraps each given id in its own FPID object, so ("7", "9") serializes as FPID:
        /// [{"value":"7"},{"value":"9"}]. No arguments give an empty array, and a null array throws
        /// from Select.
        /// </summary>
        internal FDLibDeleteHeader(params string[] employees)
        {
            Employees = employees.Select(e => new FPID{Employee = e}).ToArray();
        }

        internal class FPID
        {
            [JsonProperty("value", Required = Required.Always)]
            internal string Employee { get; set; }
        }
    }

    /// <summary>
    /// The body sits under the UserInfo key and carries one person record.
    /// </summary>
    internal class UserInfoRecordInternal
    {
        [JsonProperty("UserInfo", Required = Required.Always)]
        internal Userinfo Record { get; set; }

        internal class Userinfo
        {
            [JsonProperty("employeeNo", Required = Required.Always)]
            internal string Employee { get; set; }

            [JsonProperty("name", Required = Required.Always)]
            internal string PersonName { get; set; }

            [JsonProperty("userType", Required = Required.Always)]
            internal string PersonType { get; set; }

            [JsonProperty("Valid", Required = Required.Always)]
            internal Valid ValidPeriod { get; set; }
            
            /// <summary>
            /// Under AllowNull, the belongGroup key must be present but may be null; the same holds
            /// for doorRight below.
            /// </summary>
            [JsonProperty("belongGroup", Required = Required.AllowNull)]
            internal string Groups { get; set; }

            [JsonProperty("password", Required = Required.Default)]
            internal string Password { get; set; }

            [JsonProperty("doorRight", Required = Required.AllowNull)]
            internal string AvaliableDoors { get; set; }

            [JsonProperty("RightPlan", Required = Required.Default)]
            internal Rightplan[] Rights { get; set; }

            [JsonProperty("userVerifyMode", Required = Required.Default)]
            internal string VerifyMode { get; set; }

            /// <summary>
            /// Nullable so that an absent checkUser key reads back as null rather than false.
            /// </summary>
            [JsonProperty("checkUser", Required = Required.Default)]
            internal bool? Check { get; set; }

            [JsonProperty("Message", Required = Required.Default)]
            internal string Message { get; set; }            

            /// <summary>
            /// Serializes this record with fixed settings, encodes the text as UTF-8 and returns
            /// its 16-byte MD5 digest, so records with equal field values give equal digests.
            /// Indented formatting and Unspecified zone handling shape the hashed text, so changing
            /// them, or the order or attributes of the properties, changes every digest.
            /// Unspecified writes dates without an offset, so a value's Kind does not alter the
            /// digest.
            /// </summary>
            internal byte[] CalcHash()
            {
                return MD5.Create()
                    .ComputeHash(
                        Encoding.UTF8.GetBytes(
                            JsonConvert.SerializeObject(
                                this, new JsonSerializerSettings
                                {
                                    DateTimeZoneHandling = DateTimeZoneHandling.Unspecified,
                                    Formatting = Formatting.Indented
                                })));
            }
        }
    }

    /// <summary>
    /// Delete condition body naming the employees whose user records are removed.
    /// </summary>
    internal class UserInfoDelCondInternal
    {
        [JsonProperty("UserInfoDelCond", Required = Required.Always)]
        internal Userinfodelcond Condition { get; set;  }

        /// <summary>
        /// Builds a condition for exactly one employee, serialized as
        /// {"UserInfoDelCond":{"EmployeeNoList":[{"employeeNo":&lt;employee&gt;}]}}. A null
        /// employee passes through here but fails the Required.Always check when the body is
        /// written.
        /// </summary>
        internal UserInfoDelCondInternal(string employee)
        {
            var userInfoDetailCondition = new Userinfodelcond() 
            { 
                Employees = new []
                {
                    new Userinfodelcond.Employee { Number = employee }
                }
            };
            Condition = userInfoDetailCondition;
        }

        internal class Userinfodelcond
        {
            [JsonProperty("EmployeeNoList", Required = Required.Always)]
            internal Employee[] Employees { get; set; }

            internal class Employee
            {
                [JsonProperty("employeeNo", Required = Required.Always)]
                internal string Number { get; set; }
            }
        }
    }
}
