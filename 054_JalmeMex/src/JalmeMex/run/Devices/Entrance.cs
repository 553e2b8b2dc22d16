/*
 * Represents an entrance device whose "e_id" parameter is its id; Finder matches entrance groups
 * against that id.
 */
using DRAREREX.Misc;
using JalmeMex.run.DeviceFinder;
using JalmeMex.run.Utils;

namespace JalmeMex.run.Devices
{
    internal class Entrance : Device
    {
        internal Entrance(Msg prms) : base(prms)
        {

        }
        protected override void onInit(Msg message)
        {
            base.onInit(message);
        }
        internal string GetId()
        {
            return DrarerexParams.GetParam("e_id");
        }
    }
}
