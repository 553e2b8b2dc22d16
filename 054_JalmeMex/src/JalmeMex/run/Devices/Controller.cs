using DRAREREX.Misc;

namespace JalmeMex.run.Devices
{
    /// <summary>A controller of the system, found by the search ("ctrl_name", "ctrl_key"); its doors hang under it.</summary>
    internal class Controller : Device
    {
        internal Controller(Msg prms) : base(prms)
        {
        }

        internal string GetDeviceKey()
        {
            return GetKey();
        }
    }
}
