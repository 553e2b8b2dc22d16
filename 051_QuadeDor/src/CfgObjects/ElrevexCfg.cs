/*
 * Maps Lenel device records to typed classes that Newtonsoft.Json fills from the property maps the
 * Elrevex session returns. Each class names its remote type with LNLTypeName. Each class also
 * overrides the name, ID, parent ID and core type members, and together these link the devices
 * into a tree. A panel is a root under the "LENELOG" type. Readers, relays and intrusion zones sit
 * under a panel through a dotted ID whose first part is the panel's ID.
 */
using Newtonsoft.Json;

namespace CfgObjects
{
    /// <summary>
    /// The attribute value is the type name that APIUtils sends to the session when counting,
    /// reading, adding or deleting panels.
    /// </summary>
    [LNLTypeName("LNL_Panel")]
    public class LNLPanel : LNLDeviceBaseCfg
    {
        /// <summary>
        /// When serialized, a null ComputerName is left out of the JSON rather than written as
        /// null, and the same holds for the other string properties marked this way.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ComputerName { get; set; }
        public int ID { get; set; }
        public bool IsDaylightSaving { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool IsOnline { get; set; }
        public string Name { get; set; }
        public int PanelClass { get; set; }
        public string PanelType { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string PrimaryDialupHostNumber { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int PrimaryIPAddress { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string SecondaryDialupHostNumber { get; set; }
        public string Workstation { get; set; }
        public int WorldTimezoneID { get; set; }

        internal override string ElrevexName => Name;
        /// <summary>
        /// Panels use the plain numeric ID, so ID 3 gives "3", and a child whose ElrevexParentID is
        /// "3" points to this panel.
        /// </summary>
        internal override string ElrevexID => ID.ToString();
        /// <summary>
        /// Null marks a panel as a root with no Elrevex parent; its IntellectCoreParentType is the
        /// fixed "LENELOG" type instead.
        /// </summary>
        internal override string ElrevexParentID => null;
        internal override string IntellectCoreType => "LENELOG_PANEL";
        internal override string IntellectCoreParentType => "LENELOG";
    }

    [LNLTypeName("LNL_Reader")]
    public class LNLReader : LNLDeviceBaseCfg
    {
        public int AccessMode { get; set; }
        public int Address { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Aux1Name { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Aux2Name { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Aux3Name { get; set; }
        public int ControlType { get; set; }
        public int ExtendedOpenTime { get; set; }
        public int ExtendedStrikeTime { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string FriendlyName { get; set; }
        public int GatewayAddress { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string GatewayHostname { get; set; }
        public int GatewayIPPort { get; set; }
        public string HostName { get; set; }
        public bool IsPairedMaster { get; set; }
        public bool IsPairedSlave { get; set; }
        public string Name { get; set; }
        public int OfflineMode { get; set; }

        public int OpenTime { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Out1Name { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Out2Name { get; set; }

        public int PanelID { get; set; }
        public string PanelTypeName { get; set; }
        public int PortNumber { get; set; }
        public int ReaderID { get; set; }
        public int ReaderNumber { get; set; }
        public int SlaveID { get; set; }
        public int StrikeTime { get; set; }
        /// <summary>
        /// Typed as object, so the value keeps whatever shape the JSON gives it rather than being
        /// checked against a fixed type.
        /// </summary>
        public object TimeAttendanceType { get; set; }

        internal override string ElrevexName => Name;
        /// <summary>
        /// For example, PanelID 3 and ReaderID 12 give "3.12". ElrevexParentID then gives "3", which
        /// matches the panel's ElrevexID.
        /// </summary>
        internal override string ElrevexID => $"{PanelID}.{ReaderID}";
        internal override string ElrevexParentID => PanelID.ToString();
        internal override string IntellectCoreType => "LENELOG_READER";
        internal override string IntellectCoreParentType => "LENELOG_PANEL";
    }

    /// <summary>
    /// Shared base for relays and intrusion zones, which carry the same fields and link to their
    /// panel the same way; each subclass supplies only IntellectCoreType.
    /// </summary>
    public abstract class LNLAggregateCfg : LNLDeviceBaseCfg
    {
        public int DeviceID { get; set; }
        public string HostName { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }
        public int PanelID { get; set; }

        internal override string ElrevexName => Name;
        /// <summary>
        /// PanelID 2 and ID 7 give "2.7", and ElrevexParentID gives "2"; two panels can each hold
        /// an item with ID 7 and still yield distinct IDs.
        /// </summary>
        internal override string ElrevexID => $"{PanelID}.{ID}";
        internal override string ElrevexParentID => PanelID.ToString();
        internal override string IntellectCoreParentType => "LENELOG_PANEL";
    }

    [LNLTypeName("Lnl_OnBoardRelay")]
    public class LNLOnBoardRelay : LNLAggregateCfg
    {
        internal override string IntellectCoreType => "LENELOG_ONBRELAY";
    }

    [LNLTypeName("Lnl_OffBoardRelay")]
    public class LNLOffBoardRelay : LNLAggregateCfg
    {
        internal override string IntellectCoreType => "LENELOG_OFFBRELAY";
    }

    [LNLTypeName("Lnl_IntrusionZone")]
    public class LNLIntrusionZone : LNLAggregateCfg
    {
        internal override string IntellectCoreType => "LENELOG_INTR_ZONE";
    }
}
