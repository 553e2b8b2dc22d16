using System;

namespace ThriftRalsalioLite.DeviceGen
{
    /// <summary>
    /// Settings for Wiegand output.
    /// </summary>
    public enum Wiegand_protocol_type
    {
        /// <summary>
        /// Values come from position: wiegand is 0 and clock_and_data is 1, so reordering members
        /// changes them.
        /// </summary>
        wiegand, //!< Standard Wiegand
            clock_and_data //!< Clock and Data
    }

    public enum WIFI_encryption_type
    {
        /// <summary>
        /// enc_none is 0, the default for an unset field of this type.
        /// </summary>
        enc_none, //!< No encryption
            enc_wep, //!< WEP
            enc_wpa_psk, //!< WPA (PSK)
            enc_wpa2_psk //!< WPA2 (PSK)
    }

    public enum cls_authent_user_checks //! Type of check performed for user authentication
    {
        biometric,//!< Biometric acquistion and matching.
		PIN, //!< Acquisition and verification of the PIN.
		BIOPIN // !< Acquisition and verification of the PIN and fingerprints.
	};

}
