/*
 * Sets two banks of outputs in one command. It sends four raw bytes in a fixed order: PC outputs,
 * PC mask, X10 outputs, X10 mask.
 */
using System.Collections.Generic;
using System.Collections;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    internal class SetPCX10Outputs : CommandMessage
    {
        internal byte PCOutputs { get; private set; }
        internal byte PCOutputsMask { get; private set; }
        internal byte X10Outputs { get; private set; }
        internal byte X10OutputsMask { get; private set; }

        internal SetPCX10Outputs(byte pcOutputs, byte pcMask, byte x10Outputs, byte x10Mask)
            : base(Command.SetPCX10Outputs)
        {
            PCOutputs = pcOutputs;
            PCOutputsMask = pcMask;
            X10Outputs = x10Outputs;
            X10OutputsMask = x10Mask;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            yield return PCOutputs;
            yield return PCOutputsMask;
            yield return X10Outputs;
            yield return X10OutputsMask;
        }
    }
}
