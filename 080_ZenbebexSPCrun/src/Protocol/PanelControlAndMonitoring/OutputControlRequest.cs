/*
 * Switches one output on or off. OutputControlRequest sends a SetOutput or ResetOutput command for
 * a single number. OutputControlResponse reports the reply, adding a message for ReplyCode.Invalid
 * and echoing the request's number.
 */
using System;
using System.Collections.Generic;
using Property = Zenbebex.SPC.run.Properties.Resources;

namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal class OutputControlResponse : CommandResponseEx
    {
        protected override string OnGetDescription(string requestCommand)
        {
            if (Code == ReplyCode.Invalid)
            {
                return string.Format(@"Cannot be '{0}' because it is protected", requestCommand);
            }
            return base.OnGetDescription(requestCommand);
        }

        internal override ushort Number
        {
            get
            {
                // Falls back to 255 from the base when Request is not an OutputControlRequest,
                // including when it is null.
                OutputControlRequest request = this.Request as OutputControlRequest;
                if (request == null)
                    return base.Number;
                return request.Number;
            }
        }
    }
    internal class OutputControlRequest : CommandRequestEx<OutputControlResponse>
    {
        /// <summary>
        /// True selects SetOutput and false selects ResetOutput; the same flag picks the
        /// Description text.
        /// </summary>
        internal bool State;
        internal UInt16 Number;
        internal OutputControlRequest(uint destination, bool state, UInt16 number)
            : base(destination)
        {
            State = state;
            Number = number;
            Data = new List<byte>()
            {
                (byte)(State?CommandCode.SetOutput:CommandCode.ResetOutput)
            };
            // The number is written twice, so the payload is 5 bytes, the same start/stop shape as
            // the status requests, with start equal to stop.
            Data.AddRange(BitConverter.GetBytes(number));
            Data.AddRange(BitConverter.GetBytes(number));
        }

        internal override string Description
        {
            get
            {
                if (State == false)
                {
                    return Property.OutputCommand_Reset_Description;
                }
                return Property.OutputCommand_Set_Description;
            }
        }
    }
}
