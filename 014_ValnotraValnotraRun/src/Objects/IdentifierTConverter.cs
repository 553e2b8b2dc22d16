/*
 * Converts between a card's code and facility values and one numeric identifier string, and builds
 * a user's identifier list. The instance holds two byte widths set by Reset. Get returns null
 * until Reset has run, so Reset must come first for any user with cards. Packing puts the code in
 * the low CARD_LENGTH bytes and the facility above it, and unpacking reads the same bytes back
 * from a record, so both directions rely on the same widths.
 */
using System;
using System.Collections.Generic;
using DRAREREX.Misc;
using JaldeRen;

namespace Valnotra.ValnotraRun.Objects
{
    class IdentifierTConverter
    {
        private static IdentifierTConverter _impl = null;
        /// <summary>
        /// Byte widths; together they must not exceed 8, the size of a long, or unpacking indexes
        /// past the byte array.
        /// </summary>
        private readonly int CARD_LENGTH;
        private readonly int FACILITY_LENGTH;
        private static object _lockObj = new object();

        private IdentifierTConverter(int cardLength, int facilityLength)
        {
            CARD_LENGTH = cardLength;
            FACILITY_LENGTH = facilityLength;
        }

        internal static IdentifierTConverter Get()
        {
            lock (_lockObj)
            {
                return _impl;
            }
        }

        internal static void Reset(int cardLength, int facilityLength)
        {
            lock (_lockObj)
            {
                _impl = new IdentifierTConverter(cardLength, facilityLength);
            }
        }

        internal static List<ProtocolDataTypes.identifier_t> GetIdentifierTListForUser(User user)
        {
            var result = new List<ProtocolDataTypes.identifier_t>();

            int code;
            // The code must parse as an int from 0 to 9999, but the stored string is sent as
            // written, e.g. "0042" stays "0042".
            if (user.ExtendedParams.ContainsKey("valnotra_code") && int.TryParse(user.ExtendedParams["valnotra_code"], out code) && code >= 0 && code <= 9999)
            {
                var identifier_t = new ProtocolDataTypes.identifier_t(ProtocolDataTypes.identifier_t.QualifType.KEYBENTRYCODE, user.ExtendedParams["valnotra_code"]);
                result.Add(identifier_t);
            }

            foreach (User.Card card in user.Cards)
            {
                string identifierT;
                // A card that fails to convert is logged and skipped, and the remaining cards are
                // still added.
                if (Get().ConvertCardToIdenifierT(card.Code, card.Facility, out identifierT))
                {
                    result.Add(new ProtocolDataTypes.identifier_t(ProtocolDataTypes.identifier_t.QualifType.UNUM, identifierT));
                }
            }
            return result;
        }

        internal bool ConvertCardToIdenifierT(string code, string facility, out string identifierT)
        {
            try
            {
                // E.g. with CARD_LENGTH 2, facility 5 and code 1000: 5 << 16 = 327680, plus 1000
                // gives "328680".
                long identifierT_uint64 = (Convert.ToInt64(facility) << (CARD_LENGTH * 8)) + Convert.ToInt64(code);

                identifierT = identifierT_uint64.ToString();

                return true;
            }
            catch (Exception e)
            {
                // Non-numeric or out-of-range text lands here; the out value is empty, so callers
                // must check the returned flag.
                Program.Log.InfoFormat("Failed to convert card to identifier_t. Code: {0} Facility: {1} Exception: {2}", code, facility, e.ToString());

                identifierT = string.Empty;

                return false;
            }
        }

        internal bool GetCardAndFacilityCodeFromIdentifierTRecord(UslRecord uslRecord, ref long code, ref long facility)
        {
            UslData data = uslRecord.GetFieldByFid(11);

            if (data == null)
            {
                return false; // Признак disp_param обязателен
            }

            UslRecord disp_param = data as UslRecord;

            UslData type = disp_param.GetFieldByFid(1);
            if (type == null || ((UslUint)type).Value != 1)
            {
                return false;  // Из всех видов идентификаторов мы поддерживаем только идентификатор uNum
            }

            UslData UNum_data = disp_param.GetFieldByFid(2);

            if (UNum_data == null)
            {
                return false; // Признак UNum пуска ключа обязателен
            }

            // The decimal string becomes a long that is split into bytes, low byte first on
            // little-endian machines.
            byte[] uNum_uInt64 = BitConverter.GetBytes(Convert.ToInt64(((UslString)UNum_data).Value));

            // Continuing the example, 328680 is the bytes E8 03 05 00 ..., so code reads 0xE8 +
            // (0x03 << 8) = 1000.
            code = 0;
            int i;
            for (i = 0; i < CARD_LENGTH; i++)
            {
                code += ((long)uNum_uInt64[i] << (i * 8));
            }

            // The next FACILITY_LENGTH bytes, shifted down so that they start at bit zero, give
            // facility 5.
            facility = 0;
            for (int j = CARD_LENGTH, k = 0; j < CARD_LENGTH + FACILITY_LENGTH; j++, k++)
            {
                facility += ((long)uNum_uInt64[j] << (k * 8));
            }

            return true;
        }
    }
}
