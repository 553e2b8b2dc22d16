/*
 * Command that disarms areas. The payload is the protocol's area bitmap alone, and calling it with
 * no area arguments passes an empty array through params.
 */
using System.Collections.Generic;
using System.Collections;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class DisarmAreas: CommandMessage
    {
        internal byte[] AreasToDisarm { get; private set; }

        internal DisarmAreas(params byte[] areas)
            : base(Command.DisarmAreas)
        {
            AreasToDisarm = areas;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            return protocol.GetAreaBitmap(AreasToDisarm);
        }
    }
}
