using System;
using System.Runtime.InteropServices;

namespace NetSDKCS
{
    /// <summary>
    /// Fields marshal in declaration order; the inline name, rights and memo buffers fix the size.
    /// Only the first dwRightNum entries of rights count, though all 1024 are always marshalled.
    /// </summary>
    public struct NET_USER_GROUP_INFO_EX2 
    {
        /// <summary>
        /// 当前结构体大小
        /// </summary>
        public uint dwSize;
        /// <summary>
        /// 组 ID
        /// </summary>
        public uint dwID;
        /// <summary>
        /// 组名
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string name;
        /// <summary>
        /// 权限个数
        /// </summary>
        public uint dwRightNum;
        /// <summary>
        /// 具有的权限列表: 1-新增, 2-删除, 3-注销, 4-设备控制,5-发配置,6-配置备份,7-配置恢复, 8-启停,9-升级,10-搜索,11-查日志，	
        // 12-清除日志，13-关机，14-重启，15-历史告警，16-实时告警，17-保留，18-系统联动操作，19-保留，20-界面退出， 21-此账号只允许一个人登陆，	
        // 22-硬盘管理，23-清除信息，24-手动录象，25-IP/MAC 过滤配置，26-查询设备状态，27-复位密码。
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public UInt32[] rights;
        /// <summary>
        /// 备注
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string memo;

        // 重写 
        public override string ToString()
        {
            // Lists bound to these records display the group name.
            return name;
        }

    };
}
