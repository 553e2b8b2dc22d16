/*
 * Turns action strings received by an area object into SetAreaRequest frames, and reports area
 * state changes back as strings. onMessage hands the action and its reply timeout to ProcessReact.
 * ProcessReact picks an AreaStateCommand, announces the frame's description in an
 * EXECUTING_COMMAND message, and then passes the frame to the parent Panel's SendRequest.
 */
namespace Zenbebex.SPC.run.Intellect.Objects
{
    using System;
    using DRAREREX.Misc;
    using Protocol.PanelControlAndMonitoring;
    using Utils;

    internal class Area : StatebleIntellectObject<AreaState>
    {
        #region Properties
        /// <summary>
        /// Evaluated on every access, so each frame carries whatever the "number" parameter holds
        /// at that moment.
        /// </summary>
        internal override ushort Number => (ushort) DrarerexParams.GetParamAsInt32("number");
        #endregion

        #region Constructor
        /// <summary> <inheritdoc /> </summary>
        public Area(string id, JaldeRen.CreateChildDelegate creator) : base(id, creator)
        {
        }

        /// <summary> <inheritdoc /> </summary>
        public Area(Msg prms) : base(prms)
        {
        }
        #endregion

        #region Overrided methods
        /// <summary> <inheritdoc /> </summary>
        protected override void onMessage(Msg message)
        {
            ProcessReact(message.Action, GetReactTimeout(message));
        }

        /// <summary> <inheritdoc /> </summary>
        internal void ProcessReact(string action, TimeSpan? timeout)
        {
            // Every listed action overwrites this starting value. A null or unrecognised action
            // reaches default and returns before any message or frame is sent.
            var command = AreaStateCommand.Set;

            switch (action)
            {
                case ("SET"):
                    command = AreaStateCommand.Set;
                    break;

                case ("UNSET"):
                    command = AreaStateCommand.Unset;
                    break;

                case ("PARTSET_A"):
                    command = AreaStateCommand.PartsetA;
                    break;

                case ("PARTSET_B"):
                    command = AreaStateCommand.PartsetB;
                    break;

                case ("FORCE_SET"):
                    command = AreaStateCommand.ForceSet;
                    break;

                case ("SET_DELAY"):
                    command = AreaStateCommand.SetDelay;
                    break;

                default: return;
            }
            var frame = new SetAreaRequest(0, command, Number);
            var info = frame.Description;

            // The description message goes out before the request is handed to the Panel.
            SendMessage("EXECUTING_COMMAND", info);
            GetParent<Panel>().SendRequest(this, frame, timeout, true);
        }

        /// <summary> <inheritdoc /> </summary>
        protected override string OnStateChangedMsg(AreaState oldValue, AreaState newValue)
        {
            // Reads the current State, not the two arguments. The strings match the action names
            // ProcessReact accepts: Fullset reports "SET", and any state not listed reports
            // "UNSET".
            switch (State)
            {
                case AreaState.Partset_A: return "PARTSET_A";
                case AreaState.Partset_B: return "PARTSET_B";
                case AreaState.Fullset: return "SET";

                default: return "UNSET";
            }
        }
        #endregion
    }
}
