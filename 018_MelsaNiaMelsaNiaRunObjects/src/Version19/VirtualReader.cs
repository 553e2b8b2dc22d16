/*
 * A reader with no state of its own that takes its number from the "_num_virtual_rdr" parameter.
 * Link state changes have no effect on it.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Objects.Version19.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version19
{
    /// <summary>
    /// Виртуальный считыватель.
    /// </summary>
    internal class VirtualReader: BaseReader
    {
        internal VirtualReader(Msg parameters, MessageSenderWrapper msgSender) : base(parameters, msgSender)
        { }

        internal override int? Number
        {
            get
            {
                // The value is read again on every access. A value of 1005 gives 1005, while 12
                // gives null, so code that calls Number.Value on this reader throws for values
                // below 1000.
                int inum = _parameters.GetParamAsInt32("_num_virtual_rdr");
                if (inum >= 1000)
                    return inum;
                else
                    return null;
            }
        }

        /// <summary>
        /// Both overrides are empty, so link state updates for this reader and its parent do
        /// nothing.
        /// </summary>
        internal override void UpdateState(LinkState newState)
        { }

        internal override void ParentStateUpdated(LinkState newState)
        { }
    }
}
