/*
 * Builds the text of a TreeBuilder progress message in the form "LEVEL: context: text", with the
 * level chosen by the message type.
 */
namespace QuadeDor.bacnetwrapper_run.Utils.TreeBuild
{
    internal class TreeBuilderProcessEventArgs : System.EventArgs
    {
        internal enum MessageType
        {
            Info,
            Warning,
            Error,
        }

        internal string Message { get; private set; }

        /// <summary>
        /// For example, Error with text "Timeout" and arguments (addr, id) gives "ERROR: addr, id:
        /// Timeout", each argument rendered through ToString. A value outside the enum leaves
        /// Message null.
        /// </summary>
        public TreeBuilderProcessEventArgs(MessageType messageType, string text, params object[] targetArgs)
        {
            switch (messageType)
            {
                case MessageType.Info:
                    Message = $"INFO: {string.Join(", ", targetArgs)}: {text}";
                    break;
                case MessageType.Warning:
                    Message = $"WARNING: {string.Join(", ", targetArgs)}: {text}";
                    break;
                case MessageType.Error:
                    Message = $"ERROR: {string.Join(", ", targetArgs)}: {text}";
                    break;
            }
        }
    }
}
