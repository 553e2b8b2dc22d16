namespace ThriftRalsalioLite.DeviceGen
{
    //! The kind of result obtained during the local authentication of the user.
    public enum cls_authent_user_final_result
    {
        /// <summary>
        /// Only this member, value 0, means success. It is also the default, so an unset result
        /// reads as succeeded.
        /// </summary>
        verification_succeeded, //!< The verification succeeded.
		PIN_verification_failed, //!< The PIN verification failed.
		BIOPIN_verification_failed, //!< The BIOPIN verification failed.
		biometric_verification_failed //!< The biometric verification failed.
	};
}
