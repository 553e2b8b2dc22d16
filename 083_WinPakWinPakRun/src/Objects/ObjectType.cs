namespace WinPak.WinPakRun.Objects {
    /// <summary>
    /// Object kinds come in begin/end pairs: an END_ value closes the list opened by its partner
    /// kind, so every added group kind needs its closing marker.
    /// </summary>
    internal static class ObjectType {
        internal const string WINPAK = "WINPAK";
        internal const string HID_SERVER = "HID_SERVER";

        // one per driver module
        internal const string END_HID_SERVER = "END_HID_SERVER";

        internal const string HID_LOOP = "HID_LOOP"; // one per multidrop

        internal const string HID_PANEL = "HID_PANEL"; // one per CPU

        /// <summary>
        /// Counts are per hardware module; a module's inputs and outputs are enumerated separately.
        /// </summary>
        internal const string HID_INPUT = "HID_INPUT"; // 8 per I/O module

        internal const string HID_OUTPUT = "HID_OUTPUT"; // 8 per I/O module

        internal const string HID_ENTRANCE = "HID_ENTRANCE"; // 6 per card reader module

        internal const string HID_CCTV = "HID_CCTV";

        internal const string HID_MODEM_POOL = "HID_MODEM_POOL"; // one per WinPak system

        // one per modem pool
        internal const string END_HID_MODEM_POOL = "END_HID_MODEM_POOL";

        // one for each link defined
        internal const string HID_EXTERNAL_SYSTEM_LINK = "HID_EXTERNAL_SYSTEM_LINK";

        // one for the list of links
        internal const string END_HID_EXTERNAL_SYSTEM_LINK = "END_HID_EXTERNAL_SYSTEM_LINK";
        internal const string HID_PW5000_SIO = "HID_PW5000_SIO";
    }
}
