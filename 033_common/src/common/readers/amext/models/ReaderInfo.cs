namespace common.readers.amext.models
{
    /// <summary>
    /// Reader info
    /// </summary>
    public class ReaderInfo
    {
        /// <summary>
        /// Type of client server
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Unique browser id
        /// </summary>
        public string Uid { get; set; }

        /// <summary>
        /// Reader kind
        /// </summary>
        public ReaderKind Kind { get; set; }

        /// <summary>
        /// Copied into the AutoRead param of every request the dialog sends or replays.
        /// </summary>
        public bool AutoRead { get; set; }
    }
}
