/*
 * Represents an entrance group device with only the base Device behavior.
 */
using DRAREREX.Misc;

namespace JalmeMex.run.Devices
{
    internal class EntranceGroup : Device
    {
        internal EntranceGroup(Msg prms) : base(prms)
        {

        }
        protected override void onInit(Msg message)
        {
            base.onInit(message);
        }
    }
}
