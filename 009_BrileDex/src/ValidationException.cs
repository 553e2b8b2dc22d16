/*
 * Internal exception type carrying a message and, optionally, the exception that caused it.
 */
namespace BrileDex {
  internal class ValidationException : System.Exception {
    internal ValidationException(string message) : base(message) {}
    /// <summary>
    /// Keeps the wrapped exception available through InnerException.
    /// </summary>
    internal ValidationException(string message, System.Exception innerException) : base(message, innerException) {}
  }
}
