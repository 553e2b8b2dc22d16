/*
 * Translates decimal-coded device addresses into protocol positions. The thousands digit picks a
 * line, the tens and hundreds digits pick a module, and the units digit is a 1-based channel or
 * bit. GetProtocolOutputIndex returns a flat output number, or -1. GetProtocolZoneIndex returns an
 * array, a byte index and a bit, or false for an address outside its ranges.
 */
namespace QuadeDor
{
    static class GalaxyAddressConverter
    {
        public static int GetProtocolOutputIndex(int address)
        {
            if (address >= 11 && address <= 14) {
                // Addresses 11 to 14 map to outputs 12 to 15.
                return address + 1;
            }
            if (address >= 1001 && address <= 1014)
            {
                // For example, 1012 gives module 1, channel 1 and output 5; units digits 0 and 5
                // to 9 fail the channel check.
                int module = (address % 1000) / 10;
                int channel = (address % 10) - 1;
                if (channel >= 0 && channel <= 3)
                {
                    return module * 4 + channel;
                }
            }
            if (address >= 1021 && address <= 2154)
            {
                int array = address / 1000;
                int module = (address % 1000) / 10;
                if (module <= 15)
                {
                    int channel = (address % 10) - 1;
                    if (channel >= 0 && channel <= 3)
                    {
                        // Each line holds sixty-four outputs after the first eight, so 1021 gives
                        // 16 and 2153 gives 8 + 64 + 60 + 2 = 134.
                        return 8 + ((array - 1) * 16 * 4) + (module * 4) + channel;
                    }
                }
            }
            if (address >= 3001 && address <= 4154)
            {
                int array = address / 1000;
                int module = (address % 1000) / 10;
                if (module <= 15)
                {
                    int channel = (address % 10) - 1;
                    if (channel >= 0 && channel <= 3)
                    {
                        // Uses the same formula with the line digit, so 3001 gives 136, right
                        // after 2154 at 135.
                        return 8 + ((array - 1) * 16 * 4) + (module * 4) + channel;
                    }
                }
            }
            return -1;
        }

        public static bool GetProtocolZoneIndex(int address, bool mode, out int array, out int index, out int bit)
        {
            array = 0;
            index = 0;
            bit = 0;
            if (address >= 11 && address <= 18)
            {
                array = 0;
                // The mode flag swaps bytes 1 and 3 between this range and 1011 to 1018.
                index = mode ? 1 : 3;
            }
            else if (address >= 1001 && address <= 1008)
            {
                array = 0;
                index = 0;
            }
            else if (address >= 1011 && address <= 1018)
            {
                array = 0;
                index = mode ? 3 : 1;
            }
            else if (address >= 1021 && address <= 2158)
            {
                int line = address / 1000;
                int module = (address % 1000) / 10;
                if (module > 15)
                {
                    return false;
                }
                array = 0;
                index = 4 + ((line - 1) * 16) + (module - 2);
            }
            else if (address >= 3001 && address <= 4158)
            {
                int line = address / 1000;
                int module = (address % 1000) / 10;
                if (module > 15)
                {
                    return false;
                }
                array = 1;
                // The second array restarts at byte 0, so 4158 gives byte 16 + 15 = 31 and bit 7.
                index = ((line - 3) * 16) + module;
            }
            else
            {
                return false;
            }
            bit = (address % 10) - 1;
            // A units digit of 0 gives -1 and a units digit of 9 gives 8, so both are rejected.
            if (bit < 0 || bit > 7)
            {
                return false;
            }
            return true;
        }
    }
}
