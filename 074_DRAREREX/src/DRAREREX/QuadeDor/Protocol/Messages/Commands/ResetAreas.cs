/*
 * Command that resets areas. The payload is the protocol's bitmap of the given area numbers and
 * nothing else.
 */
using System.Collections.Generic;
using System.Collections;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
	class ResetAreas : CommandMessage
	{
		internal byte[] AreasToReset { get; private set; }

		internal ResetAreas(params byte[] areas)
			: base(Command.ResetAreas)
		{
			AreasToReset = areas;
		}

		protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
		{
			return protocol.GetAreaBitmap(AreasToReset);
		}
	}
}
