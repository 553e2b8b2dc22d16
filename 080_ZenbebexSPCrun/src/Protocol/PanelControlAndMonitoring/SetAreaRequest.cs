/*
 * Changes the set state of one area. SetAreaRequest sends an AreaStateCommand byte followed by the
 * area number. SetAreaResponse turns the panel's reply code into a message for invalid numbers,
 * engineer mode and areas not ready, and leaves other codes to CommandResponseEx.
 */
using System;
using System.Collections.Generic;
using Property = Zenbebex.SPC.run.Properties.Resources;

namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal class SetAreaResponse : CommandResponseEx
    {
        protected override string OnGetDescription(string requestCommand)
        {
            switch (Code)
            {
                case ReplyCode.Invalid:
                    return string.Format(@"'{0}'. Area number is invalid", requestCommand);
                case ReplyCode.EngineerMode:
                    return string.Format(@"'{0}'. Panel is in full engineer mode", requestCommand);
                case ReplyCode.NotReady:
                    return string.Format(@"'{0}'. Area not ready", requestCommand);
                default:
                    return base.OnGetDescription(requestCommand);
            }
        }

        internal override ushort Number
        {
            get
            {
                // Returns the request's area number, or 255 from the base when Request is null or
                // of another type.
                SetAreaRequest request = this.Request as SetAreaRequest;
                if (request == null)
                    return base.Number;
                return request.Number;
            }
        }
    }

    internal class SetAreaRequest : CommandRequestEx<SetAreaResponse>
    {
        /// <summary>
        /// Cast to one byte for the payload, so only its low 8 bits are sent.
        /// </summary>
        internal AreaStateCommand State;
        internal UInt16 Number;

        public SetAreaRequest(uint destination, AreaStateCommand state, UInt16 number) : base(destination)
        {
            State = state;
            Number = number;
            // Unlike zone and output control, the number is written only once: command byte plus
            // two number bytes make a 3-byte payload and a 24-byte frame.
            Data = new List<byte>()
            {
                (byte)State
            };
            Data.AddRange(BitConverter.GetBytes(Number));
        }

        internal override string Description
        {
            get
            {
                // Commands not listed, including values outside the enum, give an empty string,
                // the same as the default Description in EdpFrame.
                switch (State)
                {
                    case AreaStateCommand.Set:
                        return Property.AreaCommand_Set_Description;
                    case AreaStateCommand.Unset:
                        return Property.AreaCommand_Unset_Description;
                    case AreaStateCommand.PartsetA:
                        return Property.AreaCommand_PartsetA_Description;
                    case AreaStateCommand.PartsetB:
                        return Property.AreaCommand_PartsetB_Description;
                    case AreaStateCommand.ForceSet:
                        return Property.AreaCommand_ForceSet_Description;
                    case AreaStateCommand.SetDelay:
                        return Property.AreaCommand_SetDelay_Description;
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
