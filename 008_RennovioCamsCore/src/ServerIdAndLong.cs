// Added 5/10/12
namespace Rennovio.Cams.Core
{
    public class ServerIdAndLong
    {
        // For Example: 
        //       long (DVA key) = 0xPPPPPPPPLI where PPPPPP is a server ID (and committee ID) from 0 - 281474976710655 , L is 8 (for left) or 16 (right) and I is the device ID 1-7
        public static ulong ToULong(int serverId, long longId)
        {
            ulong key = ((ulong)serverId << 58) | (ulong)longId;
            return key;
        }
        
        public static void FromLong(ulong key, out int serverId, out long longId)
        {
            // The shift gives at most 63, so the int cast never loses data.
            serverId        = (int)(key >> 58);
            // The mask keeps the low 58 bits.
            longId          = (long)key & 0x03ffffffffffffff;
        }
    }
}
