/*
 * Process-wide singleton that routes error log entries to a Logger and client notifications to a
 * message exchange. Neither target has a default, so logger must be assigned before Error or
 * Exception, and the static messageExchange before NotifyClient; otherwise those calls throw
 * NullReferenceException.
 */
using System;
using Rennovio.Cams.DataTransfer;

namespace Rennovio.Cams.Core
{
	public class ErrorHandler
	{
		/// <summary>
		/// Built by the static initializer; the empty static constructor below keeps it from being
		/// created before the type is first used.
		/// </summary>
		private static readonly ErrorHandler instance = new ErrorHandler();

		public Logger logger;
		public static IMessageExchange messageExchange = null;

		static ErrorHandler()
		{
		}

		private ErrorHandler()
		{
		}

		public static ErrorHandler Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// Makes a log entry through the logger
		/// </summary>
		/// <param name="resourceKey">the resource key of the text to add to the log</param>
		/// <param name="severity">the severity of the event triggering the log entry</param>
		/// <param name="logCategory">the category of the log entry</param>
		/// <param name="parameterObjs">the parameters of the log entry</param>
		public void Error(string resourceKey, MessageSeverity severity, LogCategory logCategory, params object[] parameterObjs)
		{
			logger.Log(resourceKey, severity, logCategory, parameterObjs);
		}

		public void Exception(Cams3Exception exception, MessageSeverity severity, LogCategory logCategory)
		{
			// Takes the resource key and log parameters from the exception itself, so callers
			// supply only severity and category.
			logger.Log(exception.ResourceKey, severity, logCategory, exception.LogParams);
		}

		/// <summary>
		/// NotifyClient 'puts' data into the messageexchange queue for sending to the appropriate client or service
		/// </summary>
		/// <param name="resourceKey">The resource key to be addedto the LogPropertyTransfer message object</param>
		/// <param name="severity">The severity: High, Medium, Low</param>
		/// <param name="destination">The destination of the message</param>
		/// <param name="logParameters">The log parameters, added as xml to the message</param>
		/// <param name="cams3message">The message that carries the log properties.</param>
		public void NotifyClient(string resourceKey, MessageSeverity severity, int destination, LogParameters logParameters, Cams3Message cams3message)
		{
			// Packs the log details into a LogPropertyTransfer, which replaces the caller's
			// cams3message.Message before the message is posted.
			LogPropertyTransfer logProperty = new LogPropertyTransfer();
			logProperty.Destination = destination;
			logProperty.ResourceKey = resourceKey;
			logProperty.LogParametersString = logParameters.XmlParameters;
			logProperty.Severity = severity;

			cams3message.Message = logProperty;
			messageExchange.PostMessage(cams3message);

		}
	}
}
