namespace JaldeRen
{
    /// <summary>
    /// Bit helpers; positions count from 0 at the least significant bit.
    /// </summary>
    class BitUtils
    {
        /// <summary>
        /// Получает значение (истина/ложь) бита, указанного по его индексу
        /// </summary>
        /// <param name="b">Число, в котором нужно проверить значение бита</param>
        /// <param name="pos">Позиция бита в числе</param>
        /// <returns>Истина, если бит = 1 и ложь, если 0</returns>
        internal static bool GetBit(byte b, int pos)
        {
            // The shift is done as an int, so pos 8 or more always gives false.
            return (((byte)(b & ((byte)(1 << pos)))) != 0);
        }

        /// <summary>
        /// Получает значение указанного бита из числа
        /// </summary>
        /// <param name="i">Число, в котором нужно проверить значение бита</param>
        /// <param name="pos">Позиция бита в числе</param>
        /// <returns>Истина, если бит = 1 и ложь, если 0</returns>
        internal static bool GetBit(int i, int pos)
        {
            // C# uses only the low 5 bits of an int shift count, so pos 32 tests bit 0.
            return (((int)(i & ((int)(1 << pos)))) != 0);
        }

        /// <summary>
        /// Возвращает значение бита из указанного числа
        /// </summary>
        /// <param name="b">Число, в котором нужно проверить значение бита</param>
        /// <param name="offset">Сдвиг бита</param>
        /// <param name="count">Количество бит</param>
        /// <returns>Значение бита</returns>
        internal static int GetBits(byte b, int offset, int count)
        {
            // Builds a mask of count ones. Example: b=0b10110100, offset 2, count 3 gives 0b101101
            // & 0b111 = 5. A count of 0 or less still gives a mask of 1.
            b = (byte)(b >> offset);
            int mask = 1;
            for (int i = 1; i < count; i++)
            {
                mask = mask * 2;
                mask++;
            }
            return b & mask;
        }

        /// <summary>
        /// Returns a new value; the argument is not changed.
        /// </summary>
        internal static int SetBit(int b, int index, bool value)
        {
            if (value)
                b |= (1 << index); // выст
            else
                b &= ~(1 << index); // сброс

            return b;
        }

        internal static uint SetBit(uint b, int index, bool value)
        {
            if (value)
                b |= (1u << index); // выст
            else
                b &= ~((uint)1 << index); // сброс

            return b;
        }

        internal static ulong SetBit(ulong b, int index, bool value)
        {
            // 1UL keeps the shift 64-bit; with a plain 1 an index of 32 or more would wrap.
            if (value)
                b |= (1UL << index); // выст
            else
                b &= ~(1UL << index); // сброс

            return b;
        }
    }
}
