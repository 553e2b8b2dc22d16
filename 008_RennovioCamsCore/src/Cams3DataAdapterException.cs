/*
 * Server exception for data-layer failures that can also note the table and statement kind
 * involved.
 */
namespace Rennovio.Cams.Core
{
    public class Cams3DataAdapterException : Cams3ServerException
    {
        public enum TableAction
        {
            INSERT,
            DELETE,
            UPDATE,
            SELECT
        }
        /// <summary>
        /// No constructor sets Table or ActionFailure, so callers assign them afterwards; unset,
        /// ActionFailure reads INSERT, the enum's zero value.
        /// </summary>
        public string Table { get; set; }
        public TableAction ActionFailure { get; set; }

        public Cams3DataAdapterException()
            : base()
        { }

        public Cams3DataAdapterException(string resourceKey)
            : base(resourceKey)
        { }

        public Cams3DataAdapterException(string resourceKey, string xmlParameters)
            : base(resourceKey, xmlParameters)
        { }
    }
}
