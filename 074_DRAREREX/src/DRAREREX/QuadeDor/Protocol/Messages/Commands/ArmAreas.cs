/*
 * Command that arms a set of areas. The payload is one arming-type byte followed by the area
 * bitmap that IProtocol builds from the listed area numbers.
 */
using System.Collections.Generic;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class ArmAreas: CommandMessage
    {
        internal ArmingType ArmType { get; private set; }
        internal byte[] AreasToArm { get; private set; }

        internal ArmAreas(ArmingType armType, params byte[] areas)
            : base(Command.ArmAreas)
        {
            ArmType = armType;
            AreasToArm = areas;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            // The type byte must come first. The bitmap's size is whatever the protocol returns,
            // so no fixed payload length is assumed here.
            var result = new List<byte>();
            result.Add((byte)ArmType);
            result.AddRange(protocol.GetAreaBitmap(AreasToArm));
            return result;
        }
    }
}
