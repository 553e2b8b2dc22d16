using QuadeDor.suprema_run.SDK.Base;
using QuadeDor.suprema_run.SDK.BioStar1;
using QuadeDor.suprema_run.SDK.BioStar1.API;
using QuadeDor.suprema_run.Utils;
using DRAREREX.Misc;
using System.Threading;
using DRAREREX.Log;
using System.Collections.Generic;

namespace QuadeDor.suprema_run.Devices
{
    /// <summary>
    /// A slave that owns a live connection to one terminal and handles connect, disconnect and
    /// reconnect for it.
    /// </summary>
    class SupremaHost : SupremaSlave
    {
        #region Private Members

        private IConnection _connection;

        private string _ip;
        private int _port;
        private bool _autoreconnect;
        private int _autoreconnectTime;
        private Timer _autoreconnectTimer;

        #endregion

        #region Constructors

        public SupremaHost(Msg message) : base(message)
        {
            // Every terminal operation is queued as a task on this connection, so the operations
            // for one terminal run in the order they were added.
            _connection = new Connection();
            // The timer starts disarmed; start() arms it only when autoreconnect is enabled.
            _autoreconnectTimer = new Timer(reconnectTimeout);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Called by the root after INITS_PASSED, applying the parameters and then running the base
        /// initialization that the empty onInit override skips.
        /// </summary>
        internal void PostInit()
        {
            onSetParams(DrarerexParams);
            base.onInit(DrarerexParams);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Left empty on purpose so no connection is opened before the root confirms
        /// initialization.
        /// </summary>
        protected override void onInit(Msg message)
        {
        }

        protected override void onSetParams(Msg oldParams)
        {
            setParams(DrarerexParams);
            base.onSetParams(DrarerexParams);
        }

        protected override void onDisable()
        {
            stop();
        }

        protected override void onDelete()
        {
            stop();
        }

        #endregion Protected Methods

        #region External Events

        protected override IConnection Connection
        {
            get { return _connection; }
        }

        #endregion

        #region Public Methods

        public override void Release()
        {
            base.Release();
            stop();
        }

        #endregion Public Methods

        protected override void onMessage(Msg message)
        {
            // The base class handles the shared commands first; only the two host-specific actions
            // are added here.
            base.onMessage(message);

            switch (message.Action)
            {
                case "RECONNECT":
                    reconnect();
                    break;

                case "GET_DEVICE_ID":
                    getDeviceId();
                    break;
            }
        }

        #region Private Methods

        private void setParams(Msg msg)
        {
            // Any existing connection is closed first, so changing parameters always reconnects
            // with the new address.
            stop();

            _ip = msg.GetParam("_ip");
            _port = msg.GetParamAsInt32("_port");
            _autoreconnect = msg.GetParamAsBool("_autoreconnect");
            // The setting is in seconds and the timer takes milliseconds, so 30 becomes 30000.
            _autoreconnectTime = msg.GetParamAsInt32("_autoreconnect_time") * 1000;

            start(_ip, _port);
        }

        private void start(string ip, int port)
        {
            _connection.AddTask(connectionCommand => connectionCommand.Connect(ip, port));

            if (_autoreconnect)
            {
                _autoreconnectTimer.Change(_autoreconnectTime, _autoreconnectTime);
            }
        }

        /// <summary>
        /// Blocks until the queued disconnect has actually run. Calling it from a task on this same
        /// connection would wait on itself forever.
        /// </summary>
        private void stop()
        {
            // The timer is disarmed first so it cannot queue a reconnect after the disconnect.
            _autoreconnectTimer.Change(Timeout.Infinite, Timeout.Infinite);
            var handler = new ManualResetEventSlim(false);

            _connection.AddTask(connectionCommand =>
            {
                var result = connectionCommand.Disconnect();
                handler.Set();
                return result;
            });

            handler.Wait();
        }

        private void reconnect()
        {
            _connection.AddTask(connectionCommand =>
            {
                var error = connectionCommand.Reconnect();
                if (error == BSError.Success)
                {
                    SendMessage("RECONNECT_SUCCESS");
                }
                else
                {
                    SendMessage("RECONNECT_FAIL", BSSDKErrorHelper.GetString(error));
                }
                return error;
            });
        }

        private void getDeviceId()
        {
            _connection.AddTask(connectionCommand =>
            {
                BSDeviceType deviceType;
                uint deviceId;
                var command = connectionCommand.GetDeviceId(out deviceType, out deviceId);
                if (command == BSError.Success)
                {
                    // The device type is stored as a byte, so only its low eight bits are kept.
                    UpdateObject(new Dictionary<string, object>
                    {
                        { "_id", deviceId },
                        { "_type", (byte)deviceType }
                    });
                    SendMessage("GET_DEVICE_ID_SUCCESS");
                }
                else
                {
                    SendMessage("GET_DEVICE_ID_FAIL", BSSDKErrorHelper.GetString(command));
                }

                return command;
            });
        }

        /// <summary>
        /// Runs on a timer thread and only queues work. A reconnect is attempted only after the
        /// connection has recorded an error, which is cleared before retrying.
        /// </summary>
        private void reconnectTimeout(object o)
        {
            _connection.AddTask(connectionCommand =>
            {
                if (connectionCommand.HasErrorConnection)
                {
                    connectionCommand.ResetConnectionErrors();
                    var error = connectionCommand.Reconnect();

                    if (error == BSError.Success)
                    {
                        SendMessage("AUTORECONNECT_SUCCESS");
                    }
                    else
                    {
                        SendMessage("AUTORECONNECT_FAIL", BSSDKErrorHelper.GetString(error));
                    }

                    return error;
                }

                // A healthy connection counts as success and sends no message.
                return BSError.Success;
            });
        }
        #endregion
    }
}
