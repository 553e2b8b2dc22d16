/*
 * Logging contract offering plain and composite-format informational messages.
 */
namespace TextReader {
	interface ILog {
		void Info(string message);
		void InfoFormat(string fmt, params object[] args);
	}
}
