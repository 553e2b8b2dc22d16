namespace common.readers.amext.models
{
    /// <summary>
    /// Describes a card or biometric reader for UI representation
    /// </summary>
    public enum ReaderKind
    {
        /// <summary>
        /// Smart card reader
        /// </summary>
        CardReader,

        /// <summary>
        /// Biometric reader
        /// </summary>
        Biometric
    }
}
