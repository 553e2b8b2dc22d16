/*
 * Declares a message sender that exposes a CoreId and sends named actions.
 */
namespace QuadeDor.Interfaces
{
    internal interface ISendMsg
    {
        string CoreId { get; }

        void SendMessage(string action, string param0 = "");
        void SendMessage(string action, System.Collections.Generic.Dictionary<string, object> parameters);
        /// <summary>
        /// param defaults to null, so callers may omit it.
        /// </summary>
        void SendExtensionMessage(string action, System.Collections.Generic.IDictionary<string, object> param = null);
    }
}
