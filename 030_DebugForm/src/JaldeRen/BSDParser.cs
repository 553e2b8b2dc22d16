// Packed BCD of the device protocols (no part holds this class): written from its callers in
// 018, 062 and 078; public, as 018 keeps a personnel model of its own and does not see the
// internal one.
namespace JaldeRen
{
    public static class BSDParser
    {
        /// <summary>0..99 to packed BCD: 42 gives 0x42.</summary>
        public static byte toBCD(byte value)
        {
            return (byte)(((value / 10) << 4) | (value % 10));
        }

        /// <summary>Packed BCD to its value: 0x42 gives 42.</summary>
        public static byte fromBCD(byte value)
        {
            return (byte)((value >> 4) * 10 + (value & 0x0F));
        }
    }
}
