/*
 * Sends text for the keypad display as raw ASCII, without padding or a length byte. Characters
 * outside ASCII become '?'.
 */
using System.Collections.Generic;
using System.Text;
using System.Collections;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class SetLCDDisplay : CommandMessage
    {
        internal string Text { get; private set; }

        internal SetLCDDisplay(string text)
            : base(Command.SetLCDDisplay)
        {
            Text = text;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            return Encoding.ASCII.GetBytes(Text);
        }
    }
}
