/*
 * Packs the DGP-848 user options into one byte and converts implicitly to and from byte. Type
 * takes bits 0–1. Duress, Bypass, ArmOnly, Stay and Force each take one of bits 2–6. CodeKeypad
 * takes bit 7. Setters clear their own bits before ORing in the new value, so the other options
 * are kept.
 */
using DRAREREX.Misc;

namespace QuadeDor
{
    /// <summary>
    /// Опции пользователя DGP-848
    /// </summary>
    internal struct CommonOptions
    {
        private byte _value;

        internal OptionType Type
        {
            get { return (OptionType) (_value & 0b0000_0011); }
            // Only the low two bits of the value are stored; e.g. a value of 5 is stored as 1.
            set { _value &= 0b1111_1100; _value |= (byte) ((byte) value & 0b0000_0011); }
        }

        internal bool Duress
        {
            get { return (_value & 0x04) > 0; }
            set { _value &= 0b1111_1011; if (value) _value |= 0b0000_0100; }
        }

        internal bool Bypass
        {
            get { return (_value & 0x08) > 0; }
            set { _value &= 0b1111_0111; if (value) _value |= 0b0000_1000; }
        }

        internal bool ArmOnly
        {
            get { return (_value & 0x10) > 0; }
            set { _value &= 0b1110_1111; if (value) _value |= 0b0001_0000; }
        }

        internal bool Stay
        {
            get { return (_value & 0x20) > 0; }
            set { _value &= 0b1101_1111; if (value) _value |= 0b0010_0000; }
        }

        internal bool Force
        {
            get { return (_value & 0x40) > 0; }
            set { _value &= 0b1011_1111; if (value) _value |= 0b0100_0000; }
        }

        internal CodeKeypad CodeKeypad
        {
            get { return (CodeKeypad) (_value & 0b1000_0000); }
            // Stored unshifted, so CodeKeypad reads back only as 0 or 0x80.
            set { _value &= 0b0111_1111; _value |= (byte) ((byte) value & 0b10000000); }
        }

        public static implicit operator byte(CommonOptions options)
        {
            return options._value;
        }

        public static implicit operator CommonOptions(byte value)
        {
            CommonOptions result;
            result._value = value;
            return result;
        }

        internal static CommonOptions FromMsg(Msg parms)
        {
            // The three parameters are ORed together, so set bits from any of them survive.
            return (byte) (parms.GetParamAsByte("cmn_opt") |
                parms.GetParamAsByte("ctype") |
                parms.GetParamAsByte("fass"));
        }
    }
}
