/*
 * Holds the parameter key names used in message dictionaries, covering the address and number, the
 * file, the version and per-person entries.
 */
namespace QuadeDor.Intellect
{
    internal static class MessageParams
    {
        internal const string IP_ADDRESS = "address_ip";
        internal const string IP_PORT = "port_ip";
        internal const string NUMBER = "number";

        internal const string FILENAME = "filename";
        /// <summary>
        /// The same "elredex_id" key is used by the dictionaries in DatabaseReader.
        /// </summary>
        internal const string ELREDEX_ID = "elredex_id";
        internal const string EVENT_NUMBER = "event_number";
        internal const string VERSION = "version";
        internal const string PERSON_COUNT = "person_count";
        /// <summary>
        /// The _FORMAT keys are templates filled with an index; for example,
        /// string.Format(PERSON_ID_FORMAT, 3) yields "person_id.3".
        /// </summary>
        internal const string PERSON_ID_FORMAT = "person_id.{0}";
        internal const string DEPARTMENT_ID_FORMAT = "department_id.{0}";
        internal const string PERSON_EXT_FORMAT = "person_ext_id.{0}";
        internal const string EXTERNAL_ID = "external_id";
    }
}
