/*
 * Models a reader that takes its number from the _num_virtual_rdr parameter and ignores link-state
 * changes.
 */
using MelsaNia.MelsaNiaRun.Objects.Version1.Packets;
using log4net;
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.Version1
{
	class VirtualReader : BaseReader
	{
		internal VirtualReader(Msg parameters, MessageSenderWrapper msgSender)
			: base(parameters, msgSender)
		{
		}

		internal override int? Number
		{
			get
			{
				int readerNumber = this._parameters.GetParamAsInt32("_num_virtual_rdr");

				// Values below 1000 give null: 999 yields null, while 1000 yields 1000.
				if (readerNumber >= 1000)
				{
					return readerNumber;
				}

				return null;
			}
		}

		/// <summary>
		/// Both state hooks return at once, so this reader neither records nor reports state.
		/// </summary>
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
