/*
 * Receives every message for this driver and routes it by source type. Root messages set up shared
 * settings, the user configuration parser and the state services, or are copied to every panel;
 * panel messages create, delete, test or forward to one Satel kept in a dictionary by id. User
 * changes from the parser are queued on every panel, and Release shuts down all panels and then
 * the state manager.
 */
namespace Satel2Run
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;

    using DRAREREX.Misc;
    using global::Satel2Run.Satel2Run;
    using SharpHandlers;
    using JaldeRen;

    internal class SatelRoot : IntellectMessageHandler
    {
        /// <summary>
        /// Holds the "dynamic" setting of the latest root INIT or SET_PARAMS, exposed as
        /// ManageUsers.
        /// </summary>
        private bool _dynamic;
        /// <summary>
        /// Non-null once the root has had INIT; a second INIT throws.
        /// </summary>
        private Msg _settings;

        internal bool ManageUsers
        {
            get
            {
                return _dynamic;
            }
        }

        /// <summary>
        /// Panels by their message SourceId.
        /// </summary>
        private readonly Dictionary<string, Satel> _satels = new Dictionary<string, Satel>();

        /// <summary>
        /// Last state sent for the root; starts empty so the first setState always sends.
        /// </summary>
        private string _state = "";

        internal SatelRoot(string intellectId) : base(intellectId)
        {
        }

        public override void OnMessage(ref Msg msg)
        {
            switch (msg.SourceType)
            {
                case "SATEL2_ROOT":
                    handleRootReact(msg);
                    break;
                case "SATEL2":
                    handlePanelReact(msg);
                    break;
                case "SLAVE":
                    break;
                default: // dynamically added device, msg are passed to it as answers
                    // Only the part before the first dot picks the panel, so a source id of "12.3"
                    // goes to panel "12".
                    var dynamicObjId = msg.SourceId.Split('.')[0];
                    if (_satels.ContainsKey(dynamicObjId))
                    {
                        _satels[dynamicObjId].OnMessage(msg);
                    }
                    break;
            }
        }

        public override void Release()
        {

            foreach (var satel in _satels.Values)
            {
                satel.Release();
            }
            StatesManager.Inst.Stop();
        }

        private void handleRootReact(Msg react)
        {
            Program.Log.InfoFormat("IN: {0}", react);
            switch (react.Action)
            {
                case "INIT":
                    if (_settings != null)
                    {
                        // Rejects a repeated INIT before any state or handler is set up again.
                        throw new ApplicationException("Double initialization of root object");
                    }
                    // State is reported before the user configuration is parsed and the state
                    // manager started.
                    setState(react, "LINK_SET");
                    initializeSprParser(react);
                    setMainParameters(react);
                    TempLevelsSupport.Inst.Init();
                    StatesManager.Inst.Initialize(react, this);
                    break;
                case "SET_PARAMS":
                    setMainParameters(react);
                    StatesManager.Inst.Initialize(react, this);
                    break;
                case "SET_CLOCK":
                case "SEND_ACCOUNTS":
                case "HANDLE_TROUBLE":
                case "READ_CONFIG":
                    doReactByAllControllers(react);
                    break;
                default:
                    break;
            }
            // Every root message, including unhandled actions, is also given to the parser once it
            // exists.
            SprParser parser = SprParser.Get();
            if (parser != null)
            {
                parser.OnDynamic(react, MessageSender);
            }
        }

        private void setMainParameters(Msg msg)
        {
            _settings = msg;
            _dynamic = msg.GetParamAsBool("dynamic");
        }

        private void initializeSprParser(Msg msg)
        {
            var parser = SprParser.Get();
            parser.ParseSPRConfig(msg, "time_zones", "access_levels", "accounts", "departments", "holidays");
            // Both this class and the temporary-levels support get each user change.
            parser.OnUserDynamic += onUserDynamic;
            parser.OnUserDynamic += TempLevelsSupport.Inst.OnUserDynamic;
        }

        private void onUserDynamic(object sender, DynamicArgs<User> e)
        {
            foreach (var satel in _satels.Values)
            {
                // Each panel gets the same event in its own queue.
                satel.UserDynamicMsgs.Enqueue(e);
            }
        }

        private void handlePanelReact(Msg msg)
        {
            switch (msg.Action)
            {
                case "INIT":
                    // INIT for a panel id that already exists releases the old Satel and
                    // replaces it.
                    Satel oldSatel;
                    if (_satels.TryGetValue(msg.SourceId, out oldSatel))
                    {
                        oldSatel.Release();
                    }
                    var newSatel = new Satel(msg.SourceId, this);
                    _satels[msg.SourceId] = newSatel;
                    newSatel.OnMessage(msg);
                    break;
                case "DELETE":
                    if (_satels.ContainsKey(msg.SourceId))
                    {
                        _satels[msg.SourceId].Release();
                        _satels.Remove(msg.SourceId);
                    }
                    break;
                case "CHECK_NETWORK":
                    if (_satels.ContainsKey(msg.SourceId))
                    {
                        // The test runs on this thread and sends its results through this root.
                        var networkTest = new NetworkTest(this);
                        networkTest.TestNetworkConection(msg, _satels[msg.SourceId]);
                    }
                    break;
                default:
                    if (_satels.ContainsKey(msg.SourceId))
                    {
                        _satels[msg.SourceId].OnMessage(msg);
                    }
                    break;
            }
        }

        private void doReactByAllControllers(Msg react)
        {
            foreach (var satel in _satels.Values)
            {
                // Each panel gets its own copy, retargeted to that panel, with the root id kept as
                // parent_id.
                var tReact = (Msg)react.Clone();
                tReact.SourceType = "SATEL2";
                tReact.SourceId = satel.Id;
                tReact.SetParam("parent_id", react.SourceId);
                satel.OnMessage(tReact);
            }
        }

        private void setState(Msg msg, string newState)
        {
            // Same state again sends nothing, so repeated INIT reports LINK_SET only once.
            if (newState == _state)
            {
                return;
            }
            _state = newState;
            var toSend = JaldeRen.CoreMessageHelper.GetSetStateMessage("SATEL2_ROOT", msg.SourceId, new string[]{newState});
            MessageSender.SendMsg(ref toSend);
        }
    }
}
