/*
 * Writes names for up to four consecutive zones. The payload is the protocol-encoded start zone, a
 * count byte, then one 32-character ASCII block per text.
 */
using System.Collections.Generic;
using System.Text;
using System.Collections;
using DRAREREX.QuadeDor.Protocol.Consts;

namespace DRAREREX.QuadeDor.Protocol.Messages.Commands
{
    class SetZoneText: CommandMessage
    {
        internal int StartZoneNumber { get; private set; }
        internal string[] ZoneText { get; private set; }

        internal SetZoneText(int zoneNumber, string zoneText1, string zoneText2 = null, string zoneText3 = null, string zoneText4 = null)
            : base(Command.SetZoneText)
        {
            ZoneText = new [] { zoneText1, zoneText2, zoneText3, zoneText4 };
            StartZoneNumber = zoneNumber;
        }

        protected override IEnumerable<byte> GetCommandSpecificData(IProtocol protocol)
        {
            // First text must not be null
            var result = new List<byte>();
            // Each name is space-padded to 32 characters before ASCII encoding.
            result.AddRange(Encoding.ASCII.GetBytes(ZoneText[0].PadRight(32)));

            byte textNumber;
            // The loop ends at the first null, and textNumber is left as the number of texts
            // added. For example, two texts followed by null give 2, and all four give 4.
            for (textNumber = 1; textNumber < 4; textNumber++)
            {
                 if (ZoneText[textNumber] == null)
                {
                    break;
                }
                result.AddRange(Encoding.ASCII.GetBytes(ZoneText[textNumber].PadRight(32)));
            }

            // The count is inserted first, then InsertRange puts the zone-number bytes ahead of
            // it. This gives zone number, count, texts, and works whatever length GetZoneNumber
            // returns.
            result.Insert(0, textNumber);
            result.InsertRange(0, protocol.GetZoneNumber(StartZoneNumber));

            return result;
        }
    }
}
