namespace QuadeDor.suprema_run.Properties {
    // Strongly typed access to Resources.resx (the names the driver reads).
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("QuadeDor.suprema_run.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static global::System.Drawing.Icon notifyIcon {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("notifyIcon", resourceCulture); }
        }

        internal static string NoParametersError {
            get { return ResourceManager.GetString("NoParametersError", resourceCulture); }
        }

        internal static string ErrorCaption {
            get { return ResourceManager.GetString("ErrorCaption", resourceCulture); }
        }

        internal static string ErrorInitSDK {
            get { return ResourceManager.GetString("ErrorInitSDK", resourceCulture); }
        }

        internal static string LoggerCaption {
            get { return ResourceManager.GetString("LoggerCaption", resourceCulture); }
        }

        internal static string WritenUsers {
            get { return ResourceManager.GetString("WritenUsers", resourceCulture); }
        }

        internal static string VERIFY_FINGER {
            get { return ResourceManager.GetString("VERIFY_FINGER", resourceCulture); }
        }

        internal static string VERIFY_FINGER_PIN {
            get { return ResourceManager.GetString("VERIFY_FINGER_PIN", resourceCulture); }
        }

        internal static string VERIFY_PIN {
            get { return ResourceManager.GetString("VERIFY_PIN", resourceCulture); }
        }

        internal static string VERIFY_CARD_FINGER {
            get { return ResourceManager.GetString("VERIFY_CARD_FINGER", resourceCulture); }
        }

        internal static string VERIFY_CARD_PIN {
            get { return ResourceManager.GetString("VERIFY_CARD_PIN", resourceCulture); }
        }

        internal static string VERIFY_CARD {
            get { return ResourceManager.GetString("VERIFY_CARD", resourceCulture); }
        }

        internal static string VERIFY_CARD_FINGER_PIN {
            get { return ResourceManager.GetString("VERIFY_CARD_FINGER_PIN", resourceCulture); }
        }

        internal static string VERIFY_FACE {
            get { return ResourceManager.GetString("VERIFY_FACE", resourceCulture); }
        }

        internal static string VERIFY_CARD_FACE {
            get { return ResourceManager.GetString("VERIFY_CARD_FACE", resourceCulture); }
        }

        internal static string VERIFY_CARD_FACE_PIN {
            get { return ResourceManager.GetString("VERIFY_CARD_FACE_PIN", resourceCulture); }
        }

        internal static string VERIFY_FACE_PIN {
            get { return ResourceManager.GetString("VERIFY_FACE_PIN", resourceCulture); }
        }

        internal static string IDENTIFY_FINGER {
            get { return ResourceManager.GetString("IDENTIFY_FINGER", resourceCulture); }
        }

        internal static string IDENTIFY_FINGER_PIN {
            get { return ResourceManager.GetString("IDENTIFY_FINGER_PIN", resourceCulture); }
        }

        internal static string IDENTIFY_FACE {
            get { return ResourceManager.GetString("IDENTIFY_FACE", resourceCulture); }
        }

        internal static string IDENTIFY_FACE_PIN {
            get { return ResourceManager.GetString("IDENTIFY_FACE_PIN", resourceCulture); }
        }

        internal static string NO_AVAILABLE_CHANNEL {
            get { return ResourceManager.GetString("NO_AVAILABLE_CHANNEL", resourceCulture); }
        }

        internal static string INVALID_COMM_HANDLE {
            get { return ResourceManager.GetString("INVALID_COMM_HANDLE", resourceCulture); }
        }

        internal static string CANNOT_WRITE_CHANNEL {
            get { return ResourceManager.GetString("CANNOT_WRITE_CHANNEL", resourceCulture); }
        }

        internal static string WRITE_CHANNEL_TIMEOUT {
            get { return ResourceManager.GetString("WRITE_CHANNEL_TIMEOUT", resourceCulture); }
        }

        internal static string CANNOT_READ_CHANNEL {
            get { return ResourceManager.GetString("CANNOT_READ_CHANNEL", resourceCulture); }
        }

        internal static string READ_CHANNEL_TIMEOUT {
            get { return ResourceManager.GetString("READ_CHANNEL_TIMEOUT", resourceCulture); }
        }

        internal static string CHANNEL_OVERFLOW {
            get { return ResourceManager.GetString("CHANNEL_OVERFLOW", resourceCulture); }
        }

        internal static string CHANNEL_CLOSED {
            get { return ResourceManager.GetString("CHANNEL_CLOSED", resourceCulture); }
        }

        internal static string CANNOT_INIT_SOCKET {
            get { return ResourceManager.GetString("CANNOT_INIT_SOCKET", resourceCulture); }
        }

        internal static string CANNOT_OPEN_SOCKET {
            get { return ResourceManager.GetString("CANNOT_OPEN_SOCKET", resourceCulture); }
        }

        internal static string CANNOT_CONNECT_SOCKET {
            get { return ResourceManager.GetString("CANNOT_CONNECT_SOCKET", resourceCulture); }
        }

        internal static string SOCKET_CLOSED {
            get { return ResourceManager.GetString("SOCKET_CLOSED", resourceCulture); }
        }

        internal static string CANNOT_OPEN_SERIAL {
            get { return ResourceManager.GetString("CANNOT_OPEN_SERIAL", resourceCulture); }
        }

        internal static string CANNOT_OPEN_USB {
            get { return ResourceManager.GetString("CANNOT_OPEN_USB", resourceCulture); }
        }

        internal static string INVALID_USB_MEMORY {
            get { return ResourceManager.GetString("INVALID_USB_MEMORY", resourceCulture); }
        }

        internal static string NO_MORE_USB_MEMORY {
            get { return ResourceManager.GetString("NO_MORE_USB_MEMORY", resourceCulture); }
        }

