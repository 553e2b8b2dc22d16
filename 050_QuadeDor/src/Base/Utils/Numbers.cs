namespace QuadeDor.Base.Utils
{
    /// <summary>
    /// Big-endian numbers of the device's frames: the high byte first.
    /// </summary>
    internal static class Numbers
    {
        public static byte[] To2Bytes(int value)
        {
            return new[] { (byte)(value >> 8), (byte)value };
        }

        public static byte[] To4Bytes(uint value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        public static ushort ToUShort(byte high, byte low)
        {
            return (ushort)(high << 8 | low);
        }

        public static byte ToHByte(ushort value)
        {
            return (byte)(value >> 8);
        }

        public static byte ToLByte(ushort value)
        {
            return (byte)value;
        }
    }
}
