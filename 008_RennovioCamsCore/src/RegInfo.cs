using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using System.Management;
using System.Text;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// This class encapsulates the data which is collected during the process of 
    /// trying to decipher a local installation's unique characteristics. The data
    /// collected is called the fingerprint.
    /// 
    /// This data is compared with data stored in the registration file to see if a 
    /// match of a certain threshold is found. If a match is found that exceeds or meets
    /// the threshold limit then the local installation is deemed finger print matched and
    /// is allowed to proceed with the program installation.
    /// </summary>
    public class RegInfo
    {
        #region fields and properties

        /// <summary>
        /// The fingerprint format version that is assumed when a registration file
        /// does not carry a version attribute.
        /// </summary>
        public const int HardwareFingerprintVersion = 1;

        /// <summary>
        /// This is a 40 bit weight factor that is used during the process
        /// of comparing the local machine's mac addresses with those in the 
        /// registration file. MAC addresses are the devices that are associated 
        /// with each of a machines multiple NICs. In a typical machine hardware
        /// configuration by default there are a minimum of 3 MAC addresses: Ethernet, 
        /// Firewire, Virtual Machine. If a VM or Bluetooth hardware is present additional 
        /// MAC addresses may be found.
        /// 
        /// This is more flexibe than other hardware factors used in that for example if
        /// a machine has the same NIC card type as the test machine there may not be an
        /// tangible or logical difference when it comes to the MAC address of that NIC. Generally 
        /// all that changes are the bits of the MAC address and not the numbers of nics
        /// on a machine.
        /// 
        /// An incorrect MAC address is deemed a show stopper when it comes to deciding 
        /// if the local machine is finger printed matable to the parameters embedded 
        /// in the reg file.
        /// </summary>
        public const int WeightMacAddress = 40;

        /// <summary>
        /// This is a 20 bit weight factor that is used during the process
        /// of comparing the local machine's CDROM drives with those in the 
        /// registration file. 
        /// </summary>
        public const int WeightCdrom = 20;

        /// <summary>
        /// This is a 20 bit weight factor that is used during the process
        /// of comparing the local machine's USB controllers with those in the 
        /// registration file. 
        /// </summary>
        public const int WeightUsbController = 20;

        /// <summary>
        /// This is a 20 bit weight factor that is used during the process
        /// of comparing the local machine's IDE controllers with those in the 
        /// registration file. 
        /// </summary>
        public const int WeightIdeController = 20;

        /// <summary>
        /// This is a 20 bit weight factor that is used during the process
        /// of comparing the local machine's SCSI controllers with those in the 
        /// registration file. 
        /// </summary>
        public const int WeightScsiController = 20;

        /// <summary>
        /// This is a 20 bit weight factor that is used during the process
        /// of comparing the local machine's Operating Systems 
        /// with those in the registration file. 
        /// </summary>
        public const int WeightOperatingSystem = 20;

        /// <summary>
        /// This is the value of the threshold that must be met or exceeded for
        /// a finger print match to be considered successful.
        /// 
        /// The system decides if a match exists by performing a rolling summation
        /// of those comparison results that are deemend a match with a known
        /// good value. A minimum of 60 should be present for a valid fingerprint match.
        /// A 60 value implies that 3 of the 5 weighting factors are success and that the
        /// mac address is also good.
        /// </summary>
        public const int PointsThreshold = 60;

        /// <summary>
        /// The type of the fingerprint.
        /// </summary>
        public FingerprintType FingerPrintType { get; set; }

        /// <summary>
        /// The version of the fingerprint format.
        /// </summary>
        public int FingerprintVersion { get; set; }

        /// <summary>
        /// The program version that created the fingerprint.
        /// </summary>
        public string CreatedByCamsVersion { get; set; }

        /// <summary>
        /// The time the fingerprint was created.
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// The unique computer id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The dongle id of a client registration or CamsId.NotSet.
        /// </summary>
        public long DongleId { get; set; }

        /// <summary>
        /// Indicates whether the dongle client is a super client.
        /// </summary>
        public bool SuperClient { get; set; }

        public string Hostname { get; set; }
        public string ServerClientName { get; set; }
        public string Integrator { get; set; }
        public string EndUser { get; set; }
        public string ProjectName { get; set; }
        public string InvoiceNumber { get; set; }
        public string ProjectNumber { get; set; }

        public List<MacAddressItem> MacAddresses { get; set; }
        public List<string> CdromDrives { get; set; }
        public List<string> UsbControllers { get; set; }
        public List<string> IdeControllers { get; set; }
        public List<string> ScsiControllers { get; set; }
        public string OperatingSystemSerial { get; set; }

        public bool ValidMacAddresses { get; set; }
        public bool ValidCdromDrives { get; set; }
        public bool ValidUsbControllers { get; set; }
        public bool ValidIdeControllers { get; set; }
        public bool ValidScsiControllers { get; set; }
        public bool ValidOperatingSystemSerial { get; set; }

        #endregion // fields and properties

            /// <summary>
            /// Each failure flag is a distinct power of two, so a summed errorCodes value can be
            /// split back into its tests. The value 1 is reserved for a null comparison object.
            /// </summary>
            const int FailMac = 2;          // 0x02
            const int FailCdrom = 4;        // 0x04
            const int FailUsb = 8;          // 0x08
            const int FailIde = 16;         // 0x10
            const int FailScsi = 32;        // 0x20

        /// <summary>
        /// This is the number used to decide how many of the weighting factors must be 
        /// matched in order that a valid hardware fingerprint is matched.
        /// 
        /// At run time there are 5 different weighting factors and this parameter is used as a 
        /// threshold of how many of the 5 must match. A count of 2 is valid. 2 of 5. When running
        /// in client/server mode though the domain/server name must also match.
        /// </summary>
        public const int TestPassThreshold = 2;

        /// <summary>
        /// This constructor will create a new instance object and set its fields as default values.
        /// </summary>
        public RegInfo()
        {
            // instantiate the local collection objects for the mac address objects, the cdrom
            // objects, the usb controller objects, the ide controllers and the scsi controllers.
            this.MacAddresses = new List<MacAddressItem>();
            this.CdromDrives = new List<string>();
            this.UsbControllers = new List<string>();
            this.IdeControllers = new List<string>();
            this.ScsiControllers = new List<string>();

            // Initialise the boolean flags to indicate whether or not the local machine
            // has a valid mac address, cdrom drive(s), usb contoller(s), ide controller(s) and
            // scsi controller(s) which it has been able to collect.
            this.ValidMacAddresses = false;
            this.ValidCdromDrives = false;
            this.ValidUsbControllers = false;
            this.ValidIdeControllers = false;
            this.ValidScsiControllers = false;
            this.ValidOperatingSystemSerial = false;

            // Set the dongle id to not set to indicate that this registration is neither.
            // dongle or client.
            this.DongleId = CamsId.NotSet;

            // By default set the dongle super client flag to false.
            this.SuperClient = false;
        }

        /// <summary>
        /// This constructor will create a copy of the instance object that is the one passed
        /// as a parameter on the copy constructor side.
        /// </summary>
        /// <param name="that"></param>
        public RegInfo(RegInfo that) : this()
        {
            // This is a shallow copy. The hardware lists are shared with the source object, so
            // changes to a list show through both objects.
            this.CopyRegistrationValues(that);
        }

        /// <summary>
        /// This method will copy the instance values of the incoming object to the
        /// instance values of this object.
        /// </summary>
        /// <param name="that"></param>
        public void CopyRegistrationValues(RegInfo that)
        {
            // Copy all of the fields that are found in the incoming already populated instance
            // object to the fields in this instance object.
            this.FingerPrintType = that.FingerPrintType;
            this.FingerprintVersion = that.FingerprintVersion;
            this.Timestamp = that.Timestamp;
            this.Id = that.Id;
            this.CreatedByCamsVersion = that.CreatedByCamsVersion;
            this.DongleId = that.DongleId;
            this.SuperClient = that.SuperClient;
            this.Hostname = that.Hostname;
            this.ServerClientName = that.ServerClientName;
            this.Integrator = that.Integrator;
            this.EndUser = that.EndUser;
            this.ProjectName = that.ProjectName;
            this.InvoiceNumber = that.InvoiceNumber;
            this.ProjectNumber = that.ProjectNumber;
            // This assigns list references, not copies of the lists.
            this.MacAddresses = that.MacAddresses;
            this.CdromDrives = that.CdromDrives;
            this.UsbControllers = that.UsbControllers;
            this.IdeControllers = that.IdeControllers;
            this.ScsiControllers = that.ScsiControllers;
            this.OperatingSystemSerial = that.OperatingSystemSerial;
            this.ValidMacAddresses = that.ValidMacAddresses;
            this.ValidCdromDrives = that.ValidCdromDrives;
            this.ValidUsbControllers = that.ValidUsbControllers;
            this.ValidIdeControllers = that.ValidIdeControllers;
            this.ValidScsiControllers = that.ValidScsiControllers;
            this.ValidOperatingSystemSerial = that.ValidOperatingSystemSerial;
        }

        /// <summary>
        /// This method has as an output parameter a reference to a freshly populated RegInfo
        /// xml document object. The format of this document is as defined by our internal schema
        /// and so all xml elements must be present.
        /// </summary>
        /// <param name="hwFingerprintDoc"></param>
        /// <returns></returns>
        public bool RegInfoToXmlDocument(out XmlDocument hwFingerprintDoc)
        {
            // One of the three main external APIs. Essentialy creates an Xml document
            // which mirrors the structure, ordering and hierarchy of the registration /
            // fingerprint files.
            // This document can then be encrypted to make the file or persisted acsii/text
            int i = 0;


            // Since the document will be output if needs a root node and we utilize the following
            // name for that root node.
            const string HardwareFingerprint = "HardwareFingerprint";

            // Create the xml document object and manufacture the root node.
            hwFingerprintDoc = new XmlDocument();

            // Now create and add the root element.
            XmlElement root = hwFingerprintDoc.CreateElement(HardwareFingerprint);
            // With no document element yet, InsertBefore with a null reference node appends the
            // root at the end of the document.
            hwFingerprintDoc.InsertBefore(root, hwFingerprintDoc.DocumentElement);

            // Create an XML element attribute
            XmlAttribute verAttr = hwFingerprintDoc.CreateAttribute("ver");
            // The version and dongle id are formatted with DatabaseCulture so that the parser
            // reads them back under the same culture.
            verAttr.Value = this.FingerprintVersion.ToString(DatabaseCulture.Culture);
            root.SetAttributeNode(verAttr);

            XmlAttribute fingerprintTypeVersion = hwFingerprintDoc.CreateAttribute("fingerprintType");
            fingerprintTypeVersion.Value = Enum.GetName(typeof(FingerprintType), this.FingerPrintType);
            root.SetAttributeNode(fingerprintTypeVersion);

            XmlAttribute createdByCams = hwFingerprintDoc.CreateAttribute("createdByCamsVersion");
            createdByCams.Value = this.CreatedByCamsVersion;
            root.SetAttributeNode(createdByCams);

            XmlElement hostnameNode = hwFingerprintDoc.CreateElement("Hostname");
            hostnameNode.InnerText = this.Hostname;
            root.AppendChild(hostnameNode);

            hostnameNode = hwFingerprintDoc.CreateElement("ServerClientName");
            hostnameNode.InnerText = this.ServerClientName;
            root.AppendChild(hostnameNode);
            
            hostnameNode = hwFingerprintDoc.CreateElement("Integrator");
            hostnameNode.InnerText = this.Integrator;
            root.AppendChild(hostnameNode);

            hostnameNode = hwFingerprintDoc.CreateElement("EndUser");
            hostnameNode.InnerText = this.EndUser;
            root.AppendChild(hostnameNode);

            hostnameNode = hwFingerprintDoc.CreateElement("ProjectName");
            hostnameNode.InnerText = this.ProjectName;
            root.AppendChild(hostnameNode);

            hostnameNode = hwFingerprintDoc.CreateElement("InvoiceNumber");
            hostnameNode.InnerText = this.InvoiceNumber;
            root.AppendChild(hostnameNode);

            hostnameNode = hwFingerprintDoc.CreateElement("ProjectNumber");
            hostnameNode.InnerText = this.ProjectNumber;
            root.AppendChild(hostnameNode);

            hostnameNode = hwFingerprintDoc.CreateElement("Timestamp");
            // File times are plain integers, so the default formatting yields digits only, and
            // Convert.ToInt64 reads them back.
            hostnameNode.InnerText = this.Timestamp.ToFileTimeUtc().ToString();
            root.AppendChild(hostnameNode);

            // Create the root element for the next step.
            // Create the ComputerId element and add its guid.
            hostnameNode = hwFingerprintDoc.CreateElement("ComputerId");
            XmlElement element = hwFingerprintDoc.CreateElement("Guid");
            element.InnerText = this.Id.ToString();
            hostnameNode.AppendChild(element);

            // Now if the registration is for a client/dongle system add the dongle ids.
            XmlElement dongleIdNode, booleanNode;
            // DongleId and SuperClient are written only for dongle or client registrations. The
            // parser treats the presence of DongleId as the sign of such a registration.
            if (this.DongleId != CamsId.NotSet)
            {
                dongleIdNode = hwFingerprintDoc.CreateElement("DongleId");
                dongleIdNode.InnerText = this.DongleId.ToString(DatabaseCulture.Culture);
                hostnameNode.AppendChild(dongleIdNode);
                booleanNode = hwFingerprintDoc.CreateElement("SuperClient");
                booleanNode.InnerText = this.SuperClient.ToString();

                hostnameNode.AppendChild(booleanNode);
            }

            // ComputerId is appended only after its optional children, so the Guid always comes
            // first inside it.
            root.AppendChild(hostnameNode);

            // Create the mac addresses element.

            XmlElement macAddress, mac, caption;
            XmlElement validNode;
            MacAddressItem macAddressItem;


            // This element also has an index attribute so that means we need
            // to create an element object and iterate the collection of mac address objects.
            // This XML element also has a count attribute and a valid element.
            if (MacAddresses.Count > 0)
            {
                hostnameNode = hwFingerprintDoc.CreateElement("MacAddresses");
                verAttr = hwFingerprintDoc.CreateAttribute("count");
                verAttr.Value = MacAddresses.Count.ToString();
                hostnameNode.SetAttributeNode(verAttr);
                validNode = hwFingerprintDoc.CreateElement("valid");
                validNode.InnerText = "true";
                hostnameNode.AppendChild(validNode);

                // This loop performs element creation for the collection of mac address
                // objects that the incoming fingerprint has.  
                for (i = 0; i < MacAddresses.Count; i++)
                {
                    macAddressItem = MacAddresses[i];

                    // Create the root key under the mac address
                    macAddress = hwFingerprintDoc.CreateElement("MacAddress");
                    // now create the attribute to be aded to the new element and add               
                    verAttr = hwFingerprintDoc.CreateAttribute("index");
                    verAttr.Value = i.ToString();
                    macAddress.SetAttributeNode(verAttr);

                    // Create the key and the caption child elements
                    mac = hwFingerprintDoc.CreateElement("Mac");
                    mac.InnerText = macAddressItem.Mac;
                    caption = hwFingerprintDoc.CreateElement("Caption");
                    caption.InnerText = macAddressItem.Caption;

                    // Add the two child elements to the mac address element.
                    macAddress.AppendChild(mac);
                    macAddress.AppendChild(caption);

                    // Now add the mac address to the mac addresses element.
                    hostnameNode.AppendChild(macAddress);

                    // Now add the mac addresses element to the root element.
                    root.AppendChild(hostnameNode);
                }
            }
            else
            {
                hostnameNode = hwFingerprintDoc.CreateElement("MacAddresses");
                verAttr = hwFingerprintDoc.CreateAttribute("count");
                verAttr.Value = "0";
                hostnameNode.SetAttributeNode(verAttr);
                booleanNode = hwFingerprintDoc.CreateElement("valid");
                booleanNode.InnerText = "false";
                hostnameNode.AppendChild(booleanNode);
                root.AppendChild(hostnameNode);
            }


            // start building the ide, scsi and usb controller hardware stanza's.
            XmlElement cdromDrive, usbController, ideController, scsiController, operatingSystemSerial;

            // The other sections follow their Valid flags, not their counts. A true flag with an
            // empty list is written as valid with count 0.
            if (this.ValidCdromDrives == true)
            {
                hostnameNode = hwFingerprintDoc.CreateElement("Win32_CDROMDrive");
                verAttr = hwFingerprintDoc.CreateAttribute("count");
                verAttr.Value = CdromDrives.Count.ToString();
                hostnameNode.SetAttributeNode(verAttr);
                validNode = hwFingerprintDoc.CreateElement("valid");
                validNode.InnerText = "true";
                hostnameNode.AppendChild(validNode);

                i = 0;
                foreach (string cdromDriveIdString in CdromDrives)
                {
                    cdromDrive = hwFingerprintDoc.CreateElement("DeviceId");
                    cdromDrive.InnerText = cdromDriveIdString;

                    // now create the attribute to be aded to the new element and add               
                    verAttr = hwFingerprintDoc.CreateAttribute("index");
                    verAttr.Value = i++.ToString();
                    cdromDrive.SetAttributeNode(verAttr);

                    // Add the xml element object to the Win32_CDROMDrive element
                    hostnameNode.AppendChild(cdromDrive);

                    // Now add the CDROM drive element to the root element.
                    root.AppendChild(hostnameNode);
                }
            }
            else
            {
                hostnameNode = hwFingerprintDoc.CreateElement("Win32_CDROMDrive");
                verAttr = hwFingerprintDoc.CreateAttribute("count");
                verAttr.Value = "0";
                hostnameNode.SetAttributeNode(verAttr);
                booleanNode = hwFingerprintDoc.CreateElement("valid");
                booleanNode.InnerText = "false";
                hostnameNode.AppendChild(booleanNode);
                root.AppendChild(hostnameNode);
            }


            if (this.ValidUsbControllers == true)
            {
                hostnameNode = hwFingerprintDoc.CreateElement("Win32_USBController");
                verAttr = hwFingerprintDoc.CreateAttribute("count");
                verAttr.Value = UsbControllers.Count.ToString();
                hostnameNode.SetAttributeNode(verAttr);
                validNode = hwFingerprintDoc.CreateElement("valid");
                validNode.InnerText = "true";
                hostnameNode.AppendChild(validNode);

                i = 0;
                foreach (string usbControllerString in UsbControllers)
                {
                    usbController = hwFingerprintDoc.CreateElement("DeviceId");
                    usbController.InnerText = usbControllerString;

                    // now create the attribute to be aded to the new element and add               
                    verAttr = hwFingerprintDoc.CreateAttribute("index");
                    verAttr.Value = i++.ToString();
                    usbController.SetAttributeNode(verAttr);

                    // Add the xml element object to the Win32_USBController element
                    hostnameNode.AppendChild(usbController);

                    // Now add the USB controller element to the root element.
                    root.AppendChild(hostnameNode);
                }
            }
            else
            {
                hostnameNode = hwFingerprintDoc.CreateElement("Win32_USBController");
                verAttr = hwFingerprintDoc.CreateAttribute("count");
                verAttr.Value = "0";
                hostnameNode.SetAttributeNode(verAttr);
                booleanNode = hwFingerprintDoc.CreateElement("valid");
                booleanNode.InnerText = "false";
                hostnameNode.AppendChild(booleanNode);
                root.AppendChild(hostnameNode);
            }



            if (this.ValidIdeControllers == true)
            {
                hostnameNode = hwFingerprintDoc.CreateElement("Win32_IDEController");
                verAttr = hwFingerprintDoc.CreateAttribute("count");
                verAttr.Value = IdeControllers.Count.ToString();
                hostnameNode.SetAttributeNode(verAttr);
                validNode = hwFingerprintDoc.CreateElement("valid");
                validNode.InnerText = "true";
                hostnameNode.AppendChild(validNode);

                i = 0;
                foreach (string ideControllerString in IdeControllers)
                {
                    ideController = hwFingerprintDoc.CreateElement("DeviceId");
                    ideController.InnerText = ideControllerString;

                    // now create the attribute to be aded to the new element and add               
                    verAttr = hwFingerprintDoc.CreateAttribute("index");
                    verAttr.Value = i++.ToString();
                    ideController.SetAttributeNode(verAttr);

                    // Add the xml element object to the Win32_IDEController element
                    hostnameNode.AppendChild(ideController);

                    // Now add the IDE controller element to the root element.
                    root.AppendChild(hostnameNode);
                }
            }
            else
            {
                hostnameNode = hwFingerprintDoc.CreateElement("Win32_IDEController");
                verAttr = hwFingerprintDoc.CreateAttribute("count");
                verAttr.Value = "0";
                hostnameNode.SetAttributeNode(verAttr);
                booleanNode = hwFingerprintDoc.CreateElement("valid");
                booleanNode.InnerText = "false";
                hostnameNode.AppendChild(booleanNode);
                root.AppendChild(hostnameNode);
            }

            if (this.ValidScsiControllers == true)
            {
                hostnameNode = hwFingerprintDoc.CreateElement("Win32_SCSIController");
                verAttr = hwFingerprintDoc.CreateAttribute("count");
                verAttr.Value = ScsiControllers.Count.ToString();
                hostnameNode.SetAttributeNode(verAttr);
                validNode = hwFingerprintDoc.CreateElement("valid");
                validNode.InnerText = "true";
                hostnameNode.AppendChild(validNode);

                i = 0;
                foreach (string scsiControllerString in ScsiControllers)
                {
                    scsiController = hwFingerprintDoc.CreateElement("DeviceId");
                    scsiController.InnerText = scsiControllerString;

                    // now create the attribute to be aded to the new element and add               
                    verAttr = hwFingerprintDoc.CreateAttribute("index");
                    verAttr.Value = i++.ToString();
                    scsiController.SetAttributeNode(verAttr);

                    // Add the xml element object to the Win32_SCSIController element
                    hostnameNode.AppendChild(scsiController);

                    // Now add the SCSI controller element to the root element.
                    root.AppendChild(hostnameNode);
                }
            }
            else
            {
                hostnameNode = hwFingerprintDoc.CreateElement("Win32_SCSIController");
                verAttr = hwFingerprintDoc.CreateAttribute("count");
                verAttr.Value = "0";
                hostnameNode.SetAttributeNode(verAttr);
                booleanNode = hwFingerprintDoc.CreateElement("valid");
                booleanNode.InnerText = "false";
                hostnameNode.AppendChild(booleanNode);
                root.AppendChild(hostnameNode);
            }


            if (this.ValidOperatingSystemSerial == true)
            {
                hostnameNode = hwFingerprintDoc.CreateElement("Win32_OperatingSystem");
                verAttr = hwFingerprintDoc.CreateAttribute("count");
                // The operating system section always holds exactly one serial, so the count and
                // index are fixed.
                verAttr.Value = "1";
                hostnameNode.SetAttributeNode(verAttr);
                validNode = hwFingerprintDoc.CreateElement("valid");
                validNode.InnerText = "true";
                hostnameNode.AppendChild(validNode);

                operatingSystemSerial = hwFingerprintDoc.CreateElement("SerialNumber");
                operatingSystemSerial.InnerText = this.OperatingSystemSerial;

                // now create the attribute to be aded to the new element and add               
                verAttr = hwFingerprintDoc.CreateAttribute("index");
                verAttr.Value = "0";
                operatingSystemSerial.SetAttributeNode(verAttr);

                // Add the xml element object to the Win32_OperatingSystem element
                hostnameNode.AppendChild(operatingSystemSerial);

                // Now add the operating system element to the root element.
                root.AppendChild(hostnameNode);
            }
            else
            {
                hostnameNode = hwFingerprintDoc.CreateElement("Win32_OperatingSystem");
                verAttr = hwFingerprintDoc.CreateAttribute("count");
                verAttr.Value = "0";
                hostnameNode.SetAttributeNode(verAttr);
                booleanNode = hwFingerprintDoc.CreateElement("valid");
                booleanNode.InnerText = "false";
                hostnameNode.AppendChild(booleanNode);
                root.AppendChild(hostnameNode);
            }
            
            // return to the caller.
            return (true);
        }


        /// <summary>
        /// This method inputs decrypted reg info file bytes in its parameter structure.
        /// It also inputs a reference to a RegInfo instance object in its parameter
        /// structure. The structure of this object will be populated with the values
        /// encapsulated in the bytes parameter. The normal way to match hardware to a
        /// registration file is to compare a registration file from the fileserver with
        /// a freshly manufactured instance of this object that has been populated with the
        /// hardware characteristics of the local machine. 
        /// The comparison process is done via a comparison of the registered file with
        /// the local hardware info load up to the RegInfo instance.
        /// </summary>
        /// <param name="regInfoBytes"></param>
        /// <param name="regInfo"></param>
        /// <returns></returns>
        public static bool ExtractRegistrationInfo(byte[] regInfoBytes, out RegInfo regInfo)
        {
            // The bytes must already be plain UTF-8 XML. Any decryption has to happen before this
            // call.
            string content = Encoding.UTF8.GetString(regInfoBytes);
            StringReader reader = new StringReader(content);

            // now make the rootObject contain the root fingerprint node
            // so we can run linq on it.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            // Malformed XML throws from here rather than returning false, because only
            // ExtractRegistrationInfoFromXml catches exceptions.
            XDocument hwDoc = XDocument.Load(XmlReader.Create(reader, settings));

            // make the incoming hardware fingerprint available as an externally accessible
            // object.
            bool modelStatus = ExtractRegistrationInfoFromXml(hwDoc.Root, out regInfo);
            return (modelStatus);
        }


        /// <summary>
        /// This method inputs a string and either outputs a reference
        /// to a RegInfo instance object populated from that string or
        /// indicates to the caller that something went wrong.
        /// </summary>
        /// <param name="regInfoString"></param>
        /// <param name="regInfo"></param>
        /// <returns></returns>
        public static bool ExtractRegistrationInfoFromString(string regInfoString, out RegInfo regInfo)
        {
            // Load the incoming string into memory so that it can be considered a document.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            // As with the byte version, an XML syntax error escapes as an exception instead of a
            // false result.
            XDocument doc = XDocument.Load(XmlReader.Create(new StringReader(regInfoString), settings));

            // Extract the hardware fingerprint info from the incoming string.
            bool modelStatus = ExtractRegistrationInfoFromXml(doc.Root, out regInfo);

            // Pass the results back to the caller.
            return (modelStatus);
        }
        
        /// <summary>
        /// This method input the root fingerprint xml element and extracts information from
        /// this element and its children and build itself up from its content. It returns false
        /// if something goes wrong.
        /// </summary>
        public static bool ExtractRegistrationInfoFromXml(XElement rootFingerprintNode, out RegInfo regInfo)
        {
            // regInfo is never null on return. On failure it holds whatever was parsed before the
            // exception.
            regInfo = new RegInfo();

            try
            {
                // read the xml and populate the results object.
                // read the version attribute and if it does not exist default it to 1.
                regInfo.FingerPrintType = (FingerprintType)Enum.Parse(typeof(FingerprintType), rootFingerprintNode.Attribute("fingerprintType").Value);

                try
                {
                    // A missing or non-numeric ver attribute falls back to the default format
                    // version instead of failing the parse.
                    regInfo.FingerprintVersion = Convert.ToInt32(rootFingerprintNode.Attribute("ver").Value);
                }
                catch
                {
                    regInfo.FingerprintVersion = RegInfo.HardwareFingerprintVersion;
                }

                try
                {
                    regInfo.CreatedByCamsVersion = rootFingerprintNode.Attribute("createdByCamsVersion").Value;
                }
                catch
                {
                    // createdByCamsVersion is optional, and its absence is recorded as "Unknown".
                    regInfo.CreatedByCamsVersion = "Unknown";
                }

                XElement tempXElement;

                // Get the host name 
                tempXElement = rootFingerprintNode.Elements("Hostname").Select(c => c).First();
                regInfo.Hostname = tempXElement.Value;
                tempXElement = rootFingerprintNode.Elements("ServerClientName").Select(c => c).First();
                regInfo.ServerClientName = tempXElement.Value;

                // Get the project details
                tempXElement = rootFingerprintNode.Elements("Integrator").Select(c => c).First();
                regInfo.Integrator = tempXElement.Value;
                tempXElement = rootFingerprintNode.Elements("EndUser").Select(c => c).First();
                regInfo.EndUser = tempXElement.Value;
                tempXElement = rootFingerprintNode.Elements("ProjectName").Select(c => c).First();
                regInfo.ProjectName = tempXElement.Value;
                tempXElement = rootFingerprintNode.Elements("InvoiceNumber").Select(c => c).First();
                regInfo.InvoiceNumber = tempXElement.Value;
                tempXElement = rootFingerprintNode.Elements("ProjectNumber").Select(c => c).First();
                regInfo.ProjectNumber = tempXElement.Value;

                tempXElement = rootFingerprintNode.Elements("Timestamp").Select(c => c).First();
                // The timestamp is stored as a UTC file time (a count of 100-nanosecond ticks).
                // The value read back has DateTimeKind.Utc.
                regInfo.Timestamp = DateTime.FromFileTimeUtc(Convert.ToInt64(tempXElement.Value));


                tempXElement = rootFingerprintNode.Elements("ComputerId").Elements("Guid").Select(c => c).First();
                // A Guid in any format the Guid constructor does not accept fails the whole parse.
                regInfo.Id = new Guid(tempXElement.Value);


                // If this is a registration for a dongle or client module the extract the dongleId
                // from the registration info. If not set the dongleId to not set.
                try
                {

                    XElement computerId, dongleIdText, superClientText;
                    computerId = rootFingerprintNode.Element("ComputerId");
                    if (computerId != null)
                    {
                        dongleIdText = computerId.Element("DongleId");
                        if (dongleIdText != null)
                        {
                            regInfo.DongleId = Convert.ToInt64(dongleIdText.Value, DatabaseCulture.Culture);
                            superClientText = computerId.Element("SuperClient");
                            if (superClientText != null)
                            {
                                regInfo.SuperClient = Convert.ToBoolean(superClientText.Value, DatabaseCulture.Culture);
                            }
                            // Returning here skips the hardware sections entirely. A dongle
                            // registration comes back with empty lists, all Valid flags false and
                            // no operating system serial.
                            return (true);
                        }
                    }
                }
                catch
                {
                    // A DongleId that cannot be parsed falls back to NotSet, and parsing continues
                    // as an ordinary hardware registration.
                    regInfo.DongleId = CamsId.NotSet;
                }


                // Extract Mac addresses
                bool validElementWasFound;

                // Each hardware section must carry a valid element holding "true" or "false". A
                // missing element or other text makes the parse return false.
                validElementWasFound = Convert.ToBoolean(rootFingerprintNode.Elements("MacAddresses").Elements("valid").Select(c => c).First().Value);
                if (validElementWasFound)
                {
                    // instantiate the mac address object so we can iterate the 
                    // mac address objects in the is registration file.
                    regInfo.ValidMacAddresses = true;
                    // DeviceId and MacAddress entries are read in document order, and the index
                    // attributes are ignored.
                    foreach (XElement macAddressElement in rootFingerprintNode.Elements("MacAddresses").Elements("MacAddress"))
                    {
                        MacAddressItem tempnodeMacAddressItem =
                            new MacAddressItem(
                                macAddressElement.Element("Mac").Value,
                                macAddressElement.Element("Caption").Value);
                        regInfo.MacAddresses.Add(tempnodeMacAddressItem);
                    }
                }
                else
                {
                    regInfo.ValidMacAddresses = false;
                }




                

                // Extract CDROM drive names
                validElementWasFound = Convert.ToBoolean(rootFingerprintNode.Elements("Win32_CDROMDrive").Elements("valid").Select(c => c).First().Value);
                if (validElementWasFound)
                {
                    regInfo.ValidCdromDrives = true;
                    foreach (XElement driveIdElement in rootFingerprintNode.Elements("Win32_CDROMDrive").Elements("DeviceId"))
                    {
                        regInfo.CdromDrives.Add(driveIdElement.Value);
                    }
                }
                else
                {
                    regInfo.ValidCdromDrives = false;
                }


                // Extract USB controller names
                validElementWasFound = Convert.ToBoolean(rootFingerprintNode.Elements("Win32_USBController").Elements("valid").Select(c => c).First().Value);
                if (validElementWasFound)
                {
                    regInfo.ValidUsbControllers = true;
                    foreach (XElement controllerIdElement in rootFingerprintNode.Elements("Win32_USBController").Elements("DeviceId"))
                    {
                        regInfo.UsbControllers.Add(controllerIdElement.Value);
                    }
                }
                else
                {
                    regInfo.ValidUsbControllers = false;
                }


                // Extract IDE controller names
                validElementWasFound = Convert.ToBoolean(rootFingerprintNode.Elements("Win32_IDEController").Elements("valid").Select(c => c).First().Value);
                if (validElementWasFound)
                {
                    regInfo.ValidIdeControllers = true;
                    foreach (XElement controllerIdElement in rootFingerprintNode.Elements("Win32_IDEController").Elements("DeviceId"))
                    {
                        regInfo.IdeControllers.Add(controllerIdElement.Value);
                    }
                }
                else
                {
                    regInfo.ValidIdeControllers = false;
                }



                // Extract SCSI controller names
                validElementWasFound = Convert.ToBoolean(rootFingerprintNode.Elements("Win32_SCSIController").Elements("valid").Select(c => c).First().Value);
                if (validElementWasFound)
                {
                    regInfo.ValidScsiControllers = true;
                    foreach (XElement controllerIdElement in rootFingerprintNode.Elements("Win32_SCSIController").Elements("DeviceId"))
                    {
                        regInfo.ScsiControllers.Add(controllerIdElement.Value);
                    }
                }
                else
                {
                    regInfo.ValidScsiControllers = false;
                }


                // Extract Operating System controller names
                // NOTE: if the Win32_OperatingSystem element is missing from the file then this is 
                // ok. It is added to reg files after V 1.0 so if it is missing from the file
                // we assume that is ok and a V 1.0 and not an error!!!
                try
                {
                    // Only the operating system section is optional. A missing section or serial
                    // just leaves the serial unset and its Valid flag false.
                    tempXElement = rootFingerprintNode.Elements("Win32_OperatingSystem").Elements("SerialNumber").Select(c => c).First();
                    regInfo.OperatingSystemSerial = tempXElement.Value;
                    regInfo.ValidOperatingSystemSerial = true;
                }
                catch (Exception)
                {
                    regInfo.ValidOperatingSystemSerial = false;
                }


                // return true because everything went ok.
                return (true);
            }
            catch (Exception)
            {
                return (false);
            }
        }


        /// <summary>
        /// This method inputs a reference to a previously populated RegInfo object and 
        /// returns a boolean value depending on the success of the compare process. The
        /// fields in this instance object are populated by manufacture via LINQ and as such
        /// these values are placed in the fields as they are extracted out of the byte array.
        /// The comparison process is perfomed against another populated object of the same
        /// type that the caller has already setup to do the comparison. Indicates if what
        /// is found in a registration file is of sufficient match for it to be declared a registration
        /// file that can register PROPERLY.
        ///
        /// The way the comparison is done is to take the incoming, comparisonTestObject object
        /// and check to see if there is a match between the values it contains
        /// and the values that the this instance contains. This depends on a single value
        /// decision processes for each hardware category.
        ///
        /// This is the right comparison to use when comparing a hardware fingerprint to a 
        /// registration file.
        /// </summary>
        /// <param name="that"></param>
        /// <returns></returns>
        public bool Compare(RegInfo that)
        {
            // This overload throws the error codes away, for callers that only need the pass/fail
            // result.
            int errorCodes = 0;
            return this.Compare(that, ref errorCodes);
        }
        public bool Compare(RegInfo that, ref int errorCodes)
        {
            // errorCodes is reset on every call. It becomes 1 for a null argument, otherwise the
            // sum of the Fail* bits for the failed tests. For example, a failed MAC test and a
            // failed USB test give 2 + 8 = 10. A failed operating system test adds no bit.
            errorCodes = 0;

            // Check that there was something incoming
            if (that == null)
            {
                errorCodes = 1;
                return (false);
            }

            // Of the two comparisons this is the first that we execute. If the incoming
            // dispToMatch object has a valid dongle id that this method was invoked to match then 
            // check only the dongleId. Don't compare the fingerprint at all.
            if (that.DongleId != CamsId.NotSet)
            {
                if (this.DongleId == that.DongleId)
                {
                    return (true);
                }
                else
                {
                    return (false);
                }
            }


            // Now since the caller has not specified a specific dongle/client dispToMatch to
            // compare then we will proceed as we did before.

            // decide if the test objects is registered effectively by comparing its values
            // to the values of this file. Use the individual weights to decide.
            int pointCount = 0;
            int macMatchCount = 0;
            int cdromMatchCount = 0;
            int usbControllerMatchCount = 0;
            int ideControllerMatchCount = 0;
            int scsiControllerMatcCount = 0;
            bool passedMacAddressTest = false;
            bool passedCdromTest = false;
            bool passedUsbControllerTest = false;
            bool passedIdeControllerTest = false;
            bool passedScsiControllerTest = false;
            bool passedWin32_OperatingSystemTest = false;
            int validCheckCount = 0;

            #region Win32_NetworkAdapter
            // Scan the array of mac address object and figure out the number of matches
            // where the test object contains the mac address of this program. If
            // no matches are found perhaps it means that the file was recieved from a
            // different machine.
            foreach (MacAddressItem mac in that.MacAddresses)
            {
                // List.Contains uses MacAddressItem's equality, so whether the caption takes part
                // in a match depends on that type. A single matching adapter is enough to pass.
                if (this.MacAddresses.Contains(mac))
                {
                    macMatchCount++;
                }
            }

            // A registration with no MAC addresses can never pass this test, and so never passes
            // the overall comparison.
            passedMacAddressTest = (macMatchCount > 0);
            if (passedMacAddressTest)
            {
                validCheckCount++;
                pointCount += WeightMacAddress;
            }
            else
            {
                errorCodes += FailMac;
            }
            #endregion

            #region Win32_CDROMDrive
            // Scan the array of known cdrom drive object and figure out the number of matches
            // where the test object contains the cdrom drive found on this machine. 
            foreach (string cdromDriveDeviceId in that.CdromDrives)
            {
                if (this.CdromDrives.Contains(cdromDriveDeviceId))
                {
                    cdromMatchCount++;
                }
            }

            passedCdromTest = (cdromMatchCount > 0);
            // The CDROM test passes whenever either side has no drives, so a machine without
            // optical drives is never rejected on this test.
            if (that.CdromDrives.Count == 0)
            {
                passedCdromTest = true;
            }
            if (this.CdromDrives.Count == 0)
            {
                passedCdromTest = true;
            }

            if (passedCdromTest)
            {
                validCheckCount++;
                pointCount += WeightCdrom;
            }
            else
            {
                errorCodes += FailCdrom;
            }
            #endregion

            #region Win32_USBController
            // Scan the array of known usb controller objects and figure out the number of matches
            // where the test object contains the usb controller found on this machine. 
            foreach (string usbControllerDeviceId in that.UsbControllers)
            {
                if (this.UsbControllers.Contains(usbControllerDeviceId))
                {
                    usbControllerMatchCount++;
                }
            }

            // There are distinct rules here. For example
            // in a polled/sample list - if there is one entry one match should be enough.
            // if there are two or three entries one match should be enough.
            // after that at least 2 matches are needed.
            switch (this.UsbControllers.Count())
            {
                case 0:
                    passedUsbControllerTest = true;
                    break;
                case 1:
                    if (usbControllerMatchCount == 1)
                        passedUsbControllerTest = true;
                    break;
                case 2:
                case 3:
                    if (usbControllerMatchCount >= 1)
                        passedUsbControllerTest = true;
                    break;
                default:
                    if (usbControllerMatchCount >= 2)
                        passedUsbControllerTest = true;
                    break;
            }


            if (passedUsbControllerTest)
            {
                validCheckCount++;
                pointCount += WeightUsbController;
            }
            else
            {
                errorCodes += FailUsb;
            }
            #endregion

            #region Win32_IDEController
            foreach (string ideControllerDeviceId in that.IdeControllers)
            {
                if (this.IdeControllers.Contains(ideControllerDeviceId))
                {
                    ideControllerMatchCount++;
                }
            }

            // The rule is chosen by this object's controller count, while matches are counted over
            // the other object's list. With no local IDE controllers this test never passes.
            switch (this.IdeControllers.Count())
            {
                case 1:
                    if (ideControllerMatchCount == 1)
                        passedIdeControllerTest = true;
                    break;
                case 2:
                    if (ideControllerMatchCount >= 1)
                        passedIdeControllerTest = true;
                    break;
                case 0:
                    break;
                default:
                    // With three or more local IDE controllers, all but two must be found in the
                    // other list. For example, 5 local controllers need at least 3 matches and 3
                    // need at least 1.
                    if (ideControllerMatchCount >= (this.IdeControllers.Count() - 2))
                        passedIdeControllerTest = true;
                    break;
            }


            if (passedIdeControllerTest)
            {
                validCheckCount++;
                pointCount += WeightIdeController;
            }
            else
            {
                errorCodes += FailIde;
            }
            #endregion

            #region Win32_SCSIController
            // Scan the array of known scsi controller objects and figure out the number of matches
            // where the test object contains the scsi controller found on this machine. 
            foreach (string scsiControllerDeviceId in that.ScsiControllers)
            {
                if (this.ScsiControllers.Contains(scsiControllerDeviceId))
                {
                    scsiControllerMatcCount++;
                }
            }

            // There are distinct rules here. For example
            // in a polled/sample list - if there is one entry one match should be enough.
            // if there are two entries one match should be enough.
            // after that at least subtract 2 and emerge passing if 1 match.
            switch (this.ScsiControllers.Count())
            {
                case 1:
                    if (scsiControllerMatcCount == 1)
                        passedScsiControllerTest = true;
                    break;
                case 2:
                    if (scsiControllerMatcCount >= 1)
                        passedScsiControllerTest = true;
                    break;
                case 0:
                    break;
                default:
                    // Same rule as IDE: with n >= 3 local SCSI controllers at least n - 2 must
                    // match. For example, 4 controllers need 2 matches.
                    if (scsiControllerMatcCount >= (this.ScsiControllers.Count - 2))
                        passedScsiControllerTest = true;
                    break;
            }

            if (passedScsiControllerTest)
            {
                validCheckCount++;
                pointCount += WeightScsiController;
            }
            else
            {
                errorCodes += FailScsi;
            }
            #endregion

            #region Win32_OperatingSystem
            // Now check to see if the OperatingSystem info is a match.
            if (this.OperatingSystemSerial == that.OperatingSystemSerial)
            {
                validCheckCount++;
                passedWin32_OperatingSystemTest = true;
                pointCount += WeightOperatingSystem;
            }
            // The match passes only when the MAC, USB and CDROM tests pass, at least one of the
            // IDE and SCSI tests passes, and the operating system serial matches. For example,
            // with MAC, USB, SCSI and CDROM passing but IDE failing, the result is still whatever
            // the serial test gave.
            if (passedMacAddressTest)
            {
                if (passedUsbControllerTest)
                {
                    if (passedIdeControllerTest || passedScsiControllerTest)
                    {
                        if (passedCdromTest)
                        {
                            // if we got that far the eval is a pass.
                            return passedWin32_OperatingSystemTest;
                        }
                    }
                }
            }
            // Any failure in the MAC, USB, CDROM or combined IDE/SCSI chain ends here with false,
            // whatever the serial test gave.
            return false;

            #endregion
        }



        /// <summary>
        /// This follows the same rules as Compare but ignores the operating system serial and
        /// reports no error codes. It passes when MAC, USB, CDROM and at least one of IDE or SCSI
        /// pass.
        /// </summary>
        public bool CompareHardware(RegInfo that)
        {
            // Check that there was something incoming
            if (that == null)
            {
                return (false);
            }

            // Of the two comparisons this is the first that we execute. If the incoming
            // dispToMatch object has a valid dongle id that this method was invoked to match then 
            // check only the dongleId. Don't compare the fingerprint at all.
            if (that.DongleId != CamsId.NotSet)
            {
                // As in Compare, a set dongle id on the argument replaces the whole hardware
                // comparison.
                if (this.DongleId == that.DongleId)
                {
                    return (true);
                }
                else
                {
                    return (false);
                }
            }


            // Now since the caller has not specified a specific dongle/client dispToMatch to
            // compare then we will proceed as we did before.

            // decide if the test objects is registered effectively by comparing its values
            // to the values of this file. Use the individual weights to decide.
            int pointCount = 0;
            int macMatchCount = 0;
            int cdromMatchCount = 0;
            int usbControllerMatchCount = 0;
            int ideControllerMatchCount = 0;
            int scsiControllerMatcCount = 0;
            bool passedMacAddressTest = false;
            bool passedCdromTest = false;
            bool passedUsbControllerTest = false;
            bool passedIdeControllerTest = false;
            bool passedScsiControllerTest = false;
            int validCheckCount = 0;

            #region Win32_NetworkAdapter
            // Scan the array of mac address object and figure out the number of matches
            // where the test object contains the mac address of this program. If
            // no matches are found perhaps it means that the file was recieved from a
            // different machine.
            foreach (MacAddressItem mac in that.MacAddresses)
            {
                if (this.MacAddresses.Contains(mac))
                {
                    macMatchCount++;
                }
            }

            passedMacAddressTest = (macMatchCount > 0);
            if (passedMacAddressTest)
            {
                validCheckCount++;
                pointCount += WeightMacAddress;
            }
            #endregion

            #region Win32_CDROMDrive
            // Scan the array of known cdrom drive object and figure out the number of matches
            // where the test object contains the cdrom drive found on this machine. 
            foreach (string cdromDriveDeviceId in that.CdromDrives)
            {
                if (this.CdromDrives.Contains(cdromDriveDeviceId))
                {
                    cdromMatchCount++;
                }
            }

            passedCdromTest = (cdromMatchCount > 0);
            if (that.CdromDrives.Count == 0)
            {
                passedCdromTest = true;
            }
            if (this.CdromDrives.Count == 0)
            {
                passedCdromTest = true;
            }

            if (passedCdromTest)
            {
                validCheckCount++;
                pointCount += WeightCdrom;
            }
            #endregion

            #region Win32_USBController
            // Scan the array of known usb controller objects and figure out the number of matches
            // where the test object contains the usb controller found on this machine. 
            foreach (string usbControllerDeviceId in that.UsbControllers)
            {
                if (this.UsbControllers.Contains(usbControllerDeviceId))
                {
                    usbControllerMatchCount++;
                }
            }

            // There are distinct rules here. For example
            // in a polled/sample list - if there is one entry one match should be enough.
            // if there are two or three entries one match should be enough.
            // after that at least 2 matches are needed.
            switch (this.UsbControllers.Count())
            {
                case 0:
                    passedUsbControllerTest = true;
                    break;
                case 1:
                    if (usbControllerMatchCount == 1)
                        passedUsbControllerTest = true;
                    break;
                case 2:
                case 3:
                    if (usbControllerMatchCount >= 1)
                        passedUsbControllerTest = true;
                    break;
                default:
                    if (usbControllerMatchCount >= 2)
                        passedUsbControllerTest = true;
                    break;
            }


            if (passedUsbControllerTest)
            {
                validCheckCount++;
                pointCount += WeightUsbController;
            }
            #endregion

            #region Win32_IDEController
            foreach (string ideControllerDeviceId in that.IdeControllers)
            {
                if (this.IdeControllers.Contains(ideControllerDeviceId))
                {
                    ideControllerMatchCount++;
                }
            }

            switch (this.IdeControllers.Count())
            {
                case 1:
                    if (ideControllerMatchCount == 1)
                        passedIdeControllerTest = true;
                    break;
                case 2:
                    if (ideControllerMatchCount >= 1)
                        passedIdeControllerTest = true;
                    break;
                case 0:
                    break;
                default:
                    if (ideControllerMatchCount >= (this.IdeControllers.Count() - 2))
                        passedIdeControllerTest = true;
                    break;
            }


            if (passedIdeControllerTest)
            {
                validCheckCount++;
                pointCount += WeightIdeController;
            }
            #endregion

            #region Win32_SCSIController
            // Scan the array of known scsi controller objects and figure out the number of matches
            // where the test object contains the scsi controller found on this machine. 
            foreach (string scsiControllerDeviceId in that.ScsiControllers)
            {
                if (this.ScsiControllers.Contains(scsiControllerDeviceId))
                {
                    scsiControllerMatcCount++;
                }
            }

            // There are distinct rules here. For example
            // in a polled/sample list - if there is one entry one match should be enough.
            // if there are two entries one match should be enough.
            // after that at least subtract 2 and emerge passing if 1 match.
            switch (this.ScsiControllers.Count())
            {
                case 1:
                    if (scsiControllerMatcCount == 1)
                        passedScsiControllerTest = true;
                    break;
                case 2:
                    if (scsiControllerMatcCount >= 1)
                        passedScsiControllerTest = true;
                    break;
                case 0:
                    break;
                default:
                    if (scsiControllerMatcCount >= (this.ScsiControllers.Count - 2))
                        passedScsiControllerTest = true;
                    break;
            }

            if (passedScsiControllerTest)
            {
                validCheckCount++;
                pointCount += WeightScsiController;
            }
            #endregion

            // Here CDROM is the last condition checked, in place of the serial used in Compare.
            if (passedMacAddressTest)
            {
                if (passedUsbControllerTest)
                {
                    if (passedIdeControllerTest || passedScsiControllerTest)
                    {
                        // if we got that far the eval is a pass.
                        return passedCdromTest;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// This method outputs a byte array that holds the UTF-8 encoded xml document
        /// of this registration info, as built by RegInfoToXmlDocument.
        /// Caller can check the success of the operation by way of the
        ///  method status.
        /// </summary>
        /// <returns></returns>
        public bool ToByteArray(out byte[] byteArray)
        {
            XmlDocument myDoc = null;
            // The bytes hold the same XML that RegInfoToXmlDocument builds, encoded as UTF-8
            // without a byte order mark.
            if (this.RegInfoToXmlDocument(out myDoc))
            {
                Encoding enc = Encoding.UTF8;
                byteArray = new Byte[enc.GetByteCount(myDoc.OuterXml)];
                byteArray = enc.GetBytes(myDoc.OuterXml);
                return (true);
            }

            // Calling this method with incorrect data
            // is also a failure so revert to default values and
            // indicate to the caller that something went wrong.
            byteArray = new Byte[1];
            return (false);
        }


        /// <summary>
        /// Queries the given directory to locate a single registration file
        /// and reads its bytes.
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="encryptedClientRegistrationInfoBytes"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool GetExistingRegistrationFromDirectory(string dir, ref byte[] encryptedClientRegistrationInfoBytes, ref string errorMessage)
        {
            try
            {
                string regNameWithPath;
                // Check that exactly one registration file exists in the directory.
                string[] fileNames = Directory.GetFiles(dir, "*.fftreg");
                // Exactly one .fftreg file must be present. Zero files or several files fail with
                // an explanatory message.
                switch (fileNames.Length)
                {
                    case 0:
                        errorMessage = "There is no existing registration file. " +
                            "A registration file must be generated first. Program will now exit.";
                        return (false);

                    case 1:
                        regNameWithPath = fileNames[0];
                        break;

                    default:
                        errorMessage = "There is more than one registration file in the directory. " +
                            "Only the registration file supplied to RENNOVIO should be preset in the " +
                            "client or SDK directory. Program will now exit.";
                        return (false);
                }
                // The file bytes are returned as stored on disk.
                encryptedClientRegistrationInfoBytes = File.ReadAllBytes(regNameWithPath);

                return (true);
            }
            catch
            {
                // An IO or access failure returns false without setting errorMessage, so the
                // caller keeps its previous message.
                return (false);
            }
        }

        // Used for the tool tip
        public override string ToString()
        {
            // The tooltip shows the server or client name, which may be null for a freshly
            // constructed instance.
            return ServerClientName;
        }

    }//class
}
