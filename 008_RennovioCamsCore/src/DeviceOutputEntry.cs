/*
 * Holds one device output message, made of a number, an optional event Guid, an OutputMessageType,
 * a string id and extra info, and converts it to and from a single OutputMessage XML element.
 * ToXml writes the Number, Type, Id and Info attributes that the XmlNode constructor reads back;
 * EventId and AnyOutput are not written, so they do not survive that round trip.
 */
using System;
using System.Xml;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// For all Serial/Ethernet Controllers
    /// Revised July 2009 for S427 Alarm Evalation Outputs requirement
    /// This is a cameraOutput element on move zones etc. 
    /// From the alarm config Zone From device to device (Configuration table)
    /// So.... number refers to an actual camera/pan and tilt
    /// On special evaltuated zone types, eg BOB. It is set to the zoneID
    /// </summary>
    public class DeviceOutputEntry
    {
        private ushort number;
        /// <summary>
        /// This field starts as Guid.Empty, and only the Guid constructor or the EventId setter
        /// changes it.
        /// </summary>
        private Guid eventId = Guid.Empty;
        private OutputMessageType outputType;
        private string id;
        private string additionalInfo;
        /// <summary>
        /// Only the (number, outputType) constructor sets this to true; the other constructors
        /// leave it false.
        /// </summary>
        private bool anyOutput;

        public DeviceOutputEntry() { }

        public DeviceOutputEntry(ushort number, OutputMessageType outputType)
        {
            this.number = number;
            this.outputType = outputType;
            this.AnyOutput = true;
        }

        public DeviceOutputEntry(ushort number, OutputMessageType outputType, string id)
        {
            this.number = number;
            this.outputType = outputType;
            this.id = id;
        }

        /// <summary>
        /// Chains to the three-argument constructor, so number, type and id are set before
        /// additionalInfo.
        /// </summary>
        public DeviceOutputEntry(ushort number, OutputMessageType outputType, string id, string additionalInfo) : this(number, outputType, id)
        {
            this.additionalInfo = additionalInfo;
        }

        /// <summary>
        /// Identifies the output by event Guid instead of by number, which stays 0.
        /// </summary>
        public DeviceOutputEntry(Guid eventId, OutputMessageType outputType, string id, string additionalInfo)
        {
            this.eventId = eventId;
            this.outputType = outputType;
            this.id = id;
            this.additionalInfo = additionalInfo;
        }

        public DeviceOutputEntry(XmlNode rootNode)
        {
            try
            {
                // Number and Type must be present and valid; Type is parsed from the enum member
                // name, matching what ToXml writes, e.g. Type="ZoneAlarm".
                this.number = Convert.ToUInt16(rootNode.Attributes["Number"].Value);
                this.outputType= (OutputMessageType)Enum.Parse(typeof(OutputMessageType), rootNode.Attributes["Type"].Value);
                try
                {
                    // A missing Id or Info attribute makes the indexer return null and .Value
                    // throw, and the inner catch blocks turn that into an empty string.
                    this.id = rootNode.Attributes["Id"].Value;
                }
                catch { id = String.Empty; }
                try
                {
                    this.additionalInfo = rootNode.Attributes["Info"].Value;
                }
                catch { additionalInfo = String.Empty; }
            }
            catch
            {
                // This fallback runs when Number or Type is missing or cannot be parsed; id is not
                // reset here and stays null, because the failure happens before it is read.
                this.number = 0;
                this.outputType = OutputMessageType.ZoneAlarm;
                this.additionalInfo = String.Empty;
            }
        }


        public ushort Number
        {
            get { return number; }
            set { number = value; }
        }

        public Guid EventId
        {
            get
            {
                return eventId;
            }
            set
            {
                eventId=value;
            }
        }

        public OutputMessageType OutputType
        {
            get
            {
                return outputType;
            }
            set
            {
                outputType = value;
            }
        }

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id=value;
            }
        }

        public string AdditionalInfo
        {
            get
            {
                return additionalInfo;
            }
            set
            {
                additionalInfo=value;
            }
        }

        public bool AnyOutput
        {
            get
            {
                return anyOutput;
            }
            set
            {
                anyOutput = value;
            }
        }

        //General XML that is stored with controller device calls using this method
        public string ToXml()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement rootNode = xmlDoc.CreateElement("OutputMessage");
            xmlDoc.AppendChild(rootNode);
            XmlAttribute att;

            att = xmlDoc.CreateAttribute("Number");
            att.Value = this.Number.ToString();
            rootNode.Attributes.Append(att);

            att = xmlDoc.CreateAttribute("Type");
            att.Value = this.OutputType.ToString();
            rootNode.Attributes.Append(att);

            att = xmlDoc.CreateAttribute("Id");
            att.Value = id;
            rootNode.Attributes.Append(att);

            att = xmlDoc.CreateAttribute("Info");
            // A null or empty AdditionalInfo is written as an empty Info attribute, so reading it
            // back gives an empty string rather than null.
            att.Value = (string.IsNullOrEmpty(AdditionalInfo) ? string.Empty : AdditionalInfo);
            rootNode.Attributes.Append(att);

            // For example, number 5, type ZoneAlarm, id "12" and no info give <OutputMessage
            // Number="5" Type="ZoneAlarm" Id="12" Info="" />.
            return xmlDoc.OuterXml;
        }
    }
}
