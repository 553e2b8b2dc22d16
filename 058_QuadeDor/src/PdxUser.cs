/*
 * Wraps a User with the panel's defaults: areas 1–8, default option bytes and the name "Ext " plus
 * the user's id, kept to 16 characters. The PIN is kept only if valid. The first parseable card is
 * packed into one int.
 */
using System.Collections.Generic;
using System.Linq;
using JaldeRen;

namespace QuadeDor
{
    internal class PdxUser : PdxObject<User>
    {
        internal string Name { get; private set; }

        internal int Level { get; set; }

        internal int TimeZone { get; set; }

        internal int[] Areas { get; set; }

        internal CommonOptions Options { get; set; }

        internal CardOptions CardOptions { get; set; }

        internal byte RemoteTemplate { get; set; }

        internal string Pin { get; private set; }

        internal int Card { get; private set; }

        internal PdxUser(User refUser) : base(refUser)
        {
            Areas = Enumerable.Range(1, 8).ToArray();
            // 0x6E decodes as Type 2 with Duress, Bypass, Stay and Force set, and ArmOnly and the
            // CodeKeypad bit clear.
            Options = 0x6E;
            CardOptions = 0x01; //only card_for_access=1
            Name = "Ext " + refUser.Id;
            // Keeps the last 16 characters, so a long id keeps its trailing digits.
            Name = Name.Length > 16 ? Name.Substring(Name.Length - 16, 16) : Name;
            // The PIN must be 2 to 6 digits; anything else becomes empty.
            if (!string.IsNullOrWhiteSpace(refUser.PinCode) &&
                refUser.PinCode.All(char.IsDigit) &&
                refUser.PinCode.Length >= 2 &&
                refUser.PinCode.Length <= 6)
            {
                Pin = refUser.PinCode;
            }
            else
                Pin = string.Empty;

            Card = getParadoxCardData(refUser.Cards);
        }

        private int getParadoxCardData(IEnumerable<User.Card> cards)
        {
            foreach (var card in cards)
            {
                ushort facility, code;
                if (ushort.TryParse(card.Facility, out facility) && ushort.TryParse(card.Code, out code))
                {
                    // Facility goes in the high 16 bits and code in the low 16; e.g. facility 1
                    // and code 2 give 65538. A facility of 32768 or more gives a negative int.
                    // Cards after the first parseable one are ignored.
                    return facility << 16 | code;
                }
            }
            return 0;
        }
    }
}
