/*
 * Holds one log entry: a resource key naming the message text, a severity, the parameters as XML,
 * a category name and flags for where it goes. Every constructor with arguments chains to the
 * parameterless one, so DisplayToScreen starts true. Each then stamps the current UTC time and
 * sets Destination to 4.
 */
using System;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// Helper class for messages that are logged within Cams
    /// </summary>
    public class LogMessage : ITimedClass
    {
        #region properties
        public DateTime Time { get; set; }

        //message is taken from a .resx file
        public string ResourceKey { get; set; }

        public MessageSeverity Sevirity { get; set; }

        public string XmlParams { get; set; }

        public int Destination { get; set; }

        public string Category { get; set; }

        public bool LogToServer { get; set; }

        public bool DisplayToScreen { get; set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Used alone, this leaves Time at DateTime.MinValue, Category null and Destination 0.
        /// Callers that fill properties one by one must set these themselves.
        /// </summary>
        public LogMessage()
        {
            //DEFAULT: display all logs to screen
            DisplayToScreen = true;
        }
       

        public LogMessage(string resourceKey, MessageSeverity sevirity, string xmlParams)
            : this()
        {
            Time = DateTime.UtcNow;
            ResourceKey = resourceKey;
            Sevirity = sevirity;
            XmlParams = xmlParams;
            Destination = 4;//DEFAULT destination
            Category = Enum.GetName(typeof(LogCategory), LogCategory.General);

        }

        /// <summary>
        /// For messages without parameters, XmlParams is taken from a freshly built LogParameters,
        /// which holds just an empty Parameters element.
        /// </summary>
        public LogMessage(string resourceKey, MessageSeverity sevirity)
            : this()
        {
            LogParameters parameters = new LogParameters();

            Time = DateTime.UtcNow;
            ResourceKey = resourceKey;
            Sevirity = sevirity;
            XmlParams = parameters.XmlParameters;
            Destination = 4;//DEFAULT destination
            Category = Enum.GetName(typeof(LogCategory), LogCategory.General);

        }

        public LogMessage(string resourceKey, MessageSeverity sevirity, string xmlParams, LogCategory cat)
            : this()
        {
            Time = DateTime.UtcNow;
            ResourceKey = resourceKey;
            Sevirity = sevirity;
            XmlParams = xmlParams;

            //DEFAULT destination
            Destination = 4;
            // The category is stored as its enum name, e.g. LogCategory.General becomes the string
            // "General".
            Category = Enum.GetName(typeof(LogCategory), cat);
        }
        
        #endregion
    }
  
}
