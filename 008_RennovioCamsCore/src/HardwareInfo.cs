using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Rennovio.Cams.Core;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// Class wrapping the calls to retrieve various information about the hardware of a
    /// machine, including MAC address, CDROM drive unique ids, USB port unique ids etc
    /// To be used when creating any unique fingerprints for AGENTMATRIX or CAMS.
    /// </summary>
    public class HardwareInfo
    {
        #region Private fields
        private static object lockObject = new object();
        #endregion Private fields


        /// <summary>
        /// Simplifies retrieval of the different unique hardware strings. Searches through
        /// the WMI classes supplied to look for a match on the supplied key (property name) 
        /// If successful the corresponding string is added to the list of uuid's supplied by
        /// the calling function. NOTE. The uuidResult list is not cleared on entry to this 
        /// function in deliberate.
        /// Please secure sufficiently against exceptions in any calling code.
        /// </summary>
        /// <param name="managementClass">hardware class to look in for key parameter</param>
        /// <param name="key">the hardware specific propertyname to use when searching</param>
        /// <param name="uuidResults">reference to a list of resulting strings</param>
        /// <param name="forceVendorStrings">demand a VEN_ in the result string</param>
        /// <returns></returns>
        public static bool GetUniqueHardwareString(string managementClass, string key, 
            ref List<string> uuidResults, bool forceVendorStrings)
        {
            try
            {
                // Serializes every WMI query made through this class, including the MAC address
                // scan, since both methods share one static lock.
                lock (lockObject)
                {        
                    bool found = false;
                    string uuid;
                    using (ManagementObjectSearcher blSearcher = new ManagementObjectSearcher(
                        "select * from " + managementClass))
                    {
                        foreach (ManagementObject queryObj in blSearcher.Get())
                        {
                            foreach (PropertyData queryPropData in queryObj.Properties)
                            {
                                // Only string-typed properties with exactly the requested name are
                                // taken; every other property of the object is skipped.
                                if (queryPropData.Name != key || queryPropData.Type != CimType.String)
                                {
                                    continue;
                                }
                                // A string-typed property may still hold null, in which case the
                                // VEN_ check below throws and the outer catch returns false,
                                // dropping anything already added for this call.
                                uuid = (string)queryPropData.Value;
                                // when vendorstring (VEN_) is demanded ignore strings without it
                                if (forceVendorStrings && uuid.IndexOf("VEN_", StringComparison.CurrentCultureIgnoreCase) == -1)
                                {
                                    continue;
                                }
                                // Results are appended, so a caller that reuses the list must
                                // clear it between calls, as CreateHardwareFingerprint does.
                                uuidResults.Add(uuid);
                                found = true;
                            }
                        }
                    }
                    // True only when at least one matching value was added during this call, not
                    // when the list was already non-empty.
                    return found;
                }
            }
            catch (Exception)
            {
                // Any WMI failure, such as an unknown class name, is reported as false rather than
                // thrown, so callers cannot tell "nothing found" from "query failed".
                return false;
            }
        }

        /// <summary>
        /// Retrieve the MAC address of the network adapters. Only taking into consideration the ones
        /// returning a valid MAC address (valid when matched with a regular expression).
        /// Please secure sufficiently against exceptions in any calling code.
        /// </summary>
        /// <param name="macAddressesItems">List receiving the valid MAC addresses with their adapter descriptions</param>
        /// <returns></returns>
        public static bool GetMACAddress(ref List<MacAddressItem> macAddressesItems)
        {
            try
            {
                lock (lockObject)
                {
                    string macAddress = string.Empty;
                    string macAddressDescription = string.Empty;
                    bool valid = false;
        
                    bool macAddressAvailable = false;
                    // Accepts six colon-separated hex groups of any length, for example
                    // "00:1A:2B:3C:4D:5E"; dash-separated forms do not match.
                    Regex r = new Regex(@"^([0-9a-fA-F]+):([0-9a-fA-F]+):([0-9a-fA-F]+):([0-9a-fA-F]+):([0-9a-fA-F]+):([0-9a-fA-F]+)$");

                    using (ManagementObjectSearcher query1 = new ManagementObjectSearcher("select * from Win32_NetworkAdapterConfiguration"))
                    {
                        foreach (ManagementObject mo in query1.Get())
                        {
                            foreach (PropertyData prop in mo.Properties)
                            {
                                switch (prop.Name)
                                {
                                    case "MACAddress":
                                        if (prop.Type == CimType.String)
                                        {
                                            // This flag is never reset per adapter, so after the
                                            // first adapter exposing a string MACAddress it stays
                                            // true; the reset of macAddress below keeps later
                                            // adapters from reusing the old value.
                                            macAddressAvailable = true;
                                            macAddress = (string)prop.Value;
                                        }
                                        break;
                                    case "Description":
                                        if (prop.Type == CimType.String)
                                        {
                                            macAddressDescription = (string)prop.Value;
                                        }
                                        break;
                                }
                            }
                            if (macAddressAvailable)
                            {
                                // possible exceptions should not cancel whole row
                                try
                                {
                                    // An empty or non-matching address is skipped silently;
                                    // adapters without a MAC report null here.
                                    if (!string.IsNullOrEmpty(macAddress) && r.IsMatch(macAddress))
                                    {
                                        valid = true;
                                        macAddressesItems.Add(new MacAddressItem(macAddress, macAddressDescription));
                                    }
                                }
                                catch (Exception)
                                {
                                    // Ignore this detail and continiue with the next MAC address
                                }
                            }
                            // Reset per adapter so one adapter's address or description cannot
                            // carry over to the next.
                            macAddress = string.Empty;
                            macAddressDescription = string.Empty;
                        }
                    }
                    // True if at least one adapter produced a valid address.
                    return valid;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Creates fingerprint based on the available dongle
        /// </summary>
        /// <param name="fingerprintType">Server, Client or SDK fingerprint</param>
        /// <param name="regInfo">Output regInfo that can be used to create xml later</param>
        /// <returns></returns>
        public static bool CreateHardwareFingerprint(FingerprintType fingerprintType, out RegInfo regInfo)
        {
            Guid machineId = Guid.Empty;
            // The placeholder strings only fill RegInfo fields; machineId stays Guid.Empty unless
            // a CAMS dongle supplies a guid.
            return CreateHardwareFingerprint(ref machineId, fingerprintType, "unusedHostname", "unusedserverClientName", 
                "unusedintegrator", "unusedendUser", "unusedprojectName", "unusedinvoiceNumber", "unusedprojectNumber", "unusedcreatedbycamsversion", out regInfo);
        }

        /// <summary>
        /// Creates hardware fingerprint based on the available dongle, requires a dongle installed.
        /// </summary>
        /// <param name="fingerprintType">Server, Client or SDK fingerprint</param>
        /// <param name="regInfo">Output regInfo that can be used to create xml later</param>
        /// <returns></returns>
        public static bool CreateDongleFingerprint(FingerprintType fingerprintType, out RegInfo regInfo)
        {
            Guid machineId = Guid.Empty;
            return CreateDongleFingerprint(ref machineId, fingerprintType, "unusedHostname", "unusedserverClientName", 
                "unusedintegrator", "unusedendUser", "unusedprojectName", "unusedinvoiceNumber", "unusedprojectNumber", "unusedcreatedbycamsversion", out regInfo);
        }

        /// <summary>
        /// This method collects hardware information - a combination of unique hardware ids used to
        /// unique identify a machine (host). Is used by the License Manager for CAMS HMI 3.x server and client
        /// Will be returned in validSystems table on the cams2_lic server
        /// Note. Please allow enough wrappering with exception handling in calling procedure.
        /// </summary>
        /// <param name="machineId">Guid of the machine (randomly generated is Guid.Empty)</param>
        /// <param name="fingerprintType">Server, Client or SDK fingerprint</param>
        /// <param name="hostname">name of the host in IMS</param>
        /// <param name="serverClientName">name of the server client in IMS</param>
        /// <param name="integrator">name of the integrator in IMS</param>
        /// <param name="endUser">name of the end user in IMS</param>
        /// <param name="projectName">name of the project in IMS</param>
        /// <param name="invoiceNumber">name of the invoicenumber in IMS</param>
        /// <param name="projectNumber">name of the projectnumber in IMS</param>
        /// <param name="createdByCamsVersion">name of the camsversion in IMS</param>
        /// <param name="regInfo">Output regInfo that can be used to create xml later</param>
        /// <returns></returns>
        public static bool CreateHardwareFingerprint(ref Guid machineId, FingerprintType fingerprintType, 
            string hostname, string serverClientName, string integrator, string endUser, string projectName, 
            string invoiceNumber, string projectNumber, string createdByCamsVersion, out RegInfo regInfo)
        {
            try
            {
                // The dongle attempt always runs first and always creates regInfo, so the fields
                // set below apply to both the dongle and the hardware path.
                bool dongleFound = CreateDongleFingerprint(ref machineId, fingerprintType, hostname, serverClientName, 
                    integrator, endUser, projectName, invoiceNumber, projectNumber, createdByCamsVersion, out regInfo);
                regInfo.FingerprintVersion = 1;
                regInfo.Timestamp = DateTime.UtcNow;
                if (dongleFound)
                {
                    // A dongle takes precedence, so none of the network, drive or controller ids
                    // are collected in this case.
                    return true; // We found a dongle that we could retrieve information from. Return TRUE,
                }

                #region no dongle info present. Create the old type Unique MachineId based on local hardware info

                // get all outgoing MAC addresses
                List<MacAddressItem> miList = new List<MacAddressItem>();
                // Fills regInfo from the current machine; with no valid adapter the flag is false
                // but the list is still assigned, possibly empty.
                regInfo.ValidMacAddresses = GetMACAddress(ref miList);
                regInfo.MacAddresses = miList;

                List<string> uuidList = new List<string>();

                // get one CDROM VolumeSerial numberunique
                regInfo.ValidCdromDrives = GetUniqueHardwareString("Win32_CDROMDrive", 
                    "DeviceID", ref uuidList, false);
                // Assumes RegInfo creates these lists itself; the list is cleared afterwards
                // because GetUniqueHardwareString appends rather than replaces.
                regInfo.CdromDrives.AddRange(uuidList);
                uuidList.Clear();

                // get all USB IDs
                regInfo.ValidUsbControllers = GetUniqueHardwareString("Win32_USBController", 
                    "DeviceID", ref uuidList, true);
                regInfo.UsbControllers.AddRange(uuidList);
                uuidList.Clear();

                // get all controller channel ids
                regInfo.ValidIdeControllers = GetUniqueHardwareString("Win32_IDEController", 
                    "DeviceID", ref uuidList, true);
                regInfo.IdeControllers.AddRange(uuidList);
                uuidList.Clear();

                // get all controller channel ids
                regInfo.ValidScsiControllers = GetUniqueHardwareString("Win32_SCSIController", 
                    "DeviceID", ref uuidList, true);
                regInfo.ScsiControllers.AddRange(uuidList);
                uuidList.Clear();

                // get OpertaingSystem SerialNO.
                // There should always only be one. If more, no harm, but list will have multiple entries. 
                // For all practical purposes it is risk of sabotage if the user tricks the SystemSerialNumber to be changed.
                // It is similar to changing the motherboard and would defeat the whole purpose of a unique fingerprint
                regInfo.ValidOperatingSystemSerial = GetUniqueHardwareString("Win32_OperatingSystem", 
                    "SerialNumber", ref uuidList, false);
                if (regInfo.ValidOperatingSystemSerial)
                {
                    // Only the first serial is kept even if WMI returns several.
                    regInfo.OperatingSystemSerial = uuidList.First();
                }
                #endregion

                // Returns true even when every hardware query failed; the Valid* flags on regInfo
                // say which parts were actually found.
                return true;
            }
            catch (Exception)
            {
                // On an exception the caller gets a null regInfo, unlike the dongle method which
                // always returns an instance.
                regInfo = null;
                return false;
            }
        }


        /// <summary>
        /// Creates hardware fingerprint based on a Hasp dongle. Requires a dongle installed.
        /// </summary>
        /// <param name="machineId">Only used when no dongle found</param>
        /// <param name="fingerprintType">Server, Client or SDK fingerprint</param>
        /// <param name="hostname">name of the host in IMS</param>
        /// <param name="serverClientName">name of the server client in IMS</param>
        /// <param name="integrator">name of the integrator in IMS</param>
        /// <param name="endUser">name of the end user in IMS</param>
        /// <param name="projectName">name of the project in IMS</param>
        /// <param name="invoiceNumber">name of the invoicenumber in IMS</param>
        /// <param name="projectNumber">name of the projectnumber in IMS</param>
        /// <param name="createdByCamsVersion">name of the camsversion in IMS</param>
        /// <param name="regInfo">Output regInfo that can be used to create xml later</param>
        /// <returns></returns>
        public static bool CreateDongleFingerprint(ref Guid machineId, FingerprintType fingerprintType, 
            string hostname, string serverClientName, string integrator, string endUser,
            string projectName, string invoiceNumber, string projectNumber, string createdByCamsVersion, 
            out RegInfo regInfo)
        {
            // We already use license info (fingerPrintXml) for many things, so initiate this
            // fingerprintXmlDoc, with the values that we use it for.
            // Note that a complete unique fingerprintxml is created at the server.
            regInfo = new RegInfo();

            try
            {
                // machineId is copied in before the dongle check; CamsDonglePresent overwrites
                // both it and regInfo.Id only when the ids were read from the dongle.
                regInfo.Id = machineId;
                regInfo.FingerPrintType = fingerprintType;
                regInfo.Hostname = hostname;
                regInfo.ServerClientName = serverClientName;
                regInfo.Integrator = integrator;
                regInfo.EndUser = endUser;
                regInfo.ProjectName = projectName;
                regInfo.InvoiceNumber = invoiceNumber;
                regInfo.ProjectNumber = projectNumber;
                regInfo.CreatedByCamsVersion = createdByCamsVersion;

                // Check for dongle - Return fingerprint if dongle found AND it was found to be CAMS dongle
                if (CamsDonglePresent(fingerprintType, ref regInfo, ref machineId))
                {
                    return true; // Dongle known and 
                }
            }
            catch (Exception)
            {
                // Key not found or error occurred
            }

            // Reached both when no CAMS dongle is present and when an exception occurred; regInfo
            // stays populated with the caller's values.
            return false;
        }

        /// <summary>
        /// Will return true if dongle is present AND the dongle is a CAMS symmetric key (meaning carrying 
        /// a cams product)
        /// </summary>
        /// <param name="fingerprintType">Selects which of the guids stored on the dongle is reported</param>
        /// <param name="regInfo">Used to report dongle info (e.g. if a CAMS dongle found)</param>
        /// <param name="machineId">Used to report the guid stored on the key (e.g. if a CAMS dongle found)</param>
        /// <returns></returns>
        public static bool CamsDonglePresent(FingerprintType fingerprintType, ref RegInfo regInfo, ref Guid machineId)
        {
            try
            {
                HaspWrapper hasp = new HaspWrapper();
                // DonglePresent and CamsProductFound are filled in by the HaspWrapper constructor,
                // which queries the key immediately.
                if (hasp.DonglePresent == true && hasp.CamsProductFound)
                {
                    // If the ids cannot be read, the method still returns true, leaving machineId
                    // and regInfo.Id unchanged and DongleId unset.
                    if (hasp.ReadCamsIdsFromDongle())
                    {
                        regInfo.DongleId = hasp.DongleId;
                        regInfo.SuperClient = hasp.SuperClient;
                        // Any other FingerprintType leaves machineId unchanged.
                        switch (fingerprintType)
                        {
                            case FingerprintType.Server:
                                machineId = hasp.ServerGuid;
                                break;
                            case FingerprintType.Client:
                                machineId = hasp.ClientGuid;
                                break;
                            case FingerprintType.SDK:
                                machineId = hasp.SdkGuid;
                                break;
                        }

                        // We already use license info (fingerPrintXml) for many things, 
                        // so initiate this fingerprintXmlDoc, 
                        // with the values that we use it for. Note that a complete unique fingerprintxml is created at the server.
                        regInfo.Id = machineId;
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                // catch the random error that could occur.
            }
            return false;
        }


        /// <summary>
        /// Check if the connected CAMS dongle contains the superclient number for super cams server.
        /// </summary>
        /// <returns></returns>
        public static bool IsSuperClient()
        {
            RegInfo regInfo = new RegInfo();
            Guid dummyGuid = Guid.Empty;
            // The client type is passed only to satisfy the signature; SuperClient does not depend
            // on it.
            return CamsDonglePresent(FingerprintType.Client, ref regInfo, ref dummyGuid) && regInfo.SuperClient;
        }


        /// <summary>
        /// This method collects hardware information - a combination of unique hardware ids used to
        /// unique identify a machine (host). Is used by the License Manager for CAMS HMI 3.x server and client
        /// Will be returned in validSystems table on the cams2_lic server.
        /// Note. Please allow enough wrappering with exception handling in calling procedure.
        /// </summary>
        /// <param name="machineId">Guid of the machine (randomly generated is Guid.Empty)</param>
        /// <param name="fingerprintType">Server, Client or SDK fingerprint</param>
        /// <param name="hostname">name of the host in IMS</param>
        /// <param name="serverClientName">name of the server client in IMS</param>
        /// <param name="integrator">name of the integrator in IMS</param>
        /// <param name="endUser">name of the end user in IMS</param>
        /// <param name="projectName">name of the project in IMS</param>
        /// <param name="invoiceNumber">name of the invoicenumber in IMS</param>
        /// <param name="projectNumber">name of the projectnumber in IMS</param>
        /// <param name="createdByCamsVersion">name of the camsversion in IMS</param>
        /// <returns></returns>
        public static bool CreateHardwareFingerprint(ref Guid machineId, FingerprintType fingerprintType,
            string hostname, string serverClientName, string integrator, string endUser,
            string projectName, string invoiceNumber, string projectNumber, string createdByCamsVersion, 
            out XmlDocument hwFingerprintDoc, out RegInfo regInfo)
        {
            if (CreateHardwareFingerprint(ref machineId, fingerprintType, hostname, serverClientName, integrator, endUser,
                projectName, invoiceNumber, projectNumber, createdByCamsVersion, out regInfo))
            {
                // A valid fingerprint can still give false here if the conversion to XML fails.
                return regInfo.RegInfoToXmlDocument(out hwFingerprintDoc);
            }
            // An empty document is returned on failure so the out parameter is never null.
            hwFingerprintDoc = new XmlDocument();
            return false;
        }
    }

    /// <summary>
    /// A simple CAMS wrapper class for handling information stored on the hardware lock (dongle).
    /// </summary>
    public class HaspWrapper
    {
        #region Private constants
        private const int CAMS_PRODUCT_ID = 3;
        #endregion

        #region Private fields
        private int camsIdsStartAddress = 0;
        /// <summary>
        /// Public and static, so changing it affects how many bytes every instance reads for the id
        /// structure.
        /// </summary>
        public static int camsIdsLength = 1024;
        private string vendorCode = "YOUR_HASP_VENDOR_CODE";
        // Hasp device id
        private int DONGLEID_NOT_SET = -1;
        private Aladdin.HASP.Hasp hasp;
        #endregion

        #region Properties
        /// <summary>
        /// Indicates if a dongle is present on this machine
        /// </summary>
        public bool DonglePresent
        {
            get;
            set;
        }

        /// <summary>
        /// The id of the connected dongle, if present
        /// </summary>
        public long DongleId
        {
            get;
            set;
        }

        /// <summary>
        /// The Server Guid stored on the connected dongle
        /// </summary>
        public Guid ServerGuid
        {
            get;
            set;
        }

        /// <summary>
        /// The Client Guid stored on the connected dongle
        /// </summary>
        public Guid ClientGuid
        {
            get;
            set;
        }

        /// <summary>
        /// The SDK Guid stored on the connected dongle
        /// </summary>
        public Guid SdkGuid
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates if this dongle has super client access
        /// </summary>
        public bool SuperClient
        {
            get;
            set;
        }

        /// <summary>
        /// The CAMS ids xml read from the connected dongle
        /// </summary>
        public string CamsIdString
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates if the cams product is present on the connected dongle
        /// </summary>
        public bool CamsProductFound;
        #endregion Properties

        #region Constructor
        public HaspWrapper()
        {
            // Login, logout and the file access in the read and write methods all go through this
            // one instance.
            hasp = new Aladdin.HASP.Hasp(Aladdin.HASP.HaspFeature.Default);

            DongleId = DONGLEID_NOT_SET;
            DonglePresent = false;
            ServerGuid = Guid.Empty;
            ClientGuid = Guid.Empty;
            SdkGuid = Guid.Empty;
            SuperClient = false;

            // initiate the HASP reader right away
            LookForDongle();
        }
        #endregion

        #region Public methods
        public bool LookForDongle()
        {
            string infoString = string.Empty;
            return LookForDongle(ref infoString);            
        }

        /// <summary>
        /// Reads the basic dongle info and checks for the existance of a CAMS product.
        /// Will retun true if a dongle is found.
        /// </summary>
        /// <returns></returns>
        private bool LookForDongle(ref string info)
        {
            /* Specify SCOPE to show one particular dongle */
            string scope = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?><haspscope/>";

            /* Specify output FORMAT to indicate the application is interested in HL ID and Type only */
            string format = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" +
                    "<haspformat root=\"hasp_info\">" +
                    "    <hasp>" +
                    "        <attribute name=\"id\" />" +
                    "        <attribute name=\"type\" />" +
                    "    </hasp>" +
                    "</haspformat>";

            Aladdin.HASP.HaspStatus status;
            // The login status is overwritten by GetInfo without being checked; presence is
            // decided by the GetInfo result alone.
            status = hasp.Login(vendorCode);

            status = Aladdin.HASP.Hasp.GetInfo(scope, format, vendorCode, ref info);
            if (status != Aladdin.HASP.HaspStatus.StatusOk)
            {
                // Returns before Logout, so the session opened above stays logged in on this path.
                DongleId = DONGLEID_NOT_SET;
                DonglePresent = false;
                return false;
            }
            else
            {
                // the returned XML string contains the information that was requested
                try
                {
                    XDocument doc = XDocument.Parse(info);
                    foreach (XElement haspElement in doc.Descendants("hasp"))
                    {
                        // If several keys are reported, the last one's id wins.
                        DongleId = Convert.ToInt64(haspElement.Attribute("id").Value);
                        DonglePresent = true;
                    }
                }
                catch (Exception)
                {
                    DongleId = DONGLEID_NOT_SET;
                    DonglePresent = false;
                }
            }


            /* Retrieve the embedded products on the detected dongles */
            /* Only the embedded ID and its name are requested */
            // Check for CAMS dongle product
            scope = string.Format("<haspscope><product id=\"{0}\"/></haspscope>", CAMS_PRODUCT_ID);

            // looking for a specific CAMS product
            format = "<haspformat><product>" +
                    "    <element name=\"id\"/>" +
                    "    <element name=\"name\"/></product></haspformat>";
            status = Aladdin.HASP.Hasp.GetInfo(scope, format, vendorCode, ref info);
            if (status != Aladdin.HASP.HaspStatus.StatusOk)
            {
                CamsProductFound = false;
            }
            else
            {
                // the returned XML string contains the information that was requested
                try
                {
                    XDocument doc = XDocument.Parse(info);
                    foreach (XElement productElement in doc.Descendants("product"))
                    {
                        // The scope already restricts the query to this product, but the id is
                        // compared again before setting the flag.
                        if (Convert.ToInt32(productElement.Element("id").Value) == CAMS_PRODUCT_ID)
                            CamsProductFound = true;
                    }
                }
                catch (Exception)
                {
                    CamsProductFound = false;
                }
            }
            // Logout is reached only when the first GetInfo succeeded.
            hasp.Logout();

            // Reports only whether a key was seen; callers must check CamsProductFound separately.
            return DonglePresent;
        }

        /// <summary>
        /// Writes a string to the same file as 
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool WriteToDongle(string str)
        {
            return WriteToDongle(Encoding.UTF8.GetBytes(str));
        }

        /// <summary>
        /// Writes a byte array to the file where all the CAMS ids are stored.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool WriteToDongle(byte[] data)
        {
            Aladdin.HASP.HaspStatus status;

            /* Log in to the default feature */
            status = hasp.Login(vendorCode);

            // exit if we cannot find the CAMS dongle
            if (status != Aladdin.HASP.HaspStatus.StatusOk)
            {
                return false;
            }

            Aladdin.HASP.HaspFile file = hasp.GetFile(Aladdin.HASP.HaspFileId.ReadWrite);
            // Writes from offset 0, so this always overwrites the start of the read/write file
            // where the id structure is read from.
            status = file.Write(data, 0, data.Length);
            if (status != Aladdin.HASP.HaspStatus.StatusOk)
            {
                // Returns without Logout when the write fails.
                return false;
            }
            hasp.Logout();

            return true;
        }

        /// <summary>
        /// Reads a specific location and parameters from the dongle. See readFromDongle(ref byte[] data, int start, int bytesToRead)
        /// for details.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="start"></param>
        /// <param name="bytesToRead"></param>
        /// <returns></returns>
        public bool ReadFromDongle(ref string str, int start, int bytesToRead)
        {
            // Placeholder array; the byte overload replaces it with a buffer of bytesToRead bytes.
            byte[] data = new byte[1];
            bool success = ReadFromDongle(ref data, start, bytesToRead);
            if (success)
            {
                string trimmedString = Encoding.UTF8.GetString(data);
                // Unwritten space on the key reads as zero bytes, which are stripped; an all-zero
                // area therefore counts as a failed read.
                str = trimmedString.TrimEnd('\0');
                if (String.IsNullOrEmpty(str))
                {
                    return false;
                }
            }
            return success;
        }

        /// <summary>
        /// Reads a specific location and parameters from the dongle 
        /// - start: the byte offset to start reading from
        /// - bytesToRead: the number of bytes to read from dongle file data
        /// </summary>
        /// <param name="data"></param>
        /// <param name="start"></param>
        /// <param name="bytesToRead"></param>
        /// <returns></returns>
        public bool ReadFromDongle(ref byte[] data, int start, int bytesToRead)
        {
            try
            {
                Aladdin.HASP.HaspStatus status;

                /* Log in to the default feature */
                status = hasp.Login(vendorCode);

                // exit if we cannot find the CAMS dongle
                if (status != Aladdin.HASP.HaspStatus.StatusOk)
                {
                    return false;
                }

                Aladdin.HASP.HaspFile file = hasp.GetFile(Aladdin.HASP.HaspFileId.ReadWrite);
                // The buffer is sized to bytesToRead, so the whole requested range is returned
                // including trailing zero bytes.
                data = new byte[bytesToRead];
                status = file.Read(data, start, bytesToRead);
                if (status != Aladdin.HASP.HaspStatus.StatusOk)
                {
                    // Returns without Logout when the read fails.
                    return false;
                }
                hasp.Logout();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Erases (overwrites with zero bytes) parts of the dongle. 
        /// - start: the byte offset to start writing from
        /// - bytesToWrite: the number of zero bytes to write
        /// </summary>
        /// <param name="start"></param>
        /// <param name="bytesToWrite"></param>
        /// <returns>True if the overwrite succeeded</returns>
        public bool EraseDongle(int start, int bytesToWrite)
        {
            Aladdin.HASP.HaspFeature feature = Aladdin.HASP.HaspFeature.Default;
            // Uses its own local Hasp instance rather than the shared field.
            Aladdin.HASP.Hasp hasp = new Aladdin.HASP.Hasp(feature);
            Aladdin.HASP.HaspStatus status;

            /* Log in to the default feature */
            status = hasp.Login(vendorCode);

            // exit if we cannot find the CAMS dongle
            if (status != Aladdin.HASP.HaspStatus.StatusOk)
            {
                return false;
            }

            Aladdin.HASP.HaspFile file = hasp.GetFile(Aladdin.HASP.HaspFileId.ReadWrite);
            // A new byte array is all zeros, so the write clears the range
            // start..start+bytesToWrite.
            byte[] data = new byte[bytesToWrite];
            status = file.Write(data, start, bytesToWrite);
            if (status != Aladdin.HASP.HaspStatus.StatusOk)
            {
                return false;
            }
            hasp.Logout();

            return true;
        }

        /// <summary>
        /// Reads the CAMS ids structure from the connected dongle
        /// </summary>
        /// <returns></returns>
        public bool ReadCamsIdsFromDongle()
        {
            try
            {
                string camsDongleString = string.Empty;

                if (!ReadFromDongle(ref camsDongleString, camsIdsStartAddress, camsIdsLength))
                {
                    return false;
                }

                // parse and convert the string into an xmldocument and
                XElement xmlItem = XElement.Parse(camsDongleString);
                CamsIdString = xmlItem.ToString();
                return ParseDongleIds(CamsIdString);
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Parse a provided XML string and check if it contains all required items
        /// </summary>
        /// <param name="dongleString"></param>
        /// <returns></returns>
        private bool ParseDongleIds(string dongleString)
        {
            try
            {
                // This will remove any trailing null characters at the end of the xml docs
                string trimmedString = dongleString.TrimEnd('\0');
                XDocument camsIdsDoc = XDocument.Parse(trimmedString);

                // ServerId, ClientId and SdkId must all exist under a CamsIds root; a missing root
                // throws and yields false.
                XElement dongleServerGuidItem = (from xml2 in camsIdsDoc.Element("CamsIds").Elements("ServerId") select xml2).FirstOrDefault();
                if (dongleServerGuidItem == null)
                {
                    return false;
                }
                XElement dongleClientGuidItem = (from xml2 in camsIdsDoc.Element("CamsIds").Elements("ClientId") select xml2).FirstOrDefault();
                if (dongleClientGuidItem == null)
                {
                    return false;
                }
                XElement dongleSdkGuidItem = (from xml2 in camsIdsDoc.Element("CamsIds").Elements("SdkId") select xml2).FirstOrDefault();
                if (dongleSdkGuidItem == null)
                {
                    return false;
                }

                // Check for super client. If the element is not found in the Client Settings or false it's not a super cus
                try
                {
                    // A missing ClientSettings or SuperClient element throws inside this block and
                    // is treated as not a super client.
                    XElement superClientAttribute = (from xml2 in camsIdsDoc.Element("CamsIds").Element("ClientSettings").Elements("SuperClient") select xml2).FirstOrDefault();
                    SuperClient = Convert.ToBoolean(superClientAttribute.Value);
                }
                catch
                {
                    SuperClient = false;
                }
                // A guid text that does not parse throws, so none of the three guids is updated
                // and the method returns false.
                ServerGuid = new Guid(dongleServerGuidItem.Value);
                ClientGuid = new Guid(dongleClientGuidItem.Value);
                SdkGuid = new Guid(dongleSdkGuidItem.Value);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }
}
