/*
 * Writes log messages to the Windows event log, translating the program's own severity levels into
 * event log entry types, and defines a set of combinable log destination flags.
 */
using System;
using System.ServiceProcess;
using Rennovio.Common.Communication;
using Rennovio.Common.Core;
using System.Diagnostics;

namespace Rennovio.Cams.Core
{
    public class Cams3LoggerHelper
    {
        /// <summary>
        /// Each member is a distinct bit, so destinations combine with bitwise OR; for example
        /// MemoryListDest | EventLogDest is 0x6.
        /// </summary>
        [Flags()]
        public enum LogDestinationType
        {
            MessageBoxDest = 0x1,
            MemoryListDest = 0x2,
            EventLogDest = 0x4,
            ConsoleDest = 0x8
        }

        public Cams3LoggerHelper()
        {
        }

        /// <summary>
        /// sourceColumn is passed as the event source name. Error and FatalError both become Error
        /// entries, Message and Debug both become Information, and Warning stays Warning; any other
        /// severity writes nothing.
        /// </summary>
        public static void WriteToEventLog(string logMessage, MessageSeverity messageSeverity, string sourceColumn)
        {
            // Any failure from WriteEntry, such as a source that is not registered and cannot be
            // created, is caught and dropped, so logging never throws to the caller.
            try
            {
                switch (messageSeverity)
                {
                    case MessageSeverity.Error:
                    {
                        EventLog.WriteEntry(sourceColumn, logMessage, EventLogEntryType.Error);
                        break;
                    }
                    case MessageSeverity.FatalError:
                    {
                        EventLog.WriteEntry(sourceColumn, logMessage, EventLogEntryType.Error);
                        break;
                    }
                    case MessageSeverity.Message:
                    {
                        EventLog.WriteEntry(sourceColumn, logMessage, EventLogEntryType.Information);
                        break;
                    }
                    case MessageSeverity.Warning:
                    {
                        EventLog.WriteEntry(sourceColumn, logMessage, EventLogEntryType.Warning);
                        break;
                    }
                    case MessageSeverity.Debug:
                    {
                        EventLog.WriteEntry(sourceColumn, logMessage, EventLogEntryType.Information);
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
