using System.Collections.Generic;
using DRAREREX.Misc;
using JaldeRen;
using QuadeDor.Base.Storage;

namespace QuadeDor.Base
{
    /// <summary>
    /// An object of the core served by the program: made by the devices factory from the core's
    /// INIT, kept in App.Inst.Storage, and given the core's messages for it (DevicesHandler).
    /// Sends its events, states and parameter changes to the core through App.Inst.
    /// </summary>
    internal abstract class BaseDevice
    {
        private DeviceState _state;

        public string IntellectType { get; internal set; }
        public string IntellectId { get; internal set; }
        public string IntellectName { get; private set; }

        public virtual void OnInit(Msg msg)
        {
            IntellectName = msg.GetParam("name");
        }

        public virtual void OnSetParams(Msg msg)
        {
            if (msg.ContainsParam("name"))
                IntellectName = msg.GetParam("name");
        }

        public virtual void OnMessage(Msg msg) { }

        public virtual void OnDelete() { }

        /// <summary>
        /// An event of this object; param0 only when given.
        /// </summary>
        public void SendMessage(string action, string param0)
        {
            App.Inst.SendMessage(IntellectType, IntellectId, action, param0);
        }

        /// <summary>
        /// Sends the states to the core when they differ from the last ones sent, or always with force.
        /// </summary>
        public void SetState(DeviceState state, bool force)
        {
            lock (this)
            {
                if (!force && state.Equals(_state))
                    return;
                _state = state.Clone();
            }
            Msg msg = CoreMessageHelper.GetSetStateMessage(IntellectType, IntellectId, state.ToStrings());
            App.Inst.SendMessage(ref msg);
        }

        /// <summary>
        /// Stores the parameters in the core's object.
        /// </summary>
        public void UpdateObject(Dictionary<string, object> parameters)
        {
            Msg msg = CoreMessageHelper.GetUpdateObjectMessage(IntellectType, IntellectId, parameters);
            App.Inst.SendMessage(ref msg);
        }
    }
}
