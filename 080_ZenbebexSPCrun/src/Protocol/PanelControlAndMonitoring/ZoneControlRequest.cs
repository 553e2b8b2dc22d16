/*
 * Inhibits, deinhibits, isolates or deisolates one zone. ZoneControlRequest sends the
 * ZoneStateCommand byte and the zone number. ZoneControlResponse maps ReplyCode.Invalid and
 * NotReady to zone-specific messages and reuses the request's Description and number.
 */
using System;
using System.Collections.Generic;
using Property = Zenbebex.SPC.run.Properties.Resources;

namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal class ZoneControlResponse : CommandResponseEx
    {
        protected override string OnGetDescription(string requestCommand)
        {
            switch (Code)
            {
                case ReplyCode.Invalid:
                    return string.Format(@"'{0}'. Zone number is invalid", requestCommand);
                case ReplyCode.NotReady:
                    return string.Format(@"'{0}' command cannot be acted upon", requestCommand);
                default:
                    return base.OnGetDescription(requestCommand);
            }
        }

        internal override ushort Number
        {
            get
            {
                // Falls back to 255 from the base when Request is not a ZoneControlRequest,
                // including when it was never set.
                ZoneControlRequest request = this.Request as ZoneControlRequest;
                if (request == null)
                    return base.Number;
                return request.Number;
            }
        }
    }

    internal class ZoneControlRequest : CommandRequestEx<ZoneControlResponse>
    {
        internal UInt16 Number;
        /// <summary>
        /// Cast to a single byte, which becomes the first byte of the payload.
        /// </summary>
        internal ZoneStateCommand State;

        public ZoneControlRequest(uint destination, UInt16 number, ZoneStateCommand state)
            : base(destination)
        {
            State = state;
            Number = number;
            Data = new List<byte>() {
                (byte)State
            };
            // The number goes in twice, as start and stop of a one-zone range; zone 7 on a
            // little-endian host gives the command byte, 07 00, 07 00.
            Data.AddRange(BitConverter.GetBytes(number));
            Data.AddRange(BitConverter.GetBytes(number));
        }

        internal override string Description
        {
            get
            {
                // Unlisted commands give an empty Description, which CommandResponseEx then embeds
                // in its reply messages.
                switch(State)
                {
                    case ZoneStateCommand.Inhibit:
                        return Property.ZoneCommand_Inhibit_Description;
                    case ZoneStateCommand.Deinhibit:
                        return Property.ZoneCommand_Deinhibit_Description;
                    case ZoneStateCommand.Isolate:
                        return Property.ZoneCommand_Isolate_Description;
                    case ZoneStateCommand.Deisolate:
                        return Property.ZoneCommand_Deisolate_Description;
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
