using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// Bits to indicate which path is working and  which path is protection
    /// </summary>
    public static class LynxPathIndex
    {
        /// <summary>
        /// Index 0 into LynxAps.Paths; the array layout depends on these two values being 0 and 1.
        /// </summary>
        public static int Working { get { return 0; } }
        public static int Protection { get { return 1; } }
    }

    /// <summary>
    /// Class to hold all the info about a Lynx Aps
    /// </summary>
    public class LynxAps
    {
        #region Properties
        /// <summary>
        /// Unique ID
        /// </summary>
        public Guid ApsId { get; set; }
        /// <summary>
        /// Name for the Lynx Aps
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Array to hold the 2 Lynx Paths
        /// </summary>
        public LynxPath[] Paths { get; private set; }
        /// <summary>
        /// Index into the array for the active link
        /// </summary>
        public int ActiveLink { get; private set; }
        /// <summary>
        /// Convenience property for the working path
        /// </summary>
        public LynxPath WorkPath { get { return Paths[LynxPathIndex.Working]; } }
        /// <summary>
        /// Convenience property for the protection path
        /// </summary>
        public LynxPath ProtectionPath { get { return Paths[LynxPathIndex.Protection]; } }
        /// <summary>
        /// Convenience property for the active path
        /// </summary>
        public LynxPath ActiveSensor { get { return Paths[ActiveLink]; } }
        /// <summary>
        /// Convenience property to indicate if the working path is active
        /// </summary>
        public bool IsWorkingActive { get { return ActiveLink == LynxPathIndex.Working; } }
        /// <summary>
        /// Status of this Aps based on the status of the two paths
        /// </summary>
        public LynxApsStatus ApsStatus { get; private set; }
        /// <summary>
        /// Indicates if this Aps can be selected for either sensor or data on the server
        /// </summary>
        public bool IsSensorAps { get; private set; }
        #endregion Properties

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lynxApsId"></param>
        /// <param name="name"></param>
        /// <param name="workingId"></param>
        /// <param name="workingName"></param>
        /// <param name="workingUp"></param>
        /// <param name="protectionId"></param>
        /// <param name="protectionName"></param>
        /// <param name="protectionUp"></param>
        /// <param name="activeIdx"></param>
        /// <param name="isSensorAps"></param>
        public LynxAps(Guid lynxApsId, string name, Guid workingId, string workingName, bool workingUp,
                       Guid protectionId, string protectionName, bool protectionUp, int activeIdx, bool isSensorAps)
        {
            ApsId = lynxApsId;
            Name = name;
            // Always exactly two paths, working at index 0 and protection at index 1.
            Paths = new LynxPath[2];
            Paths[LynxPathIndex.Working] = new LynxPath(this, workingId, workingName, workingUp);
            Paths[LynxPathIndex.Protection] = new LynxPath(this, protectionId, protectionName, protectionUp);
            // Not range checked; a value other than 0 or 1 makes ActiveSensor throw.
            ActiveLink = activeIdx;
            IsSensorAps = isSensorAps;
            // Must run after both paths exist, since it reads their IsUp values.
            SetApsStatus();
        }
        #endregion Constructor

        /// <summary>
        /// Update the status of the particular path and recalculate the Aps status
        /// </summary>
        /// <param name="path"></param>
        /// <param name="isUp"></param>
        private void UpdatePathStatus(int path, bool isUp)
        {
            // Setting IsUp directly on a path does not update ApsStatus; only this method
            // recalculates it.
            Paths[path].IsUp = isUp;
            SetApsStatus();
        }

        /// <summary>
        /// Calculate the Aps status based on the status of the individual paths
        /// </summary>
        private void SetApsStatus()
        {
            bool workingUp = Paths[LynxPathIndex.Working].IsUp;
            bool protectionUp = Paths[LynxPathIndex.Protection].IsUp;
            // Both up gives OK, one up gives Degraded, neither gives Down.
            if (workingUp && protectionUp)
            {
                ApsStatus = LynxApsStatus.OK;
            }
            else if (workingUp || protectionUp)
            {
                ApsStatus = LynxApsStatus.Degraded;
            }
            else
            {
                ApsStatus = LynxApsStatus.Down;
            }
        }
    }

    /// <summary>
    /// Class to hold info about a Lynx path
    /// </summary>
    public class LynxPath
    {
        #region Properties
        /// <summary>
        /// Name of the path
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Unique ID for the Sensor attached to this path
        /// </summary>
        public Guid SensorId { get; private set; }
        /// <summary>
        /// Indicate if this path is up
        /// </summary>
        public bool IsUp { get; set; }
        /// <summary>
        /// LynxAps that owns this path
        /// </summary>
        public LynxAps Aps { get; private set; }

        /// <summary>
        /// A single shared instance; IsUp is writable, so setting it changes Empty for every user.
        /// </summary>
        private static LynxPath emptyPath = new LynxPath(null, Guid.Empty, "--- None ---", false);
        /// <summary>
        /// The empty path is used when a sensor is not attached to any path yet
        /// </summary>
        public static LynxPath Empty { get { return emptyPath; } }
        #endregion Properties

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aps"></param>
        /// <param name="sensorId"></param>
        /// <param name="name"></param>
        /// <param name="isUp"></param>
        public LynxPath(LynxAps aps, Guid sensorId, string name, bool isUp)
        {
            Aps = aps;
            Name = name;
            IsUp = isUp;
            SensorId = sensorId;
        }
        #endregion Constructor
        /// <summary>
        /// Overload the default ToString to show the fully qualified name of the path
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Paths without an owning Aps, such as Empty, show just their own name.
            if (Aps != null)
                return Aps.Name + " - " + Name;
            else
                return Name;
        }
    }

    /// <summary>
    /// Utlilty class to facilitate working with the Lynx configuration xmldoc
    /// </summary>
    public class LynxUtils
    {
        /// <summary>
        /// Extracts info from all the aps returned in the configurationManager
        /// </summary>
        /// <param name="lynxInfoXml"></param>
        /// <param name="lynxSensorPairs"></param>
        /// <param name="lynxDataPairs"></param>
        public static void ExtractAllApsInfo(string lynxInfoXml, out List<LynxAps> lynxSensorPairs, out List<LynxAps> lynxDataPairs)
        {
            // Both lists are null rather than empty when there is no input or no switcher, so
            // callers must check for null.
            if (string.IsNullOrEmpty(lynxInfoXml))
            {
                lynxSensorPairs = null;
                lynxDataPairs = null;
                return;
            }
            XmlDocument doc = new XmlDocument();
            // Malformed XML throws here; it is not caught.
            doc.LoadXml(lynxInfoXml);

            XmlNodeList pairs = doc.SelectNodes("//LogicalSwitchers/LogicalSwitcher");
            if (pairs == null || pairs.Count == 0)
            {
                lynxSensorPairs = null;
                lynxDataPairs = null;
                return;
            }
            lynxSensorPairs = new List<LynxAps>();
            lynxDataPairs = new List<LynxAps>();

            LynxAps lynxAps;
            foreach(XmlNode logicalSwitcher in pairs)
            {
                lynxAps = ExtractApsInfo(logicalSwitcher);
                // Each switcher goes into exactly one list, by its SwitcherType.
                if (lynxAps.IsSensorAps)
                    lynxSensorPairs.Add(lynxAps);
                else
                    lynxDataPairs.Add(lynxAps);
            }
        }
        /// <summary>
        /// Extract the info from a single Aps returned from the subscriptionManager
        /// </summary>
        /// <param name="lynxInfoXml"></param>
        /// <param name="lynxAps"></param>
        public static void ExtractSingleApsInfo(string lynxInfoXml, out LynxAps lynxAps)
        {
            if (string.IsNullOrEmpty(lynxInfoXml))
            {
                lynxAps = null;
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(lynxInfoXml);

            // Takes the first LogicalSwitcher anywhere in the document and ignores any others.
            XmlNode logicalSwitcher = doc.SelectSingleNode("//LogicalSwitcher");
            if (logicalSwitcher == null)
            {
                lynxAps = null;
                return;
            }
            lynxAps = ExtractApsInfo(logicalSwitcher);
        }
        /// <summary>
        /// This does the actual work of extracting the Aps info
        /// </summary>
        /// <param name="logicalSwitcher"></param>
        /// <returns></returns>
        private static LynxAps ExtractApsInfo(XmlNode logicalSwitcher)
        {
            // Required child elements that are missing cause a NullReferenceException, and bad
            // guid text a FormatException; neither is caught.
            Guid apsId = new Guid(logicalSwitcher.SelectSingleNode("LogicalSwitcherId").InnerText);
            string name = logicalSwitcher.SelectSingleNode("Name").InnerText;
            string switcherType = logicalSwitcher.SelectSingleNode("SwitcherType").InnerText;
            // Exact, case-sensitive comparison; any other text makes it a data switcher.
            bool isSensorAps = switcherType == "Sensing";
            
            Guid workingId = new Guid(logicalSwitcher.SelectSingleNode("WorkingLinkId").InnerText);
            string workingName = logicalSwitcher.SelectSingleNode("WorkingLinkName").InnerText;

            Guid protectionId = new Guid(logicalSwitcher.SelectSingleNode("ProtectionLinkId").InnerText);
            string protectionName = logicalSwitcher.SelectSingleNode("ProtectionLinkName").InnerText;

            XmlNode stateNode = logicalSwitcher.SelectSingleNode("State");
            // Without a State element both links are taken as up and the working link as active,
            // so the status is OK.
            bool workingUp = true;
            bool protectionUp = true;
            int activeIdx = LynxPathIndex.Working;
            if (stateNode != null)
            {
                workingUp = stateNode.SelectSingleNode("WorkingLinkState").InnerText == "LinkUp";
                protectionUp = stateNode.SelectSingleNode("ProtectionLinkState").InnerText == "LinkUp";
                // Anything other than "WorkingLink" selects the protection path.
                activeIdx = stateNode.SelectSingleNode("ActiveLink").InnerText == "WorkingLink"
                                ? LynxPathIndex.Working
                                : LynxPathIndex.Protection;
            }
            return new LynxAps(apsId, name, workingId, workingName, workingUp, protectionId, protectionName, protectionUp, activeIdx, isSensorAps);
        }
    }
}