        internal static string CANNOT_FIND_USB_MEMORY {
            get { return ResourceManager.GetString("CANNOT_FIND_USB_MEMORY", resourceCulture); }
        }

        internal static string VT_EXIST_IN_MEMORY {
            get { return ResourceManager.GetString("VT_EXIST_IN_MEMORY", resourceCulture); }
        }

        internal static string USB_MEMORY_FULL {
            get { return ResourceManager.GetString("USB_MEMORY_FULL", resourceCulture); }
        }

        internal static string NO_MORE_VT {
            get { return ResourceManager.GetString("NO_MORE_VT", resourceCulture); }
        }

        internal static string BUSY {
            get { return ResourceManager.GetString("BUSY", resourceCulture); }
        }

        internal static string INVALID_PACKET {
            get { return ResourceManager.GetString("INVALID_PACKET", resourceCulture); }
        }

        internal static string CHECKSUM {
            get { return ResourceManager.GetString("CHECKSUM", resourceCulture); }
        }

        internal static string UNSUPPORTED {
            get { return ResourceManager.GetString("UNSUPPORTED", resourceCulture); }
        }

        internal static string FILE_IO {
            get { return ResourceManager.GetString("FILE_IO", resourceCulture); }
        }

        internal static string DISK_FULL {
            get { return ResourceManager.GetString("DISK_FULL", resourceCulture); }
        }

        internal static string NOT_FOUND {
            get { return ResourceManager.GetString("NOT_FOUND", resourceCulture); }
        }

        internal static string INVALID_PARAM {
            get { return ResourceManager.GetString("INVALID_PARAM", resourceCulture); }
        }

        internal static string RTC {
            get { return ResourceManager.GetString("RTC", resourceCulture); }
        }

        internal static string MEM_FULL {
            get { return ResourceManager.GetString("MEM_FULL", resourceCulture); }
        }

        internal static string DB_FULL {
            get { return ResourceManager.GetString("DB_FULL", resourceCulture); }
        }

        internal static string INVALID_ID {
            get { return ResourceManager.GetString("INVALID_ID", resourceCulture); }
        }

        internal static string USB_DISABLED {
            get { return ResourceManager.GetString("USB_DISABLED", resourceCulture); }
        }

        internal static string COM_DISABLED {
            get { return ResourceManager.GetString("COM_DISABLED", resourceCulture); }
        }

        internal static string WRONG_PASSWORD {
            get { return ResourceManager.GetString("WRONG_PASSWORD", resourceCulture); }
        }

        internal static string TRY_AGAIN {
            get { return ResourceManager.GetString("TRY_AGAIN", resourceCulture); }
        }

        internal static string EXIST_FINGER {
            get { return ResourceManager.GetString("EXIST_FINGER", resourceCulture); }
        }

        internal static string NO_USER {
            get { return ResourceManager.GetString("NO_USER", resourceCulture); }
        }

        internal static string CANNOT_CHANGE_IMG_VIEW {
            get { return ResourceManager.GetString("CANNOT_CHANGE_IMG_VIEW", resourceCulture); }
        }

        internal static string NO_MORE_TERMINAL {
            get { return ResourceManager.GetString("NO_MORE_TERMINAL", resourceCulture); }
        }

        internal static string TERMINAL_NOT_FOUND {
            get { return ResourceManager.GetString("TERMINAL_NOT_FOUND", resourceCulture); }
        }

        internal static string TERMINAL_COMM_ERROR {
            get { return ResourceManager.GetString("TERMINAL_COMM_ERROR", resourceCulture); }
        }

        internal static string TERMINAL_NOT_AUTHORIZED {
            get { return ResourceManager.GetString("TERMINAL_NOT_AUTHORIZED", resourceCulture); }
        }

        internal static string TERMINAL_BUSY {
            get { return ResourceManager.GetString("TERMINAL_BUSY", resourceCulture); }
        }

        internal static string DB_NOT_EXIST {
            get { return ResourceManager.GetString("DB_NOT_EXIST", resourceCulture); }
        }

        internal static string CANNOT_CONNECT_TO_DB {
            get { return ResourceManager.GetString("CANNOT_CONNECT_TO_DB", resourceCulture); }
        }

        internal static string DB_INTERNAL_ERROR {
            get { return ResourceManager.GetString("DB_INTERNAL_ERROR", resourceCulture); }
        }

        internal static string CANNOT_INIT_SSL {
            get { return ResourceManager.GetString("CANNOT_INIT_SSL", resourceCulture); }
        }

        internal static string SSL_INVALID_CTX {
            get { return ResourceManager.GetString("SSL_INVALID_CTX", resourceCulture); }
        }

        internal static string SSL_INVALID_CERTFILE {
            get { return ResourceManager.GetString("SSL_INVALID_CERTFILE", resourceCulture); }
        }

        internal static string SSL_INVALID_KEYFILE {
            get { return ResourceManager.GetString("SSL_INVALID_KEYFILE", resourceCulture); }
        }

        internal static string SSL_INVALID_CAFILE {
            get { return ResourceManager.GetString("SSL_INVALID_CAFILE", resourceCulture); }
        }

        internal static string SSL_INVALID_PATH {
            get { return ResourceManager.GetString("SSL_INVALID_PATH", resourceCulture); }
        }

        internal static string SSL_CANNOT_CONNECT {
            get { return ResourceManager.GetString("SSL_CANNOT_CONNECT", resourceCulture); }
        }

        internal static string INVALID_DATA {
            get { return ResourceManager.GetString("INVALID_DATA", resourceCulture); }
        }

        internal static string UNKNOWN {
            get { return ResourceManager.GetString("UNKNOWN", resourceCulture); }
        }
    }
}
