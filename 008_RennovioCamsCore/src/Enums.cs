/*
 * Declares the shared enumerations and a few delegate signatures used across the core library,
 * mostly plain state and option codes plus several [Flags] bit sets. AlarmType packs alarm kinds
 * into category ranges of one 64-bit value, and gives each range a mask member for testing a whole
 * category at once. Many enums start at 1, so their default value of zero matches no named member.
 * Those that start at 0 make their first member the default.
 */
using System;


namespace Rennovio.Cams.Core{
	/// <summary>
	/// Numbering starts at 1, so the later members run 2 to 8, and default(AcknowledgementType) is
	/// the unnamed value 0.
	/// </summary>
	public enum AcknowledgementType {CamsClient = 1, SdkClient, ControllerAndClientModeAck, AutoAck, AutoAckedClient, DeviceInput, DeviceInputClientAck, EventDeactivated};
	public enum ActionToIsolate {Camera, Device, Email, Alarm};
	public enum AlarmProximity {AlarmedZone, ProximityZone};
    /// <summary>
    /// Bits are grouped by category: bits 0-7 are zone alarms, 8-19 sensor, 20-31 system, 32-33
    /// external, 34-35 mobile and 36-39 redundancy group. Each group has a mask member covering its
    /// whole range.
    /// </summary>
    [Flags]
    public enum AlarmType : long
    {
        /// <summary>
        /// Zero sets no bits, so HasFlag(Unknown) returns true for every value; test for it with
        /// equality instead.
        /// </summary>
        Unknown = 0x0L,
        Intrusion = 0x1L,
        /// <summary>
        /// Test a category with (value &amp; mask) != 0, because HasFlag(mask) needs every mask bit
        /// set. For example, FibreBreak|LostComms = 0x1000100 gives 0x100 against SensorAlarmsMask
        /// and 0x1000000 against SystemAlarmMask.
        /// </summary>
        ZoneAlarmsMask = 0xFFL,
        FibreBreak = 0x100L,
        OpticalPowerDegraded = 0x200L,
        LaserTemperatureWarning = 0x400L,
        LaserShutdown = 0x800L,
        LaserOff = 0x1000L,
        SopAlarm = 0x2000L,
        /// <summary>
        /// Covers FibreBreak (0x100) through SopAlarm (0x2000), with spare bits up to 0x80000.
        /// </summary>
        SensorAlarmsMask = 0xFFF00L,
        FossShutdown = 0x100000L,
        SopDegraded = 0x200000L,
        FossDegraded = 0x400000L,
        LocatorFault = 0x800000L,
        LostComms = 0x1000000L,
        PowerSupplyDegraded = 0x8000000L,
        /// <summary>
        /// Covers FossShutdown (0x100000) through PowerSupplyDegraded (0x8000000).
        /// </summary>
        SystemAlarmMask = 0xFFF00000L,
        ExternalAlarm = 0x100000000L,
        /// <summary>
        /// Spans bits 32 and 33; only bit 32 has a name.
        /// </summary>
        ExternalAlarmMask = 0x300000000L,
        MobileAlarm = 0x400000000L,
        MobileAlarmMask = 0xC00000000L,
        RedundancyGroupDegraded = 0x1000000000L,
        RedundancyGroupDisabled = 0x2000000000L,
        RedundancyGroupAlarmMask = 0xF000000000L,
        /// <summary>
        /// Sets all 63 bits below the sign bit, so ANDing with it keeps any alarm bit of any
        /// category.
        /// </summary>
        AnyAlarmMask = 0x7FFFFFFFFFFFFFFFL
    }
	public enum AutoAckMode {AutoAckOff = 1, AutoAckOn, AutoAckLeaveAsIs};
    /// <summary>
    /// All = 3 = ZoneAlarms | SystemAlarms.
    /// </summary>
    [Flags]
    public enum AutoAckModeFlags {ZoneAlarms = 1, SystemAlarms = 2, All = 3};
	public enum CamsTransportType {TCP, RS232, HTTP, USB};
	public enum AmagVersion {AMAG_62, AMAG_70};
    public enum BlobType {Report=1, RawData};
	public enum ClientLicenceStatus 
    {   ClientAuthenticated = 1,
        ClientTrialLicenceExpired,
		ClientTrialLicenceCurrent, 
        ClientFingerprintDoesntMatch, 
        ClientLicenceAbsent, 
        ClientInvalidLicenceFormat,
		ClientSimultaneousSdkCountReached,
		ClientDongleError
    };
    public enum ClientLoginType
    {
        ClientLoggedIn = 1,
        SdkAuthenticated,
        ClientDisconnected,
        SdkDisconnected
    }
    public enum ClientPermission {Trial = 1, Viewer, Full};
	public delegate void CopyToCustomTemplateHandler(int existingTemplateIndex);
	public enum CoilInputTrigger {Low = 1, High};
    public enum CtrlAckMode {ByAny = 1, ByMe, ByAll};
    public enum CtrlStatus {Enabled = 1, Disabled};
    public enum CtrlViewMode {Control = 1, Hide};
    public enum DeadDeviceCause {DeviceHeartbeatNotDetected = 1, TransportFailed, WorkerThreadFailed, Nothing};
    public enum DeviceInputOutput {RegisterOutput = 1, CoilOutput, RegisterInput, CoilInput};
    public enum DeviceOutputType {Setting = 1, Resetting};
    public enum DeviceTestType {Modbus = 1, Camera};
    /// <summary>
    /// The numbers differ from SensorRedundancyStatus: here ZoneAlarm is 2 and LynxAlarm is 3.
    /// Casting one enum to the other by integer therefore swaps those two meanings.
    /// </summary>
    public enum DrgPathStatus{NotSet = 0, OK = 1, ZoneAlarm = 2, LynxAlarm = 3}
    public enum FieldDataType{   ZoneId = 0,
                                Name = 1,
								Desc = 2, 
								SensorId = 3,
								ChannelNumber = 4,
								CtrlId = 5,
                                Custom = 6, 
								CableDist = 7, 
								PerimDist = 8,
								Lat = 9,	
								Long = 10, 
								Alt = 11, 
								AlarmType = 12,
                                SensorName = 13,
                                CtrlName = 14,
                                Classification = 15,
                                FibreBreakLocation = 16}
    public enum FingerprintType
    {
        Server = 0,
        Client,
        SDK
    }
    public enum FieldType {Delimited=0, Padded};
    public enum HearbeatStatus {BEATING=1, NOT_BEATING};
    public enum InputAction {   AlarmZone=1, 
                                IsolateZone, 
                                SetSensitivity,
                                ExternalAlarm,
                                ExternalConnectionFault,
                                ExternalSensorFault,
                                AcknowledgeAllZoneAlarms
                            }
    [Flags]
    public enum InputBinaryTrigger {LowHigh=1, HighLow};
    /// <summary>
    /// Uses the same bit values (16, 32) as InRange and OutOfRange in InputTrigger and
    /// InputValueTrigger, so a cast keeps the meaning.
    /// </summary>
    [Flags]
    public enum InputRangeTrigger {InRange = 1 << 4, OutOfRange = 1 << 5};
    [Flags]
    public enum InputTrigger {  LowHigh = 1, 
                                HighLow, 
                                AboveValue = 1 << 2, 
                                BelowValue = 1 << 3, 
                                InRange = 1 << 4, 
                                OutOfRange = 1 << 5, 
                                Poll = 1 << 6
    };
    
