/*
 * Holds the outcome of one connection command: a level (no error, connection failure or protocol
 * error), a message, and whether the same error code was reported for that command last time.
 */
namespace QuadeDor.keywatcher_run.Protocol
{
    #region -- ConnectionError --

    internal class ConnectionError
    {
        internal enum LevelError { NoError, Connection, Protocol }

        internal ConnectionError.LevelError Level { get; private set; }
        internal string Message { get; private set; }
        internal bool IsRepeat { get; private set; }

        public ConnectionError(ConnectionError.LevelError level, string message, bool isRepeat)
        {
            Level = level;
            Message = message;
            IsRepeat = isRepeat;
        }
    }

    #endregion
}
