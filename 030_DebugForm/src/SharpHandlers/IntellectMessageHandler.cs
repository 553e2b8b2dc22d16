using DRAREREX.Misc;
using System.Threading;

namespace SharpHandlers
{
    /// <summary>
    /// C# Message handler.
    /// </summary>
    public abstract class IntellectMessageHandler
    {
        /// <summary>
        /// Message sender for send message.
        /// </summary>
        private IMessageSender m_sender;
        /// <summary>
        /// Source id is source of message.
        /// </summary>
        private string m_sourceId;
        /// <summary>
        /// Property for <see cref="m_sender"/>.
        /// </summary>
        public IMessageSender MessageSender { get { return m_sender; } }
        /// <summary>
        /// Property for <see cref="m_sourceId"/>.
        /// </summary>
        public string SourceId { get { return m_sourceId; } }

        /// <summary>
        /// Constructor. Need source id.
        /// </summary>
        public IntellectMessageHandler(string sId)
        { m_sourceId = sId; }

        /// <summary>
        /// Set message sender.
        /// </summary>
        public void SetMessageSender(IMessageSender sender)
        { m_sender = sender; }

        /// <summary>
        /// Send message in secure.
        /// Halt method to wait sender.
        /// </summary>
        /// <param name="msg">Message for send.</param>
        /// <returns></returns>
        protected int SendMsg(ref Msg msg)
        {
            // Blocks the calling thread, polling every 100 ms, until SetMessageSender supplies a
            // sender. If no sender is ever set, this call never returns, so do not call it from
            // the thread that is expected to set the sender.
            while (m_sender == null)
            { Thread.Sleep(100); }
            // The message is passed by ref, so changes the sender makes to it are visible to the
            // caller. The return value is passed through unchanged.
            return m_sender.SendMsg(ref msg);
        }

        /// <summary>
        /// Called when the connection state with Intellect changes.
        /// </summary>
        /// <param name="connected">
        ///	True - Connect to Intellect. Event will be call after init.
        ///	False - Disconnect with Intellect. Event will be call before deinit.
        /// </param>
        /// <remarks>
        ///  Additional action for connect/disconnect, e.g.: database.
        /// </remarks>
        public virtual void OnIntellectConnectionStateChanged(bool connected)
        {
        }
        /// <summary>
        ///  Handle incoming message.
        /// </summary>
        /// <param name="msg">Message.</param>
        public abstract void OnMessage(ref Msg msg);
        /// <summary>
        /// Release handler.
        /// </summary>
        public abstract void Release();
    }
}
