// Strongly typed resources of the intrepid3_run module; written for the names its code reads (the
// original Designer file is not in the repository). Values are in Properties/Resources.resx.
namespace QuadeDor.intrepid3_run.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("QuadeDor.intrepid3_run.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        ///   Looks up a localized string similar to The packet checksum is wrong.
        /// </summary>
        internal static string BadCrc {
            get { return ResourceManager.GetString("BadCrc", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to alarm.
        /// </summary>
        internal static string CellAlarm {
            get { return ResourceManager.GetString("CellAlarm", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to long alarm.
        /// </summary>
        internal static string CellLongAlarm {
            get { return ResourceManager.GetString("CellLongAlarm", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to norm.
        /// </summary>
        internal static string CellNorm {
            get { return ResourceManager.GetString("CellNorm", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Communication buffer cleaning.
        /// </summary>
        internal static string CommBufferCleaning {
            get { return ResourceManager.GetString("CommBufferCleaning", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Frame too short to append a CRC.
        /// </summary>
        internal static string CrcInvalInLength {
            get { return ResourceManager.GetString("CrcInvalInLength", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Received frame too short or of a wrong length.
        /// </summary>
        internal static string CrcInvalOutLength {
            get { return ResourceManager.GetString("CrcInvalOutLength", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The device is rebooting.
        /// </summary>
        internal static string DeviceRebooting {
            get { return ResourceManager.GetString("DeviceRebooting", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The device time is.
        /// </summary>
        internal static string DeviceTime {
            get { return ResourceManager.GetString("DeviceTime", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Devices found: {0}.
        /// </summary>
        internal static string DevicesFounded {
            get { return ResourceManager.GetString("DevicesFounded", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The external alarm mode is off.
        /// </summary>
        internal static string ExternalAlarmModeIsDisabled {
            get { return ResourceManager.GetString("ExternalAlarmModeIsDisabled", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The external alarm mode is on.
        /// </summary>
        internal static string ExternalAlarmModeIsEnabled {
            get { return ResourceManager.GetString("ExternalAlarmModeIsEnabled", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The address is not valid.
        /// </summary>
        internal static string IncorrectAddress {
            get { return ResourceManager.GetString("IncorrectAddress", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Incorrect search bounds.
        /// </summary>
        internal static string IncorrectBounds {
            get { return ResourceManager.GetString("IncorrectBounds", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Incorrect number.
        /// </summary>
        internal static string IncorrectDeviceAddress {
            get { return ResourceManager.GetString("IncorrectDeviceAddress", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Line is not set.
        /// </summary>
        internal static string IncorrectLineType {
            get { return ResourceManager.GetString("IncorrectLineType", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Segment bounds are not set.
        /// </summary>
        internal static string IncorrectSegmentBounds {
            get { return ResourceManager.GetString("IncorrectSegmentBounds", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Initialized.
        /// </summary>
        internal static string Initialized {
            get { return ResourceManager.GetString("Initialized", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The search was stopped.
        /// </summary>
        internal static string Interrupted {
            get { return ResourceManager.GetString("Interrupted", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to INTREPID3.
        /// </summary>
        internal static string LoggerCaption {
            get { return ResourceManager.GetString("LoggerCaption", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Relay states are not set.
        /// </summary>
        internal static string RelayStatesError {
            get { return ResourceManager.GetString("RelayStatesError", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Real-time clock is not supported.
        /// </summary>
        internal static string RtcNotSupported {
            get { return ResourceManager.GetString("RtcNotSupported", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to A search is already running.
        /// </summary>
        internal static string SearchInProgress {
            get { return ResourceManager.GetString("SearchInProgress", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The segment bounds have changed.
        /// </summary>
        internal static string SegmentBoundsChanged {
            get { return ResourceManager.GetString("SegmentBoundsChanged", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Segment disarmed.
        /// </summary>
        internal static string SegmentDisarming {
            get { return ResourceManager.GetString("SegmentDisarming", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Side {0}, cell {1}, distance {2} m: {3}.
        /// </summary>
        internal static string SegmentInfo {
            get { return ResourceManager.GetString("SegmentInfo", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The device time is set to.
        /// </summary>
        internal static string TimeApplied {
            get { return ResourceManager.GetString("TimeApplied", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unknown command code {0}.
        /// </summary>
        internal static string UnknownCode {
            get { return ResourceManager.GetString("UnknownCode", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to An unknown error occurred.
        /// </summary>
        internal static string UnknownError {
            get { return ResourceManager.GetString("UnknownError", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to The poll type is not known.
        /// </summary>
        internal static string UnknownPollType {
            get { return ResourceManager.GetString("UnknownPollType", resourceCulture); }
        }

        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon.
        /// </summary>
        internal static System.Drawing.Icon notifyIcon {
            get { return ((System.Drawing.Icon)(ResourceManager.GetObject("notifyIcon", resourceCulture))); }
        }
    }
}
