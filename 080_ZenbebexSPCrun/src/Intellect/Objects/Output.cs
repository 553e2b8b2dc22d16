/*
 * Drives a boolean output. SET and RESET actions become OutputControlRequest frames sent through
 * the parent Panel, and state changes are reported back as the same two strings.
 */
namespace Zenbebex.SPC.run.Intellect.Objects
{
    using DRAREREX.Misc;
    using Protocol.PanelControlAndMonitoring;
    using Utils;

    internal class Output : StatebleIntellectObject<bool>
    {
        #region Properties
        internal override ushort Number => (ushort) DrarerexParams.GetParamAsInt32("number");
        #endregion

        #region Constructor
        /// <summary> <inheritdoc /> </summary>
        public Output(string id, JaldeRen.CreateChildDelegate creator) : base(id, creator)
        {
        }

        /// <summary> <inheritdoc /> </summary>
        public Output(Msg prms) : base(prms)
        {
        }
        #endregion

        #region Overrided methods
        /// <summary> <inheritdoc /> </summary>
        protected override void onMessage(Msg message)
        {
            // Any other action is ignored, with no message and no frame.
            if (message.Action == "SET" ||
                message.Action == "RESET")
            {
                // SET gives true and RESET gives false for the requested state.
                var state = message.Action == "SET";
                var frame = new OutputControlRequest(0, state, Number);
                var info = frame.Description;

                SendMessage("EXECUTING_COMMAND", info);
                GetParent<Panel>().SendRequest(this, frame, GetReactTimeout(message), true);
            }
        }

        /// <summary> <inheritdoc /> </summary>
        protected override string OnStateChangedMsg(bool oldValue, bool newValue)
        {
            // false reports "RESET" and true reports "SET", mirroring the two accepted actions.
            if (!State)
                return "RESET";

            return "SET";
        }
        #endregion
    }
}
