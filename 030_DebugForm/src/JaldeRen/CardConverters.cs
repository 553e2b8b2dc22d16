// Card-number converters of the personnel model (no part declares them): written from their callers
// in 048 (HikDevBase chooses one by the device's card_mode). A device keeps a card as one number
// written in decimal; the core keeps it as a facility code and a card code.
using System;
using System.Globalization;
using JaldeRen;

namespace CardConverters
{
    /// <summary>Converts a core card to the number a device keeps, and a device's number back.</summary>
    internal interface ICardConverter
    {
        /// <summary>The device's card number, or null when the card does not fit this format.</summary>
        string ConvertTo(User.Card card);
        /// <summary>The core's card, or null when the number is not one of this format.</summary>
        User.Card ConvertFrom(string card);
    }

    /// <summary>
    /// The default: the facility code in the bits above the 16-bit card code (facility * 65536 + code);
    /// a card without a facility code, or a code past 16 bits, is the code alone.
    /// </summary>
    internal sealed class FacilityHConverter : ICardConverter
    {
        public string ConvertTo(User.Card card)
        {
            if (card == null || !ulong.TryParse(card.Code, NumberStyles.None, CultureInfo.InvariantCulture, out var code))
                return null;
            if (string.IsNullOrEmpty(card.Facility) || code > 0xFFFF)
                return code.ToString(CultureInfo.InvariantCulture);
            if (!uint.TryParse(card.Facility, NumberStyles.None, CultureInfo.InvariantCulture, out var facility))
                return null;
            return (((ulong)facility << 16) | code).ToString(CultureInfo.InvariantCulture);
        }

        public User.Card ConvertFrom(string card)
        {
            if (!ulong.TryParse(card, NumberStyles.None, CultureInfo.InvariantCulture, out var number))
                return null;
            var facility = number >> 16;
            return new User.Card((number & 0xFFFF).ToString(CultureInfo.InvariantCulture),
                facility == 0 ? string.Empty : facility.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Wiegand 26 (facility mask 0xFF) or 32 (0xFFFF): facility code in the bits above the 16-bit card
    /// code. With asString the device's number is written in hex digits, else in decimal.
    /// </summary>
    internal sealed class WiegandConverter : ICardConverter
    {
        private readonly bool _asString;
        private readonly uint _facilityMask;

        internal WiegandConverter(bool asString, uint facilityMask)
        {
            _asString = asString;
            _facilityMask = facilityMask;
        }

        public string ConvertTo(User.Card card)
        {
            if (card == null || !uint.TryParse(card.Code, NumberStyles.None, CultureInfo.InvariantCulture, out var code) || code > 0xFFFF)
                return null;
            uint facility = 0;
            if (!string.IsNullOrEmpty(card.Facility) &&
                (!uint.TryParse(card.Facility, NumberStyles.None, CultureInfo.InvariantCulture, out facility) || facility > _facilityMask))
                return null;
            var number = ((ulong)facility << 16) | code;
            return _asString ? number.ToString("X", CultureInfo.InvariantCulture) : number.ToString(CultureInfo.InvariantCulture);
        }

        public User.Card ConvertFrom(string card)
        {
            if (!ulong.TryParse(card, _asString ? NumberStyles.AllowHexSpecifier : NumberStyles.None, CultureInfo.InvariantCulture, out var number) ||
                (number >> 16) > _facilityMask)
                return null;
            return new User.Card((number & 0xFFFF).ToString(CultureInfo.InvariantCulture), (number >> 16).ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// A Mifare serial: the card code is the number, without a facility code; with leadingZeros the
    /// number is padded to 10 digits, and kept so when read back.
    /// </summary>
    internal sealed class MifareConverter : ICardConverter
    {
        private readonly bool _leadingZeros;

        internal MifareConverter(bool leadingZeros)
        {
            _leadingZeros = leadingZeros;
        }

        public string ConvertTo(User.Card card)
        {
            if (card == null || !ulong.TryParse(card.Code, NumberStyles.None, CultureInfo.InvariantCulture, out var code))
                return null;
            return _leadingZeros ? code.ToString("D10", CultureInfo.InvariantCulture) : code.ToString(CultureInfo.InvariantCulture);
        }

        public User.Card ConvertFrom(string card)
        {
            if (!ulong.TryParse(card, NumberStyles.None, CultureInfo.InvariantCulture, out var number))
                return null;
            return new User.Card(_leadingZeros ? card : number.ToString(CultureInfo.InvariantCulture), string.Empty);
        }
    }
}