    [Flags]
    public enum InputValueTrigger { OnValue = 1,
                                    OffValue = 2,
                                    AboveValue = 4,
                                    BelowValue = 8,
                                    InRange = 16,
                                    OutOfRange = 32
    };
    public enum InputValueType { BoolValue = 0,
                                 IntValue,
                                 StringValue
    };
    public enum InterfaceType {Foss2=1, Foss3, Optasense, DigitalInput, AuraHttp, Aura, DTS};
    public enum IsolationObjectType {Zone, Barrier, Sensor, Controller};
    /// <summary>
    /// Each value is the period in minutes (OneDay 1440, OneWeek 1440 * 7 = 10080). Never uses -1
    /// because no real duration can be negative.
    /// </summary>
    public enum IsolationPeriod {	Never=-1,
									OneMinute = 1, 
									TwoMinutes = 2, 
									ThreeMinutes = 3, 
									FiveMinutes = 5, 
									FifteenMinutes = 15, 
									ThirtyMinutes = 30, 
									OneHour = 60, 
									FourHours = 240, 
									EightHours = 480,
									OneDay = 1440,
									OneWeek = 1440 * 7};
    public enum IsolationStatus {	Off=0, 
									OnTemporary = 1, 
									OnPermanent = 2,
									OnDeviceInitiated = 3};
    public enum LatLongComponent {Latitude = 1, Longitude, Altitude};
    public enum LatLongFormat {DecimalDegrees=0, DegMinSec};
    public enum LicenceLifetime {Permanent, ActiveTrial, ExpiredTrial};
    public delegate void LicenceOptionsChangedHandler();
    public enum LogCategory { General = 0, Initialization, Communication, Editing, Configuration, Licensing};
    public enum LogToDisplay { LocalClient = 0, AllClients, Server, Alarms, Events}
    public enum LoginResult { LoginOk = 1, BadUsernameOrPassword, ExpiredAccount, UnknownLoginResult }
    public enum LynxApsStatus {NotSet = 0, OK = 1, Degraded = 2, Down = 3}
    public enum MeasurementUnits { Meters = 0, Feet, Yards };
    public enum MessageSeverity {Debug=0, Message, Warning, Error, FatalError};
    public enum MilestoneAction { ZoneAlarm = 1, ZoneAlarmCleared}
    public enum MoveDirection { North = 0, Shouth, East, West, NE, NW, SE, SW };
    public enum MySize { Num = 3, Len = 18 };
    public enum OutputMessageDescriptor { OMAlarm = 1, OMAlarmAck };
    public enum OutputMessageOperation{OnOff = 0, Value};
    public enum OutputMessageType { SystemAlarm = 1, LaserAlarm, ZoneAlarm, ZoneIsolation, ZoneAlarmCleared, ControllerOnline }
    public enum PacketType { Zone = 0, Laser, System, Isolation };
    public enum PelcoAsciiAckAction {	DoNothing = 0, 
										SendClearReset, 
										SendAcknowledge};
	/// <summary>
	/// The numbers are explicit and leave gaps (6, 7, 9-11 and 13 have no name). A member added
	/// without its own value takes the next number after its predecessor, so it could clash with an
	/// existing one.
	/// </summary>
	public enum PermissionEnum 
    {
        Exit = 1,
        ViewLogs,
        EditMode,
        ChangeSettings,
        AckSingleZoneAlarm = 5,
        AckSingleSensorAlarms = 8,
        AckSingleSystemAlarm = 12,
        AckAllAlarms = 14,
        MapModification = 15,
        SaveWindows = 16,
        ModifyUsers = 17,
        ModifyColourScheme = 18,
        Isolate = 19,
        SetAlarmViews = 20,
        ViewReports = 21,
        SaveProfile = 22,
        RestoreProfile = 23
    };
    public enum ProjectionType {LatLong=0, UTM};
	public enum QuorumRole {Principal=1,Mirror,DatabaseInaccessibleOrNotMirroredRole}
	public enum QuorumState {	Suspended=0,
								Disconnected,
								Synchronizing,
								PendingFailover,
								Synchronized,
								PartnersNoSynchronized,
								PartnersSynchronized,
								InaccessibleOrNotMirrored};
	public enum QuorumType {Full=1, WitnessToPartner, PartnerToPartner, None};
	public enum Recurrence {Permanent=1, Daily, Weekly};
    public enum RegisterInputTrigger {On = 1, Below, Above, InRange, OutsideOfRange};
    public delegate void RestoreCompleteDeleg(string dbName);
	public enum RoleAction {Add=1, Delete, Update};
	public enum RotationState{Rotated=1, NotRotated};
    /// <summary>
    /// NotSet and OK match DrgPathStatus, but the numbers 2 and 3 mean LynxAlarm and ZoneAlarm
    /// here, the reverse order.
    /// </summary>
    public enum SensorRedundancyStatus {NotSet = 0, OK = 1, LynxAlarm = 2, ZoneAlarm = 3}
    /// <summary>
    /// Each SensorN is one bit, so Sensor3 | Sensor10 = 0x4 | 0x200 = 0x204.
    /// </summary>
    [Flags]
    public enum SensorReset : long
    {
        None = 0x0,
        Sensor1 = 0x1,
        Sensor2 = 0x2,
        Sensor3 = 0x4,
        Sensor4 = 0x8,
        Sensor5 = 0x10,
        Sensor6 = 0x20,
        Sensor7 = 0x40,
        Sensor8 = 0x80,
        /// <summary>
        /// Low8 = 0xFF selects Sensor1 through Sensor8.
        /// </summary>
        Low8 = 0xff,
        Sensor9 = 0x100,
        Sensor10 = 0x200,
        Sensor11 = 0x400,
        Sensor12 = 0x800,
        Sensor13 = 0x1000,
        Sensor14 = 0x2000,
        Sensor15 = 0x4000,
        Sensor16 = 0x8000,
        /// <summary>
        /// Evaluates to 0xFF00, selecting Sensor9 through Sensor16.
        /// </summary>
        High8 = (0xff << 8),
        /// <summary>
        /// Sets 32 bits, more than the sixteen named sensors.
        /// </summary>
        All = 0xffffffff
    }
    public enum ServerLicenceStatus
    {

        ServerTrialLicenceExpired = 1,
        ServerTrialLicenceCurrent,
        ServerFingerprintDoesntMatch,
        ServerLicenceAbsent,
        ServerInvalidLicenceFormat
    };
	public enum ServerMode {UserMode=1,EditMode, CalibrationDataCollection, SuperClientEditsAnotherServer};
    public enum SnmpProtocolVersion {V1=1, V2};
	public enum TableBlobs{AlarmBlob=0,AlarmAckBlob,EventBlob,EventAckBlob}
	public enum TcpipConnectionToServerStatus {NOT_CONNECTED=1, CONNECTED};
    public delegate void TemplateSelectionChanged(int templateIndex);
	public enum ThreatLevel {Yellow = 1, Orange, Red};
	public enum TrialLicenceMode {	StandardServerTrialLicence = 0,
									SecurePointDemoTrialLicence = 1 };
    public delegate void UpdateProgressBarDeleg(int perc);
	public enum UserLoginAction {Add=1, Delete, Update};
	public enum ZoneFormMode {ZoneAdd=1, ZoneAppend, ZoneInsert, ZoneEdit}
}
