using System;
using System.Windows.Forms;
using SharpHandlers;
using DRAREREX.Misc;
using DebugForm;
using DRAREREX.IIDK;

namespace QuadeDor
{
    class CoreWorker : IMessageFilter, IMessageSender
    {
        static CoreWorker _instance;
        SafeMessageRouter _messageRouter = null;
        IntellectMessageHandler _intellectHandler = null;
        IIntellectConnector _intellectConnector = null;

        internal static CoreWorker Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CoreWorker();
                }
                return _instance;
            }
        }

        internal bool IsReleased { get; private set; } = false;

        CoreWorker()
        {
        }

        public int SendMsg(ref Msg msg)
        {
            // The router must already be set; this call has no null check.
            return _messageRouter.OnOutgoingMessage(ref msg);
        }

        private void OnConnected(object sender, EventArgs e)
        {
        }

        private void OnDisconnected(object sender, EventArgs e)
        {
        }

        public void OnMessage(object sender, DrarerexMessageEventArgs args)
        {
            _messageRouter.OnIncomingMessage(args.Message);
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == 0x0bd0)
            {
                // The null-conditional calls let shutdown proceed even if the router or handler
                // was never created.
                _messageRouter?.Release();
                _intellectHandler?.Release();
                IsReleased = true;
                Application.Exit();
                // Returning true consumes the message, so no window receives it; every other
                // message returns false and passes through.
                return true;
            }

            return false;
        }
    }
}
