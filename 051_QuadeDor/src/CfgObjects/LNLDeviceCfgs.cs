// The server's device types that ElrevexCfg.cs does not hold (declared nowhere; written from
// Root.syncCfg, the tree classes and EventsDefinitionCache): what each reads, its id, parent and
// core type. Ids follow ElrevexCfg.cs: a panel's devices are "PanelID.ID".
using Newtonsoft.Json;

namespace CfgObjects
{
    /// <summary>A device on a panel, identified as "PanelID.ID".</summary>
    public abstract class LNLPanelDeviceCfg : LNLDeviceBaseCfg
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int PanelID { get; set; }

        internal override string ElrevexName => Name;
        internal override string ElrevexID => $"{PanelID}.{ID}";
        internal override string ElrevexParentID => PanelID.ToString();
        internal override string IntellectCoreParentType => "LENELOG_PANEL";
    }

    [LNLTypeName("Lnl_AlarmPanel")]
    public class LNLAlarmPanel : LNLPanelDeviceCfg
    {
        internal override string IntellectCoreType => "LENELOG_ALARM_PANEL";
    }

    /// <summary>An input or output of an alarm panel, under it.</summary>
    public abstract class LNLAlarmIOCfg : LNLDeviceBaseCfg
    {
        public int AlarmPanelID { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }
        public int PanelID { get; set; }

        internal override string ElrevexName => Name;
        internal override string ElrevexID => $"{PanelID}.{AlarmPanelID}.{ID}";
        internal override string ElrevexParentID => $"{PanelID}.{AlarmPanelID}";
        internal override string IntellectCoreParentType => "LENELOG_ALARM_PANEL";
    }

    [LNLTypeName("Lnl_AlarmInput")]
    public class LNLAlarmInput : LNLAlarmIOCfg
    {
        internal override string IntellectCoreType => "LENELOG_ALARM_INPUT";
    }

    [LNLTypeName("Lnl_AlarmOutput")]
    public class LNLAlarmOutput : LNLAlarmIOCfg
    {
        internal override string IntellectCoreType => "LENELOG_ALARM_OUTPUT";
    }

    /// <summary>An area of the site (not of a panel): under the root.</summary>
    [LNLTypeName("Lnl_Area")]
    public class LNLArea : LNLDeviceBaseCfg
    {
        public int ID { get; set; }
        public string Name { get; set; }

        internal override string ElrevexName => Name;
        internal override string ElrevexID => "area" + ID;
        internal override string IntellectCoreType => "LENELOG_AREA";
        internal override string IntellectCoreParentType => "LENELOG";
    }

    /// <summary>An input or output of a reader ("Number" 1 or 2), under the reader.</summary>
    public abstract class LNLReaderIOCfg : LNLDeviceBaseCfg
    {
        public string Name { get; set; }
        public int Number { get; set; }
        public int PanelID { get; set; }
        public int ReaderID { get; set; }

        internal override string ElrevexName => Name;
        internal override string ElrevexID => $"{PanelID}.{ReaderID}.{Number}";
        internal override string ElrevexParentID => $"{PanelID}.{ReaderID}";
        internal override string IntellectCoreParentType => "LENELOG_READER";
    }

    [LNLTypeName("Lnl_ReaderInput1")]
    public class LNLReaderInput1 : LNLReaderIOCfg
    {
        internal override string ElrevexID => $"{PanelID}.{ReaderID}.i1";
        internal override string IntellectCoreType => "LENELOG_READER_INPUT1";
    }

    [LNLTypeName("Lnl_ReaderInput2")]
    public class LNLReaderInput2 : LNLReaderIOCfg
    {
        internal override string ElrevexID => $"{PanelID}.{ReaderID}.i2";
        internal override string IntellectCoreType => "LENELOG_READER_INPUT2";
    }

    [LNLTypeName("Lnl_ReaderOutput1")]
    public class LNLReaderOutput1 : LNLReaderIOCfg
    {
        internal override string ElrevexID => $"{PanelID}.{ReaderID}.o1";
        internal override string IntellectCoreType => "LENELOG_READER_OUTPUT1";
    }

    [LNLTypeName("Lnl_ReaderOutput2")]
    public class LNLReaderOutput2 : LNLReaderIOCfg
    {
        internal override string ElrevexID => $"{PanelID}.{ReaderID}.o2";
        internal override string IntellectCoreType => "LENELOG_READER_OUTPUT2";
    }

    [LNLTypeName("Lnl_IntrusionArea")]
    public class LNLIntrusionArea : LNLDeviceBaseCfg
    {
        public int AreaNumber { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }
        public int PanelID { get; set; }

        internal override string ElrevexName => Name;
        internal override string ElrevexID => $"{PanelID}.{ID}";
        internal override string ElrevexParentID => PanelID.ToString();
        internal override string IntellectCoreType => "LENELOG_INTR_AREA";
        internal override string IntellectCoreParentType => "LENELOG_PANEL";
    }

    [LNLTypeName("Lnl_LogicalDevice")]
    public class LNLLogicalDevice : LNLPanelDeviceCfg
    {
        internal override string IntellectCoreType => "LENELOG_LOGICAL_DEVICE";
    }

    [LNLTypeName("Lnl_LogicalSubDevice")]
    public class LNLLogicalSubDevice : LNLPanelDeviceCfg
    {
        internal override string IntellectCoreType => "LENELOG_LOGICAL_SUBDEVICE";
    }

    [LNLTypeName("Lnl_ElevatorTerminal")]
    public class LNLElevatorTerminal : LNLPanelDeviceCfg
    {
        internal override string IntellectCoreType => "LENELOG_ELEVATOR_TERMINAL";
    }

    [LNLTypeName("Lnl_EventType")]
    public class LNLEventType : LNLBaseCfg
    {
        public long ID { get; set; }
        public string Name { get; set; }

        internal override string ElrevexName => Name;
        internal override string ElrevexID => ID.ToString();
    }

    /// <summary>The text of one event (type, sub type), as the bundled cache holds it.</summary>
    [LNLTypeName("Lnl_EventSubtypeDefinition")]
    public class LNLEventSubtypeDefinition : LNLBaseCfg
    {
        public long TypeID { get; set; }
        public long SubtypeID { get; set; }
        public string Description { get; set; }

        internal override string ElrevexName => Description;
        internal override string ElrevexID => $"{TypeID}.{SubtypeID}";
    }
}
