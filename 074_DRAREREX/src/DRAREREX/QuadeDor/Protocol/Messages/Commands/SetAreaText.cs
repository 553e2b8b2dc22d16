/*
 * Writes names for up to eight consecutive areas in one command. The payload is the start area
 * byte, a count byte, then one 16-character ASCII block per text.
 */
using System.Collections.Generic;
using System.Text;
using System.Collections;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class SetAreaText: CommandMessage
    {
        internal byte StartAreaNumber { get; private set; }
        internal string[] AreaTexts { get; private set; }

        internal SetAreaText(byte areaNumber, string areaText1, string areaText2 = null, string areaText3 = null, string areaText4 = null,
            string areaText5 = null, string areaText6 = null, string areaText7 = null, string areaText8 = null)
            : base(Command.SetAreaText)
        {
            AreaTexts = new[] { areaText1, areaText2, areaText3, areaText4, areaText5, areaText6, areaText7, areaText8 };
            StartAreaNumber = areaNumber;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            // First text must not be null
            var result = new List<byte>();
            // PadRight fills each name with spaces to 16 characters before ASCII encoding, and
            // non-ASCII characters become '?'.
            result.AddRange(Encoding.ASCII.GetBytes(AreaTexts[0].PadRight(16)));

            byte textNumber;
            // The loop stops at the first null, so any text after a gap is dropped. textNumber
            // ends as the count sent: texts 1 and 2 set with 3 null gives 2, and all eight set
            // gives 8.
            for (textNumber = 1; textNumber < 8; textNumber++)
            {
                if (AreaTexts[textNumber] == null)
                {
                    break;
                }
                result.AddRange(Encoding.ASCII.GetBytes(AreaTexts[textNumber].PadRight(16)));
            }

            // Both inserts go to index 0, so the count is inserted first and then pushed back by
            // the area number. This yields area number, then count, then the text blocks.
            result.Insert(0, textNumber);
            result.Insert(0, StartAreaNumber);

            return result;
        }
    }
}
