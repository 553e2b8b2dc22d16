/*
 * A reader whose number comes from the _num_virtual_rdr parameter and which ignores every
 * link-state update, both its own and its parent's.
 */
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version20
{
    class VirtualReader : BaseReader
    {
        internal VirtualReader(Msg parameters, MessageSenderWrapper msgSender) : base(parameters, msgSender) { }
        internal override int? Number
        {
            get
            {
                int number = _parameters.GetParamAsInt32("_num_virtual_rdr");
                // Values below 1000 yield null: 999 gives no number, while 1000 gives 1000.
                if (number >= 1000)
                    return number;
                return null;
            }
        }

        internal override void UpdateState(LinkState newState)
        {
            return;
        }

        internal override void ParentStateUpdated(LinkState newState)
        {
            return;
        }
    }
}
