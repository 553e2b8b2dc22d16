/*
 * Native layout of the multi-door interlock configuration, with a helper that sets its enable byte
 * from a bool.
 */
using System.Runtime.InteropServices;

namespace DalvaTo
{
    [StructLayout(LayoutKind.Sequential)]
    struct NET_DVR_MULTI_DOOR_INTERLOCK_CFG
    {
        public uint dwSize; //во избежание ошибки упаковки структуры, в нормальном бы не помешало...
        internal ByteToBoolEnum byEnable;
        /// <summary>
        /// Three reserved bytes after the one-byte byEnable bring the offset to a multiple of four
        /// before the uint array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        internal byte[] byRes1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        internal uint[] dwMultiDoorGroup;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        internal byte[] byRes2;
        internal void SetEnable(bool isEnable)
        {
            byEnable = isEnable ? ByteToBoolEnum.YES : ByteToBoolEnum.NO;
        }
    }

}
