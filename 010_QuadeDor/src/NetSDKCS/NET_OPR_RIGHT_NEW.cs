/*
 * Struct for a native permission record holding a size, an ID, and fixed 32-character inline name
 * and memo strings; it converts to text as its name.
 */
using System.Runtime.InteropServices;

namespace NetSDKCS
{
    /// <summary>
    /// 用户权限
    /// </summary>
    public struct NET_OPR_RIGHT_NEW 
    {
        public uint dwSize;
        public uint dwID;	                        // 权限ID
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string memo;


        // 重写
        public override string ToString()
        {
            return name;
        }
    };
}
