/*
 * Converts between BS2Net CSN card structures and a facility/card-number string pair. The default
 * secure type maps its last three data bytes to a facility byte and a 16-bit number. Every other
 * mapped type uses the whole data buffer as one big-endian integer, with the type's map name as
 * the facility. Both directions and CheckCardType share one type-to-name map and its inverse.
 */
using BS2Net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace QuadeDor.zalrifen_run.Utils {
    internal static class CardConverter {
        /// <summary>
        /// These match two of the map's values below and must stay equal to them.
        /// </summary>
        internal const string SUPREMA_CSN = "suprema_csn";
        internal const string SUPREMA_0 = "suprema_0";

        internal static Boolean CheckCardType(String supremaCardType) {
            return _strToCardType.ContainsKey(supremaCardType);
        }

        /// <summary>
        /// Throws on a null card, and returns false with both outputs null when the card's type has
        /// no map entry.
        /// </summary>
        public static Boolean TryGetCardFromBS2NetCard(BS2NetCSNCard csn, out String fac, out String card) {
            if (csn == null)
                throw new ArgumentNullException("csn");

            fac = card = null;
            // This type is checked before the map lookup, so it always gets the numeric form even
            // though it is mapped too. For example, trailing bytes 05 01 02 give fac "5" and card
            // "258".
            if (csn.Type == BS2NetCardType.ACCESS_ON_SECURE_CARD_DEFAULT) {  // 0 (26)
                fac = csn.Data[csn.Data.Count - 3].ToString();
                card = ((csn.Data[csn.Data.Count - 2] << 8) | (csn.Data[csn.Data.Count - 1])).ToString();
            } else if (_cardTypeToStr.TryGetValue(csn.Type, out fac)) {
                // Data is stored most significant byte first while BigInteger reads least
                // significant first, hence the reversal; data ending 01 00 gives "256".
                card = (new BigInteger(csn.Data.AsEnumerable().Reverse().ToArray())).ToString();
            }

            return (fac != null && card != null);
        }

        public static Boolean TryGetBS2NetCardFromCard(String fac, String card, out BS2NetCSNCard csn) {
            if (fac == null)
                throw new ArgumentNullException("fac");
            if (card == null)
                throw new ArgumentNullException("card");

            csn = null;
            Byte facility;
            UInt16 cardNumber;
            // Only a facility of 0–255 together with a card of 0–65535 takes the default-type
            // form; a card above 65535 falls through to the integer form.
            if (Byte.TryParse(fac, out facility) && UInt16.TryParse(card, out cardNumber)) {
                csn = new BS2NetCSNCard();
                csn.Type = BS2NetCardType.ACCESS_ON_SECURE_CARD_DEFAULT;
                csn.Size = (Byte)csn.Data.Count;
                csn.Data[csn.Data.Count - 3] = facility;
                csn.Data[csn.Data.Count - 2] = (Byte)(cardNumber >> 8);
                csn.Data[csn.Data.Count - 1] = (Byte)(cardNumber & 0xFF);

                return true;
            }

            BS2NetCardType value;
            // A facility not found among the map's names, even a numeric one, falls back to plain
            // CSN.
            BS2NetCardType cardType = _strToCardType.TryGetValue(fac, out value) ? value : BS2NetCardType.CSN;
            BigInteger cardNo;
            if (BigInteger.TryParse(card, out cardNo)) {
                csn = new BS2NetCSNCard();
                csn.Type = cardType;
                csn.Size = (Byte)csn.Data.Count;
                Byte[] cardData = cardNo.ToByteArray();
                // The little-endian bytes are padded with zeros up to the buffer size and then
                // reversed, so 256 gives {00, 01, 00...} and ends as ...00 01 00, matching the
                // reading side.
                Byte[] data = cardData.Concat(Enumerable.Repeat((Byte)0, csn.Data.Count - cardData.Length)).Reverse().ToArray();
                csn.Data.Fill(data);
                return true;
            }

            return false;
        }

        private static IReadOnlyDictionary<BS2NetCardType, String> _cardTypeToStr =  new Dictionary<BS2NetCardType, String>(){
            { BS2NetCardType.CSN,                               "suprema_csn"       },
            { BS2NetCardType.ACCESS_ON_SECURE_CARD,             "suprema_secure"    },
            { BS2NetCardType.ACCESS_ON_CSN_CARD,                "suprema_access"    },
            { BS2NetCardType.WIEGAND,                           "suprema"           },
            { BS2NetCardType.ACCESS_ON_SECURE_CARD_DEFAULT,     "suprema_0"         },

            { BS2NetCardType.KR_XPASS_DESFIRE,                  "suprema_1"         },
            { BS2NetCardType.KR_MOBILE,                         "zalrifen"         },
            { BS2NetCardType.KR_GIRO_A_TYPE,                    "suprema_3"         },
            { BS2NetCardType.KR_GIRO_RFID_A_TYPE,               "suprema_4"         },
            { BS2NetCardType.KR_GIRO_RFID_B_TYPE,               "suprema_5"         },
            { BS2NetCardType.KR_GIRO_RFID_DUAL,                 "suprema_6"         },
            { BS2NetCardType.KR_GIRO_A_TYPE_2,                  "suprema_7"         },
            { BS2NetCardType.KR_SUBWAY_DUALMODE_1,              "suprema_8"         },
            { BS2NetCardType.KR_SUBWAY_DUALMODE_2,              "suprema_9"         },
            { BS2NetCardType.KR_SUBWAY_RFID_A_TYPE,             "suprema_10"        },
            { BS2NetCardType.KR_SUBWAY_RFID_B_TYPE,             "suprema_11"        },
            { BS2NetCardType.KR_SUBWAY_TMONEY,                  "suprema_12"        },
            { BS2NetCardType.KR_GIRO_A_SR,                      "suprema_13"        },
            { BS2NetCardType.KR_SUBWAY_A_SR,                    "suprema_14"        }
        };

        /// <summary>
        /// Built once from the forward map, so the names there must stay unique.
        /// </summary>
        private static IReadOnlyDictionary<String, BS2NetCardType> _strToCardType =  _cardTypeToStr.ToDictionary(kvp => kvp.Value, kvp => kvp.Key);
    }
}
