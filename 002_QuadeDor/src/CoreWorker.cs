using System;
using System.Windows.Forms;
using SharpHandlers;
using DRAREREX.Misc;
using DebugForm;
using DRAREREX.IIDK;
using System.Threading.Tasks;
using QuadeDor.Objects;

namespace QuadeDor
{
    /// <summary>What the worker is asked to do with the AM object.</summary>
    internal enum WorkCommand
    {
        /// <summary>Link to the core, then load every object over the data service.</summary>
        Load
    }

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

        /// <summary>
        /// The core's port of the AM object's message channel. The part's code names none (it
        /// opens no DebugForm, which takes a run program's port as a constant); like those, it is
        /// a constant here: the part's number.
        /// </summary>
        internal const ushort CorePort = 2002;

        /// <summary>
        /// Load: the root becomes the handler of the core's messages (its sender is this worker),
        /// the worker links to the core at "Core IP Address", then the storage is loaded from the
        /// core's data service and handed to the root, which raises Initialized.
        /// </summary>
        internal void BeginWork(WorkCommand command, Root root)
        {
            if (command != WorkCommand.Load || _messageRouter != null)
                return;
            _intellectHandler = root;
            root.SetMessageSender(this);
            _intellectConnector = Utility.CreateNativeConnector();
            _messageRouter = new SafeMessageRouter(_intellectConnector.Send, root.OnMessage, null);
            _intellectConnector.OnMessage += OnMessage;
            string coreIp = DRAREREXRegInfo.GetValue("Core IP Address", "127.0.0.1");
            if (_intellectConnector.Connect(coreIp, CorePort, root.SourceId) != 0)
                System.Diagnostics.Trace.WriteLine($"am: core {coreIp}:{CorePort} not reached");
            Task.Run(async () =>
            {
                try
                {
                    var storage = await new DataConnector().Work(null, true);
                    root.SetStorage(storage);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, account_manager_run.Properties.Resources.ErrorCaption);
                    _messageRouter.Release();
                    IsReleased = true;
                    Application.Exit();
                }
            });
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
