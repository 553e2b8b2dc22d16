using Rennovio.Cams.DataTransfer;
using Rennovio.Cams.Core;

namespace Rennovio.Cams.Core
{
    // The logging levels are used to create synonyms to the related MessageSeverity enum values
    public abstract class Logger
    {
        protected abstract uint messageType
        {
            get;
            set;
        }

        public static IMessageExchange messageExchange = null;

        public static MessageSeverity MinimumLogLevel = MessageSeverity.Message;

        /// <summary>
        /// Log server message
        /// </summary>
        /// <param name="resourceKey"></param>
        /// <param name="severity"></param>
        public virtual void Log(string resourceKey, MessageSeverity severity, LogCategory logCategory, params object[] parameterObjs)
        {
            Log(0, resourceKey, severity, logCategory, parameterObjs);
        }
        /// <summary>
        /// To be used by a Cams Server / Supervisor to post messages to the Cams2LogServer.
        /// </summary>
        /// <param name="serverId"></param>
        /// <param name="resourceKey"></param>
        /// <param name="severity"></param>
        /// <param name="parameterObjs"></param>
        public virtual void Log(int serverId, string resourceKey, MessageSeverity severity, LogCategory logCategory, params object[] parameterObjs)
        {
            // Without a configured exchange, logging is silently a no-op.
            if (messageExchange == null) return;

            // Relies on MessageSeverity ordering: values below the minimum are dropped before any
            // parameters are built.
            if (severity < MinimumLogLevel) return;

            // Some clients perform their own customized resourcestring in the parameterList.
            // Figure out how its passed to this function and add them to the list of parameters labeled (ResourceString)
            LogParameters logParameters = new LogParameters();
            for (int i = 0; i < parameterObjs.Length; i++)
            {
                // Null parameters are skipped, so parameter positions after a null shift down by
                // one.
                if (parameterObjs[i] != null)
                {
                    // Exact type comparison: a subclass of ResourceString is added as a plain
                    // value instead.
                    if (parameterObjs[i].GetType() == typeof(ResourceString))
                    {
                        logParameters.Add((ResourceString)parameterObjs[i]);
                    }
                    else
                    {
                        logParameters.Add(parameterObjs[i], null, null);
                    }
                }
            }
            LogMessage LogMessage;
            // No parameter element is sent when every parameter was null or none was given.
            if (logParameters.Parameters.Count > 0)
            {
                LogMessage = new LogMessage(resourceKey, severity, logParameters.XmlParameters, logCategory);
            }
            else
            {
                LogMessage = new LogMessage(resourceKey, severity, null, logCategory);
            }

            // messageType comes from the concrete logger, which decides how the server routes the
            // entry.
            messageExchange.PostMessage(new Cams3Message(messageType, LogMessage));
        }

        /// <summary>
        /// Logs a message using the supplied LogParameters class instead of resource parameter types
        /// </summary>
        /// <param name="resourceKey"></param>
        /// <param name="severity"></param>
        /// <param name="logCategory"></param>
        /// <param name="logParameters"></param>
        public virtual void Log(string resourceKey, MessageSeverity severity, LogCategory logCategory, LogParameters logParameters)
        {
            if (messageExchange == null) return;

            if (severity < MinimumLogLevel) return;

            LogMessage LogMessage;
            if (logParameters != null)
            {
                LogMessage = new LogMessage(resourceKey, severity, logParameters.XmlParameters, logCategory);
            }
            else
            {
                LogMessage = new LogMessage(resourceKey, severity, null, logCategory);
            }

            messageExchange.PostMessage(new Cams3Message(messageType, LogMessage));
        }
    }
}
