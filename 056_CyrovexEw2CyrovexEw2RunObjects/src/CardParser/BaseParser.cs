using System;

namespace CyrovexEw2.CyrovexEw2Run.CardParser {
    /// <summary>
    /// A card format of the controllers ("_card_format"): how facility and code make the card
    /// value kept in card records and sent in events (eight bytes, most significant first).
    /// </summary>
    internal abstract class BaseParser {
        /// <summary>0 Wiegand 26 (8-bit facility, 16-bit code), 1 Wiegand 34 (16 + 16); other values give Wiegand 26.</summary>
        internal static BaseParser Create(int cardFormat) {
            switch (cardFormat) {
                case 1:
                    return new WiegandParser(34, 16, 0x01);
                default:
                    return new WiegandParser(26, 8, 0x00);
            }
        }

        /// <summary>Bits a reader sends for one card (written at 0x304030 and in each card record).</summary>
        internal abstract byte GetBitsCount();
        /// <summary>The card-format byte at 0x304047.</summary>
        internal abstract byte Get304047Byte();
        /// <summary>A record for code 0 / facility 0 leads the card area.</summary>
        internal abstract bool UsePrefix { get; }
        internal abstract ulong ConvertToInt(ulong facility, ulong code);
        internal abstract bool TryParse(byte[] data, int offset, out long facility, out long code);

        protected static ulong ReadValue(byte[] data, int offset) {
            ulong value = 0;
            for (int i = 0; i < 8; ++i) {
                value = (value << 8) | data[offset + i];
            }
            return value;
        }
    }

    /// <summary>
    /// Wiegand: an even parity bit over the first half of the data bits, facility then code, and
    /// an odd parity bit over the second half.
    /// </summary>
    internal class WiegandParser : BaseParser {
        private readonly int _bits;
        private readonly int _facilityBits;
        private readonly byte _formatByte;

        internal WiegandParser(int bits, int facilityBits, byte formatByte) {
            _bits = bits;
            _facilityBits = facilityBits;
            _formatByte = formatByte;
        }

        private int CodeBits { get { return _bits - 2 - _facilityBits; } }

        internal override byte GetBitsCount() { return (byte)_bits; }
        internal override byte Get304047Byte() { return _formatByte; }
        internal override bool UsePrefix { get { return false; } }

        internal override ulong ConvertToInt(ulong facility, ulong code) {
            int dataBits = _bits - 2;
            ulong data = ((facility & mask(_facilityBits)) << CodeBits) | (code & mask(CodeBits));
            ulong high = data >> (dataBits / 2);
            ulong low = data & mask(dataBits / 2);
            ulong evenBit = (ulong)(ones(high) % 2);
            ulong oddBit = (ulong)(1 - ones(low) % 2);
            return (evenBit << (_bits - 1)) | (data << 1) | oddBit;
        }

        internal override bool TryParse(byte[] data, int offset, out long facility, out long code) {
            facility = 0;
            code = 0;
            if (data == null || data.Length < offset + 8) {
                return false;
            }
            ulong value = ReadValue(data, offset);
            if ((value >> _bits) != 0) {
                return false;
            }
            ulong payload = (value >> 1) & mask(_bits - 2);
            ulong f = payload >> CodeBits;
            ulong c = payload & mask(CodeBits);
            if (ConvertToInt(f, c) != value) {
                return false;
            }
            facility = (long)f;
            code = (long)c;
            return true;
        }

        private static ulong mask(int bits) {
            return bits >= 64 ? ulong.MaxValue : (1UL << bits) - 1;
        }

        private static int ones(ulong v) {
            int n = 0;
            for (; v != 0; v >>= 1) {
                n += (int)(v & 1);
            }
            return n;
        }
    }
}
