/*
 * Extends LogMessage with the id, name and connection text of the client that raised the entry.
 * The full constructor lets the base stamp the time and defaults, then replaces the base's
 * "General" category.
 */
using System;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// Helper class for log messages from client
    /// </summary>
    public class LogClientMsg : LogMessage
    {
        public LogClientMsg()
        {
        }

        public LogClientMsg(string resourceKey, MessageSeverity sevirity, string xmlParams, Guid clientId, string clientName, string connectionInfo, string category) :
            base(resourceKey, sevirity, xmlParams)
        {
            ClientId = clientId;
            ClientName = clientName;
            ConnectionInfo = connectionInfo;
            // Category comes in as a plain string and overwrites the enum name the base
            // constructor set, so any text is accepted here.
            Category = category;
        }

        #region properties
        public Guid ClientId { get; set; }

        public string ClientName { get; set; }

        public string ConnectionInfo { get; set; }

        #endregion
    }
}
