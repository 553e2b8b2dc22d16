using DRAREREX.Misc;
using JaldeRen;
using JalmeMex.run.Utils;
using System.Linq;

namespace JalmeMex.run.Devices
{
    /// <summary>What the driver knows of an object of the system: its name and type there, an
    /// unconfirmed alarm, and the state its last command put it in.</summary>
    internal class DeviceState
    {
        internal string Name { get; set; }
        internal string Type { get; set; }
        internal bool Alarm { get; set; }
        internal ApStatus Status { get; set; }
    }

    /// <summary>
    /// An object of the driver under the root (controller, door, entrance, entrance group). Its
    /// parameters are those the search gave it, named after its kind ("ctrl_name", "ctrl_key";
    /// "door_name", "door_type", "service_key"; "e_name", "e_type"; "eg_name", "eg_type"): the one
    /// ending "_name" is its name in the system, "_type" its type, "_key" its key on the command socket.
    /// </summary>
    internal abstract class Device : TreeBase
    {
        internal DeviceState State { get; private set; }

        protected Device(Msg prms) : base(prms)
        {
            State = new DeviceState();
        }

        protected override void onInit(Msg message)
        {
            State.Name = paramEnding(message, "_name");
            State.Type = paramEnding(message, "_type");
        }

        internal void SendStateMessage(string state)
        {
            SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, state));
        }

        /// <summary>The object's key on the command socket.</summary>
        internal string GetKey()
        {
            return paramEnding(DrarerexParams, "_key");
        }

        static string paramEnding(Msg message, string suffix)
        {
            var name = message.GetParamNames().FirstOrDefault(n => n.EndsWith(suffix));
            return name == null ? string.Empty : message.GetParam(name);
        }
    }
}
