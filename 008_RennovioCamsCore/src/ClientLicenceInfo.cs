using System;
using System.Text;
using System.Xml;			// XmlDocument()
using System.Xml.Linq;      // XDocument()
using System.Linq;          // Attribute()

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// An object containing all of a client's licence options.
    /// </summary>
    public class ClientLicenceInfo : LicenceInfo, IComparable
    {
        #region Licence version history
        public static int ClientLicenceVersion = 1;
        public static int SdkLicenceVersion = 1;
        #endregion

        #region Properties
        #region Licence options
        public bool IsLocal { get; set; }                             // is this a local only client?
        public byte MaxServers { get; set; }                     // how many servers to allow access to (only counts servers in same DB group)

        public override RegInfo RegInfo { get; set; }

        /// <summary>
        /// Extra permission available to hide or expose sensitive information to the client.
        /// </summary>
        public ClientPermission Permission { get; set; } 
        #endregion
        #endregion

        #region Construction
        /// <summary>
        /// Constructor for the <see cref="ClientLicenceInfo"/> class.
        /// </summary>
        public ClientLicenceInfo()
            : base()
        {
            InitValues();
        }

        /// <summary>
        /// Constructor for the <see cref="ClientLicenceInfo"/> class.
        /// </summary>
        /// <param name="regInfo">The <see cref="RegInfo"/> to fill the new currLicence with.</param>
        public ClientLicenceInfo(RegInfo regInfo)
            : base()
        {
            this.RegInfo = regInfo;
            // RegInfo is set before InitValues runs, and InitValues does not touch it, so the
            // given registration is kept.
            InitValues();
        }
        #endregion

        #region Initialisation
        /// <summary>
        /// Sets the object's version info to the latest version and set defaults for unspecfied options.
        /// </summary>
        private void InitValues()
        {
            // This object is version 1.
            LicenceVersion = 1;

            // Default to 1 server if not specified.
            MaxServers = 1;
        }
        #endregion

        #region Portal

        /// <summary>
        /// Decodes the byte array as UTF-8 and returns a new, default <see cref="ClientLicenceInfo"/> object.
        /// </summary>
        /// <param name="licenceBytes">The bytes making up the client licence's XML rep in string form.</param>
        /// <returns>A new <see cref="ClientLicenceInfo"/> object.</returns>
        public static ClientLicenceInfo Create(byte[] licenceBytes)
        {
            string licenceString = UTF8Encoding.UTF8.GetString(licenceBytes);
            return new ClientLicenceInfo();
        }
        #endregion

        public override string ToString()
        {
            // This throws if RegInfo is null.
            return this.RegInfo.ServerClientName;
        }

        public string GetLicenceString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(base.ToString());
            sb.AppendLine("FingerPrintType: " + Enum.GetName(typeof(FingerprintType), RegInfo.FingerPrintType));
            sb.AppendLine("Client licence options:");
            sb.AppendLine(string.Format("Local connections only: {0}", IsLocal));
            sb.AppendLine(string.Format("Max. CAMS server can connect to: {0}", MaxServers));
            sb.AppendLine(string.Format("Client permission: {0}", Enum.GetName(typeof(ClientPermission), Permission)));
            return sb.ToString();
        }

        #region Implicit licence file generation.
        /// <summary>
        /// Builds and returns the <see cref="ClientLicenceInfo"/> object as a string representation of an XML Document. Equivalent to 'licence.xml'
        /// </summary>
        /// <param name="licenceString">out parameter that will be the serialised licence info object in Xml string form.</param>
        /// <returns>True if the object was serialsaed properly, otherwise return false.</returns>
        public override bool SerializeToXmlString(ref string licenceString)
        {
            // Build the XmlDocument
            XmlDocument LicenceDoc = new XmlDocument();
            bool success = SerializeToXml(ref LicenceDoc);

            if (success)
            {
                licenceString = LicenceDoc.OuterXml;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Builds and returns the <see cref="ClientLicenceInfo"/> object as an XML Document. Equivalent to 'licence.xml'.
        /// </summary>
        /// <param name="doc">Return parameter (out).</param>
        /// <returns>true for success; false otherwise.</returns>
        public override bool SerializeToXml(ref XmlDocument doc)
        {
            // Client options


            // Get the registration information out to a separate object.
            XmlDocument tempReg = null;
            // The registration data is serialised first, so a failure there returns false before
            // the document is changed.
            if (!RegInfo.RegInfoToXmlDocument(out tempReg))
                return false;

            // START
            // The root element Licence
            XmlElement root = doc.CreateElement("Licence");
            // On an empty document this makes Licence the root. An XmlDocument allows only one
            // root element, so the passed document must not already have one.
            doc.InsertBefore(root, doc.DocumentElement);

            // Add Version Attribute to Licence element
            XmlAttribute attrVer = doc.CreateAttribute("ver");
            // The version is written with the database culture because the reader parses "ver"
            // with the same culture.
            attrVer.Value = LicenceVersion.ToString(DatabaseCulture.Culture);
            root.SetAttributeNode(attrVer);

            // Add a 'type' attribute to label Client or Server
            XmlAttribute attrType = doc.CreateAttribute("type");
            attrType.Value = Enum.GetName(typeof(FingerprintType), RegInfo.FingerPrintType);
            root.SetAttributeNode(attrType);

            // Add a 'subtype' attribute if the licence is an SDK type licence.
            if(RegInfo.FingerPrintType == FingerprintType.SDK)
            {
                XmlAttribute attrSubType = doc.CreateAttribute("subtype");
                attrSubType.Value = "SDK subtype";
                root.SetAttributeNode(attrSubType);
            }

            // First the client options

            XmlElement clientRoot = doc.CreateElement("ClientOptions");

            // IsTrial
            XmlElement element = doc.CreateElement("IsTrial");
            element.InnerText = Convert.ToString(IsTrial);
            clientRoot.AppendChild(element);

            // TrialExpiry
            element = doc.CreateElement("TrialExpiry");
            // Dates are stored as decimal Windows file time, which counts 100-nanosecond ticks
            // from 1601 UTC. The reader turns them back with FromFileTimeUtc. A date before 1601
            // makes ToFileTimeUtc throw.
            element.InnerText = Convert.ToString(TrialExpiry.ToFileTimeUtc());
            clientRoot.AppendChild(element);

            // MaintenanceContractExpiry
            element = doc.CreateElement("MaintenanceContractExpiry");
            element.InnerText = Convert.ToString(MaintenanceContractExpiry.ToFileTimeUtc());
            clientRoot.AppendChild(element);

            // OverrideLicenceCheck
            element = doc.CreateElement("OverrideLicenceCheck");
            element.InnerText = Convert.ToString(OverrideLicenceCheck);
            clientRoot.AppendChild(element);

            // Locked
            element = doc.CreateElement("Locked");
            element.InnerText = Convert.ToString(Locked);
            clientRoot.AppendChild(element);

            // LockedWhenGracePeriodExpires
            element = doc.CreateElement("LockedWhenGracePeriodExpires");
            element.InnerText = Convert.ToString(LockedWhenGracePeriodExpires);
            clientRoot.AppendChild(element);

            // MaxCamsServers
            element = doc.CreateElement("MaxCamsServers");
            // MaxServers is a byte, so it ranges from 0 to 255. The reader uses Convert.ToByte, so
            // text outside that range fails the whole extraction.
            element.InnerText = Convert.ToString(MaxServers);
            clientRoot.AppendChild(element);

            // LocalConnectionsOnly
            element = doc.CreateElement("LocalConnectionOnly");
            element.InnerText = Convert.ToString(IsLocal);
            clientRoot.AppendChild(element);

            element = doc.CreateElement("Permission");
            // The enum is written by its name, which Enum.Parse in the reader accepts.
            element.InnerText = Enum.GetName(typeof(ClientPermission), Permission);
            clientRoot.AppendChild(element);

            // Region.
            element = doc.CreateElement("Region");
            // A null Region is written as an empty element. On reading, this comes back as an
            // empty string, not "Unknown".
            element.InnerText = Region;
            clientRoot.AppendChild(element);

            root.AppendChild(clientRoot);

            // Now the full fingerprint string
            XmlElement signatureRoot = (XmlElement)doc.ImportNode(tempReg.DocumentElement, true);
            root.AppendChild(signatureRoot);
            // END

            return true;
        }

        public override bool SerializeToPlaintextBytes(out byte[] plaintext)
        {
            string licenceString = string.Empty;
            if (!this.SerializeToXmlString(ref licenceString))
            {
                // On failure the output is a one-byte array, not null, so callers must check the
                // return value instead of the array.
                plaintext = new byte[1];
                return false;
            }

            try
            {
                plaintext = UTF8Encoding.UTF8.GetBytes(licenceString);
            }
            catch (Exception)
            {
                plaintext = new byte[1];
                return false;
            }
            return true;
        }

        #endregion

        #region Explicit licence file parsing

        private static XmlReaderSettings CreateSafeReaderSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // Prohibiting DTDs and clearing the resolver stops entity expansion and any external
            // fetch while licence XML is loaded.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            return settings;
        }

        /// <summary>
        /// Extracts licence information from a file on disk.
        /// </summary>
        /// <param name="registrationFile">A full path specifying the location of a registration file on disk.</param>
        /// <param name="licInfo">out parameter of the extracted licence on success, or empty licence object on failure.</param>
        /// <param name="msg">Error or Status message</param>
        /// <returns>true for success; false otherwise.</returns>
        public static bool ExtractLicenceInfo(string registrationFile, out ClientLicenceInfo licInfo, ref string msg)
        {
            licInfo = new ClientLicenceInfo();

            try
            {
                XDocument doc;
                // Any failure to open or parse the file returns false and leaves msg unchanged.
                using (XmlReader reader = XmlReader.Create(registrationFile, CreateSafeReaderSettings()))
                {
                    doc = XDocument.Load(reader);
                }
                return ExtractLicenceInfo(doc.Root, licInfo, ref msg);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Extracts licence information from a probably valid string representation of an XML document.
        /// </summary>
        /// <param name="licenceString">Valid XML string presumably of the licence.xml, Legacy licence, FullLicence or Clinical format.</param>
        /// <param name="licInfo">out parameter of the extracted licence on success, or empty licence object on failure.</param>
        public static bool ExtractLicenceInfoFromText(string licenceString, ref ClientLicenceInfo licInfo, ref string msg)
        {
            XDocument doc;
            // This call is not wrapped in a try, so malformed XML or a null string throws to the
            // caller. The file overload does not behave this way.
            using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(licenceString), CreateSafeReaderSettings()))
            {
                doc = XDocument.Load(reader);
            }

            // Create the object
            licInfo = new ClientLicenceInfo();

            return ClientLicenceInfo.ExtractLicenceInfo(doc.Root, licInfo, ref msg);

        }

        /// <summary>
        /// Reads the bytes of a client licence from bytes and assumes a string representation of an XML document.
        /// </summary>
        /// <param name="plaintextClientLicence">Client licence bytes presumably a string representation of an XML document.</param>
        /// <param name="licInfo">out parameter of the extracted licence on success, or empty licence object on failure.</param>
        public static bool ExtractLicenceInfo(byte[] plaintextClientLicence, ref ClientLicenceInfo licInfo, ref string msg)
        {
            string licenceString = UTF8Encoding.UTF8.GetString(plaintextClientLicence);
            return ExtractLicenceInfoFromText(licenceString, ref licInfo, ref msg);
        }

        public static bool ExtractLicenceInfo(byte[] licenceBytes, System.Text.Encoding encoding, ref ClientLicenceInfo licInfo, ref string msg)
        {
            string licenceString = encoding.GetString(licenceBytes);
            return ExtractLicenceInfoFromText(licenceString, ref licInfo, ref msg);
        }

        /// <summary>
        /// Parses the top level of licence.xml and extracts the licence information into local members.
        /// </summary>
        /// <param name="rootNode">The root node is the 'Licence' node in licence.xml.</param>
        /// <param name="licInfo">The licence object to fill with the extracted information.</param>
        /// <param name="msg">Error or Status message</param>
        /// <returns>true for success; false otherwise.</returns>
        public static bool ExtractLicenceInfo(XElement rootNode, ClientLicenceInfo licInfo, ref string msg)
        {
            try
            {
                // Licence version attribute.
                // Default to version 1 if the licence doesn't specify.
                try
                {
                    // A missing or non-numeric "ver" attribute falls back to version 1 instead of
                    // failing.
                    licInfo.LicenceVersion = Convert.ToInt32(rootNode.Attribute("ver").Value, DatabaseCulture.Culture);
                }
                catch
                {
                    licInfo.LicenceVersion = 1;
                }

                // Extract the required licence options.
                // MaxCamsServers
                var element = (from c in rootNode.Element("ClientOptions").Elements("MaxCamsServers") select c).First();
                licInfo.MaxServers = Convert.ToByte(element.Value);

                element = (from c in rootNode.Element("ClientOptions").Elements("LocalConnectionOnly") select c).First();
                licInfo.IsLocal = Boolean.Parse(element.Value);

                try
                {
                    // Permission is optional. If it is missing or unrecognised, the property keeps
                    // its default value.
                    element = (from c in rootNode.Element("ClientOptions").Elements("Permission") select c).First();
                    licInfo.Permission = (ClientPermission)Enum.Parse(typeof(ClientPermission), element.Value);
                }
                catch (Exception)
                {
                    // The permission label might not exist in older licences, so this will not fail the licence
                }

                element = (from c in rootNode.Element("ClientOptions").Elements("OverrideLicenceCheck") select c).First();
                licInfo.OverrideLicenceCheck = Boolean.Parse(element.Value);

                element = (from c in rootNode.Element("ClientOptions").Elements("Locked") select c).First();
                licInfo.Locked = Boolean.Parse(element.Value);

                try
                {
                    // Older licences may lack this element, so it defaults to false instead of
                    // failing.
                    element = (from c in rootNode.Element("ClientOptions").Elements("LockedWhenGracePeriodExpires") select c).First();
                    licInfo.LockedWhenGracePeriodExpires = Boolean.Parse(element.Value);
                }
                catch
                {
                    // If the licence somehow does not contain this information, default to false
                    licInfo.LockedWhenGracePeriodExpires = false;
                }

                element = (from c in rootNode.Element("ClientOptions").Elements("IsTrial") select c).First();
                licInfo.IsTrial = Boolean.Parse(element.Value);

                element = (from c in rootNode.Element("ClientOptions").Elements("TrialExpiry") select c).First();
                // A value that is not a valid file time throws and fails the extraction.
                licInfo.TrialExpiry = DateTime.FromFileTimeUtc(Convert.ToInt64(element.Value));

                element = (from c in rootNode.Element("ClientOptions").Elements("MaintenanceContractExpiry") select c).First();
                licInfo.MaintenanceContractExpiry = DateTime.FromFileTimeUtc(Convert.ToInt64(element.Value));

                try // Not all licences have a Region assigned.
                {
                    // A licence without a Region gets "Unknown" here.
                    element = (from c in rootNode.Element("ClientOptions").Elements("Region") select c).First();
                    licInfo.Region = element.Value;
                }
                catch (Exception)
                {
                    licInfo.Region = "Unknown";
                }
                

                // Parse the fingerprint
                RegInfo regInfo;
                // The fingerprint is parsed last. RegInfo is assigned only when this parse
                // succeeds.
                if (!RegInfo.ExtractRegistrationInfoFromXml(rootNode.Element("HardwareFingerprint"), out regInfo))
                {
                    msg = "Could not extract registration information from licence.";
                    return false;
                }

                licInfo.RegInfo = regInfo;

                msg = "Extracted licence OK.";
            }
            catch (Exception)
            {
                msg = "Could not extract licence.";
                return false;
            }

            return true;
        }

        #endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            ClientLicenceInfo licInfo = obj as ClientLicenceInfo;
            // A null or non-ClientLicenceInfo argument sorts before this object. Otherwise
            // licences are ordered by client name using culture-sensitive string comparison.
            if (licInfo == null) return -1;
            return this.RegInfo.ServerClientName.CompareTo(licInfo.RegInfo.ServerClientName);
        }

        #endregion
    }
}
