/*
 * Sets outputs at one location by sending three bytes in a fixed order: the Location enum value,
 * the output states and then the mask, each passed through exactly as given.
 */
using System.Collections.Generic;
using System.Collections;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class SetOutputState : CommandMessage
    {
        internal Location Location { get; private set; }
        internal byte OutputStates { get; private set; }
        internal byte OutputsMask { get; private set; }

        internal SetOutputState(Location location, byte outputStates, byte outputMask)
            : base(Command.SetOutputState)
        {
            Location = location;
            OutputStates = outputStates;
            OutputsMask = outputMask;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            yield return (byte)Location;
            yield return OutputStates;
            yield return OutputsMask;
        }
    }
}
