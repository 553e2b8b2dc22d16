/*
 * Checks replies to panel commands and reads their reply code. CommandResponse accepts a parsed
 * frame only when it carries PanelCmd with minor code 2 and a non-empty payload. CommandResponseEx
 * adds to that check by reading payload byte 0 as the ReplyCode. It turns that code into HasError
 * and a message built around the linked request's Description.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal class CommandResponseEx : CommandResponse
    {
        protected ReplyCode Code;

        /// <summary>
        /// Defaults to byte.MaxValue, 255; the control responses override it to return the entity
        /// number of their request.
        /// </summary>
        internal virtual ushort Number
        {
            get { return byte.MaxValue; }
        }

        internal override bool HasError
        {
            get { return Code != ReplyCode.NoError; }
        }

        internal override string Description
        {
            // Request must be set, as EdpRequest<T>.GetResponse does, or this getter throws
            // NullReferenceException.
            get { return OnGetDescription(Request.Description); }
        }

        protected virtual string OnGetDescription(string requestCommand)
        {
            switch (Code)
            {
                case ReplyCode.NotEnabled:
                    return string.Format(@"'{0}' command are not enabled at panel", requestCommand);
                case ReplyCode.NotImplemented:
                    return string.Format(@"'{0}' command is not implemented", requestCommand);
                case ReplyCode.NoReply:
                    return string.Format(@"'{0}' no reply", requestCommand);
                default:
                    return requestCommand;
            }
        }

        protected override bool OnParseData(List<byte> data)
        {
            if (base.OnParseData(data))
            {
                Code = (ReplyCode)(Data[0]);
                return true;
            }
            return false;
        }
    }

    internal class CommandResponse : EdpResponse
    {
        protected override bool OnParseData(List<byte> data)
        {
            return CommandMajor == FunctionCode.PanelCmd && CommandMinor == 2 && Data.Any();
        }
    }
}
