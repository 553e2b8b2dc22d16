namespace Rennovio.Cams.Core
{
    public class TwoInts
    {
        
        // For Example: 
        //       int2 (client ID) = 0x000000XX where XX is a value from 0-255 or 0x80-0xFF
        //       int1 (server ID) = 0xXXXXXX00  where XXXXXX is a server ID from 0 - 16777215
        public static long ToLong(int int1, int int2)
        {
            long key = ((long)int1 << 32) | (uint)int2;
            return key;                    
        }

        // For Example:
        //       long = 0xXXYYYYYYZZZZZZZZ where
        //       int1 (server ID) = 0xXXYYYYYY where XXYYYYYY is a server ID from 0 - 16777215
        //       int2 (client ID) = 0x000000ZZ where ZZ is a value from 0-255 or 0x80-0xFF
        public static void FromLong(long key, out int int1, out int int2)
        {
            // Exact inverse of ToLong, with both halves recovered bit for bit, including negative
            // values.
            int1 = (int)(key >> 32);
            int2 = (int)key;            
        }

        


    }
}
