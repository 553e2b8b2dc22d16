/*
 * Holds the list of available readers, deserialized from the readerList JSON key.
 */
using Newtonsoft.Json;

using System.Diagnostics.CodeAnalysis;

namespace common.readers.amext.models
{
    /// <summary>
    /// Available readers
    /// </summary>
    public class ReaderOption
    {
        /// <summary>
        /// Starts as an empty array, so a response without readerList gives the dialog no readers
        /// instead of null.
        /// </summary>
        [JsonProperty("readerList")]
        [SuppressMessage("Microsoft.Design", "CA1819:Properties should not return arrays", Justification = "Json deserialization")]
        public Reader[] Readers { get; set; } = new Reader[0];
    }
}
