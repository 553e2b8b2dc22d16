/*
 * Packs a device date and time into one 32-bit word: seconds in bits 0-5, minutes 6-11, hours
 * 12-16, day 17-21, month 22-25, and the year as an offset from 2000 in bits 26-31. Each setter
 * masks the new value to the width of its field and keeps all other bits, so out-of-range input
 * wraps within its own field.
 */
using System;
using System.Runtime.InteropServices;


namespace NetSDKCS
{
    /// <summary>
    /// 设备时间
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 4)]
    public struct NETDEVTIME
    {
        [FieldOffset(0)]
        private UInt32 _value;

        /// <summary>
        /// 秒
        /// </summary>
        public uint Second
        {
            get { return (_value & 0x3fU); }
            set { _value = ((value & 0x3fU) | (_value & ~0x3fU)); }
        }

        /// <summary>
        /// 分
        /// </summary>
        public uint Minute
        {
            get { return ((_value & 0xfc0U) >> 6); }
            set { _value = (((value & 0x3fU) << 6) | (_value & ~0xfc0U)); }
        }

        /// <summary>
        /// 时
        /// </summary>
        public uint Hour
        {
            get { return ((_value & 0x1f000U) >> 12); }
            set { _value = (((value & 0x1fU) << 12) | (_value & ~0x1f000U)); }
        }

        /// <summary>
        /// 日
        /// </summary>
        public uint Day
        {
            get { return ((_value & 0x3e0000U) >> 17); }

            set { _value = (((value & 0x1fU) << 17) | (_value & ~0x3e0000U)); }
        }

        /// <summary>
        /// 月
        /// </summary>
        public uint Month
        {
            get { return ((_value & 0x3c00000U) >> 22); }
            set { _value = (((value & 0xfU) << 22) | (_value & ~0x3c00000U)); }
        }

        /// <summary>
        /// 年
        /// </summary>
        public uint Year
        {
            get { return (((_value & 0xfc000000U) >> 26) + 2000); }
            // The year is stored as a six-bit offset, so only 2000 to 2063 read back unchanged;
            // for example, 2070 stores 70 & 0x3f = 6 and reads back as 2006.
            set { _value = (((value - 2000) & 0x3fU) << 26 | (_value & ~0xfc000000U)); }
        }


        /// <summary>
        /// 重写 格式化输出 时间：格式 
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
           // Fields are zero-padded, as in 2024-03-05 09:07:02, and are not validated, so a zeroed
           // struct prints 2000-00-00 00:00:00.
           return string.Format("{0}-{1}-{2} {3}:{4}:{5}", Year.ToString("D4"), Month.ToString("D2"), Day.ToString("D2"), Hour.ToString("D2"), Minute.ToString("D2"), Second.ToString("D2"));
            
        }
    }
}
