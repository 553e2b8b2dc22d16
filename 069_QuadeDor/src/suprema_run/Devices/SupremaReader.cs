/*
 * Reader node whose device id is derived from its parent device: for example, parent id 3 gives 3
 * * 16 + 14 = 62.
 */
namespace QuadeDor.suprema_run.Devices
{
    class SupremaReader : SupremaDevice
    {
        internal override uint DeviceId
        {
            get
            {
                return GetParent<SupremaDevice>().DeviceId * 16 + 14;
            }
        }

        internal SupremaReader(DRAREREX.Misc.Msg message)
            : base(message)
        {

        }
    }
}
