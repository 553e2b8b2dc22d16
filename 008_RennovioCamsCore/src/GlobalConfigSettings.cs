/*
 * Holds global configuration values as public fields that XmlSerializer reads and writes under a
 * GlobalConfigSettings root element. Each instance field starts from a matching static default.
 * The defaults are marked XmlIgnore, so they stay out of the serialized form. ToString writes
 * every instance field on a line of its own.
 */
using System.Text;
using System.Xml.Serialization;

namespace Rennovio.Cams.Core
{
	[XmlRoot(ElementName = "GlobalConfigSettings", IsNullable = false)]
    public class GlobalConfigSettings
	{

		/// <summary>
		/// The Default fields are static and writable. Changing one at runtime changes the starting
		/// value only for settings objects created afterwards, not for ones that already exist.
		/// </summary>
		[XmlIgnore]
		public static int DefaultLastLocationsMaxTime = 30;  // in seconds
		[XmlIgnore]
		public static int DefaultLastLocationsMaxNumber = 3;
		[XmlIgnore]
		public static bool DefaultEventsEnabled = false;
		[XmlIgnore]
		public static bool DefaultProximityAlarmsEnabled = false;
		[XmlIgnore]
		public static int DefaultProximityAlarmsDistance = 25; // in meters
		[XmlIgnore]
		public static bool DefaultAutoAckEnabled = false;
		[XmlIgnore]        
		public static int DefaultAutoAckDelay = 3; // in seconds      

		[XmlIgnore]
		public static bool DefaultAutoAckShowZoneAlarms = false;
        /// <summary>
        /// The system and sensor auto-ack defaults start true even though DefaultAutoAckEnabled
        /// starts false.
        /// </summary>
        [XmlIgnore]
        public static bool DefaultAutoAckSystemAlarms = true;
        [XmlIgnore]
        public static bool DefaultAutoAckShowSystemAlarms = true;
        [XmlIgnore]
        public static bool DefaultAutoAckSensorAlarms = true;
        [XmlIgnore]
        public static bool DefaultAutoAckShowSensorAlarms = true;
        [XmlIgnore]
        public static bool DefaultForceAckComment = false;
        [XmlIgnore]
        public static int DefaultAutoAckAlarmCountThreshold = 1000;
		[XmlIgnore]
		public static bool DefaultHideCableDist = true;
		[XmlIgnore]
		public static bool DefaultHideConfidenceIndex = true;
		[XmlIgnore]
		public static bool DefaultHideEventType = false;

		/// <summary>
		/// The default of 3600 seconds equals one hour.
		/// </summary>
		[XmlIgnore]
		public static int DefaultDeviceInitiatedIsolationReminder = 3600;	// in seconds



		// NOTE:  When adding fields to this class, remember to add them to the ToString() method below
	    public int    LastLocationsMaxTime        = DefaultLastLocationsMaxTime;
        /// <summary>
        /// Each initializer copies the current static default when an instance is constructed.
        /// XmlSerializer also builds instances through the parameterless constructor, so an element
        /// absent from the XML keeps its default after deserialization.
        /// </summary>
        public int    LastLocationsMaxNumber      = DefaultLastLocationsMaxNumber;
        public bool   EventsEnabled               = DefaultEventsEnabled;
        public bool   ProximityAlarmsEnabled      = DefaultProximityAlarmsEnabled;
        public int    ProximityAlarmsDistance     = DefaultProximityAlarmsDistance;
        public bool   AutoAckEnabled              = DefaultAutoAckEnabled;
        public int    AutoAckDelay                = DefaultAutoAckDelay;
        public bool   AutoAckShowZoneAlarms       = DefaultAutoAckShowZoneAlarms;
        public bool   AutoAckSystemAlarms         = DefaultAutoAckSystemAlarms;
        public bool   AutoAckShowSystemAlarms     = DefaultAutoAckShowSystemAlarms;
        public bool   AutoAckSensorAlarms         = DefaultAutoAckSensorAlarms;
        public bool   AutoAckShowSensorAlarms     = DefaultAutoAckShowSensorAlarms;
        public bool   ForceAckComment             = DefaultForceAckComment;
        public bool   HideCableDist               = DefaultHideCableDist;
        public int    AutoAckAlarmCountThreshold  = DefaultAutoAckAlarmCountThreshold;
		public bool   HideConfidenceIndex         = DefaultHideConfidenceIndex;
		public bool   HideEventType               = DefaultHideEventType;

		public int    DeviceInitiatedIsolationReminder = DefaultDeviceInitiatedIsolationReminder;
		


		#region VERY IMPORTANT!!!

		// NOTE:  When adding fields to this class, remember to add them to the ToString() method below
		#endregion

		public GlobalConfigSettings()
		{ }


		/// <summary>
		/// Give each section its own line.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Each field is appended by name rather than found by reflection, so a new field shows
			// in the output only once its own AppendLine is added here.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			// Values use their default ToString, so a line reads, for example, "EventsEnabled:
			// False", and each line ends with Environment.NewLine.
			sb.AppendLine("LastLocationsMaxTime: " + LastLocationsMaxTime);

			sb.AppendLine("LastLocationsMaxNumber: " + LastLocationsMaxNumber);

			sb.AppendLine("EventsEnabled: " + EventsEnabled);

			sb.AppendLine("ProximityAlarmsEnabled: " + ProximityAlarmsEnabled);

			sb.AppendLine("ProximityAlarmsDistance: " + ProximityAlarmsDistance);

			sb.AppendLine("AutoAckEnabled: " + AutoAckEnabled);

			sb.AppendLine("AutoAckDelay: " + AutoAckDelay);

            sb.AppendLine("AutoAckShowZoneAlarms: " + AutoAckShowZoneAlarms);
        
			sb.AppendLine("AutoAckSystemAlarms: " + AutoAckSystemAlarms);

			sb.AppendLine("AutoAckShowSystemAlarms: " + AutoAckShowSystemAlarms);
            
			sb.AppendLine("AutoAckSensorAlarms: " + AutoAckSensorAlarms);

			sb.AppendLine("AutoAckShowSensorAlarms: " + AutoAckShowSensorAlarms);

			sb.AppendLine("ForceAckComment: " + ForceAckComment);

			// AutoAckAlarmCountThreshold is printed before HideCableDist, the reverse of their
			// declaration order.
			sb.AppendLine("AutoAckAlarmCountThreshold: " + AutoAckAlarmCountThreshold);

			sb.AppendLine("HideCableDist: " + HideCableDist);

			sb.AppendLine("HideConfidenceIndex: " + HideConfidenceIndex);

			sb.AppendLine("HideEventType: " + HideEventType);

			sb.AppendLine("DeviceInitiatedIsolationReminder: " + DeviceInitiatedIsolationReminder);

			// The returned text ends with a newline after the last entry.
			return sb.ToString();
		}
	}
}
