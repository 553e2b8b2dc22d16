namespace IPModuleLib
{
    /// <summary>
    /// ArmType
    /// </summary>
    public enum ArmType
    {
        /// <summary>
        /// 外出布防
        /// </summary>
        AT_AWAY = 1,
        /// <summary>
        /// 在家布防
        /// </summary>
        AT_STAY = 2,
        /// <summary>
        /// 即时布防
        /// </summary>
        AT_INSTANT = 3,
        /// <summary>
        /// 全部防区布防
        /// </summary>
        AT_MAXIMUM = 4,
    }
    /// <summary>
    /// BatteryState
    /// </summary>
    public enum BatteryState
    {
        /// <summary>
        /// 正常
        /// </summary>
        BS_NORMAL = 1,
        /// <summary>
        /// 低压告警
        /// </summary>
        BS_LOW = 2,
    }
    /// <summary>
    /// CommState
    /// </summary>
    public enum CommState
    {
        /// <summary>
        /// 正常
        /// </summary>
        CS_NORMAL = 1,
        /// <summary>
        /// 达到最大尝试次数
        /// </summary>
        CS_MAXATTEMPT = 2,
        /// <summary>
        /// 一路电话线中断
        /// </summary>
        CS_TEL1_CUT = 3,
        /// <summary>
        /// 二路电话线中断
        /// </summary>
        CS_TEL2_CUT = 4,
        /// <summary>
        /// Values run from 1 upward with no zero member, so a default-initialised CommState does
        /// not equal any named state.
        /// </summary>
        CS_LRRSUPER = 5,
        CS_PAGERFAILURE = 6,
    }
    /// <summary>
    /// 控制命令类型
    /// </summary>
    public enum FC_Ctrl_Type
    {
        /// <summary>
        /// 布防
        /// </summary>
        FC_CTRL_ARM = 1,
        /// <summary>
        /// Each command has a paired value one higher; the odd value is the request and the even
        /// value right after it is the reply to that same command, so 1 pairs with 2 and 43 pairs
        /// with 44.
        /// </summary>
        FC_CTRL_ARM_R = 2,
        /// <summary>
        /// 撤防
        /// </summary>
        FC_CTRL_DISARM = 3,
        FC_CTRL_DISARM_R = 4,
        /// <summary>
        /// 旁路
        /// </summary>
        FC_CTRL_BYPASS = 5,
        FC_CTRL_BYPASS_R = 6,
        /// <summary>
        /// 解除旁路
        /// </summary>
        FC_CTRL_UNBYPASS = 7,
        FC_CTRL_UNBYPASS_R = 8,
        /// <summary>
        /// 铃声
        /// </summary>
        FC_CTRL_CHIME = 9,
        FC_CTRL_CHIME_R = 10,
        /// <summary>
        /// 清除报警
        /// </summary>
        FC_CTRL_CLEARALARM = 11,
        FC_CTRL_CLEARALARM_R = 12,
        /// <summary>
        /// The request and reply pair stays together here as well, and any new command should take
        /// the next odd value so the pairing still holds.
        /// </summary>
        FC_CTRL_PROGRAM = 13,
        FC_CTRL_PROGRAM_R = 14,
        FC_CTRL_UNPROGRAM = 15,
        FC_CTRL_UNPROGRAM_R = 16,
        FC_CTRL_GROUPBYPASS_ARM = 17,
        FC_CTRL_GROUPBYPASS_ARM_R = 18,
        FC_CTRL_GROUPBYPASS_INSTANTARM = 19,
        FC_CTRL_GROUPBYPASS_INSTANTARM_R = 20,
        FC_CTRL_INSTANTARM = 21,
        FC_CTRL_INSTANTARM_R = 22,
        /// <summary>
        /// 辅助电源复位
        /// </summary>
        FC_CTRL_AUXPOWER_RESET = 23,
        FC_CTRL_AUXPOWER_RESET_R = 24,
        /// <summary>
        /// 主机复位
        /// </summary>
        FC_CTRL_PANEL_RESET = 25,
        FC_CTRL_PANEL_RESET_R = 26,
        /// <summary>
        /// 查看电量
        /// </summary>
        FC_CTRL_BATTERY_CHECK = 27,
        FC_CTRL_BATTERY_CHECK_R = 28,
        /// <summary>
        /// 铃声测试
        /// </summary>
        FC_CTRL_BELL_TEST = 29,
        FC_CTRL_BELL_TEST_R = 30,
        /// <summary>
        /// 测试报告
        /// </summary>
        FC_CTRL_TEST_REPORT = 31,
        FC_CTRL_TEST_REPORT_R = 32,
        /// <summary>
        /// 步行测试
        /// </summary>
        FC_CTRL_WALK_TEST = 33,
        FC_CTRL_WALK_TEST_R = 34,
        /// <summary>
        /// The numbers are fixed and in sequence, so reordering or inserting members would shift
        /// every later value and break the match with the other side.
        /// </summary>
        FC_CTRL_PANEL_KILL = 35,
        FC_CTRL_PANEL_KILL_R = 36,
        FC_CTRL_PANEL_REVIVE = 37,
        FC_CTRL_PANEL_REVIVE_R = 38,
        FC_CTRL_PANIC_ALARM = 39,
        FC_CTRL_PANIC_ALARM_R = 40,
        FC_CTRL_EEPROM_SET = 41,
        FC_CTRL_EEPROM_SET_R = 42,
        FC_CTRL_SENDKEYSEQ = 43,
        FC_CTRL_SENDKEYSEQ_R = 44,
    }
    /// <summary>
    /// FindWay
    /// </summary>
    public enum FindWay
    {
        /// <summary>
        /// 通过MAC寻找
        /// </summary>
        FindByMac,
        /// <summary>
        /// 通过IP
        /// </summary>
        FindByIP,
    }
}
