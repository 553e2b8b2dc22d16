/*
 * Packs the DGP-848 card options into one byte and converts implicitly to and from byte. Each
 * boolean property owns one bit. Its setter clears that bit and sets it again only when the value
 * is true, so the other bits are kept. ArmOption covers bits 3 and 4 (mask 0x18) and is stored
 * unshifted, so it reads back only as 0x00, 0x08, 0x10 or 0x18. FromMsg ORs three message
 * parameters into one byte.
 */
using DRAREREX.Misc;

namespace QuadeDor
{
    /// <summary>
    /// Опции карт для панели DGP-848
    /// </summary>
    internal struct CardOptions
    {
        //общие поля для панели
        private byte _value;

        internal bool CardForAccess
        {
            get { return (_value & 0x01) > 0; }
            set { _value &= 0b1111_1110; if(value) _value |= 0b0000_0001; }
        }

        internal bool DisarmOnCard
        {
            get { return (_value & 0x02) > 0; }
            set { _value &= 0b1111_1101; if(value) _value |= 0b0000_0010; }
        }

        internal bool ExtendedDelayCard
        {
            get { return (_value & 0x04) > 0; }
            set { _value &= 0b1111_1011; if(value) _value |= 0b0000_0100; }
        }

        internal ArmingWithCard ArmOption
        {
            get { return (ArmingWithCard) (_value & 0b0001_1000); }
            // Example: setting 0x08 on a byte of 0x1F clears bits 3–4 to give 0x07, then ORs 0x08
            // to give 0x0F. Any bits of the value outside 0x18 are dropped.
            set { _value &= 0b1110_0111; _value |= (byte) ((byte) value & 0b00011000); }
        }

        internal bool AddToleranceWindow
        {
            get { return (_value & 0x20) > 0; }
            set { _value &= 0b1101_1111; if (value) _value |= 0b0010_0000; }
        }

        internal bool AccessCodeFollowsSchedule
        {
            get { return (_value & 0x40) > 0; }
            set { _value &= 0b1011_1111; if(value) _value |= 0b0100_0000; }
        }

        internal bool CanAccessArmedDoor
        {
            get { return (_value & 0x80) > 0; }
            set { _value &= 0b0111_1111; if(value) _value |= 0b1000_0000; }
        }

        public static implicit operator byte(CardOptions options)
        {
            return options._value;
        }

        public static implicit operator CardOptions(byte value)
        {
            CardOptions result;
            result._value = value;
            return result;
        }

        internal static CardOptions FromMsg(Msg parms)
        {
            // The parameters are ORed, so their bits merge; e.g. 0x01, 0x08 and 0x40 give 0x49.
            return (byte) (parms.GetParamAsByte("card_opt") |
                parms.GetParamAsByte("awc") |
                parms.GetParamAsByte("cacs"));
        }
    }
}
