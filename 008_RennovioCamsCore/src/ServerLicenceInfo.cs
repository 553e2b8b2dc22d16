/*
 * Holds a server licence and converts it to and from XML. The licence covers controller and client
 * limits, feature flags, trial and lock settings, supported device ids, client and SDK licences,
 * user accounts, roles, and one or two hardware fingerprints. Reading starts from a file, a string
 * or UTF-8 bytes and reaches ExtractLicenceInfoFromXdoc, which reads the fingerprints and then
 * passes the root element to ExtractLicenceInfo(XElement, ...) for every other field. Writing runs
 * the other way: SerializeToPlaintextBytes calls SerializeToXmlString, which calls SerializeToXml
 * to build a Licence element. SetTrialValues, AddDefaultTemplates and AddDefaultUserAccounts fill
 * an object with built-in values instead of reading one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;
using System.Xml;
using System.Linq;

namespace Rennovio.Cams.Core
{
	/// <summary>
	/// License information encapsulation
	/// </summary>
	public class ServerLicenceInfo : LicenceInfo
	{
		/// <summary>
		/// Number of years added to UtcNow for the LoginExpiry of each built-in account; those
		/// accounts also set UseExpiryDate to false.
		/// </summary>
		public const int futureYears = 20;
		/// <summary>
		/// Length in days of the standard trial, and also of the maintenance contract that every
		/// call to SetTrialValues sets, whatever the mode.
		/// </summary>
		const int StandardTrialDays = 30;
		/// <summary>
		/// Trial length in days, used only for the SecurePoint demo mode.
		/// </summary>
		const int SecurePointTrialDays = 365;
		/// <summary>
		/// The backing lists start empty, so the getters, ToString and the add and delete methods
		/// can walk them with no null check until a setter replaces them.
		/// </summary>
		List<Guid> supportedDeviceIds = new List<Guid>();
		/// <summary>
		/// These three dates start at the moment the object is built; any of them a caller or
		/// reader never sets keeps that construction time and is serialized with it.
		/// </summary>
		DateTime userUpdateDate = DateTime.UtcNow;
		DateTime serverLastRunDate = DateTime.UtcNow;
		DateTime resetAdminPasswordExpiryDate = DateTime.UtcNow;
		/// <summary>
		/// Client and SDK licences are kept apart in memory but written into a single
		/// ClientLicences element; the reader splits them again by fingerprint type.
		/// </summary>
		List<ClientLicenceInfo> clientLicences = new List<ClientLicenceInfo>();
		List<ClientLicenceInfo> sdkLicences = new List<ClientLicenceInfo>();
		/// <summary>
		/// accounts and roles are public fields and are also exposed by the Accounts and Roles
		/// properties, so both routes reach the same list object.
		/// </summary>
		public List<UserPermissionsAccount> accounts = new List<UserPermissionsAccount>();
		public List<CamsRole> roles = new List<CamsRole>();

		#region server licence properties

		/// <summary>
		/// Maximum number of FOSS controllers
		/// </summary>
		public byte MaxControllers { get; set; }
		/// <summary>
		/// Maximum number of Aura controllers
		/// </summary>
		public int MaxAuraControllers { get; set; }
		/// <summary>
		/// Maximum number of Udm Leak detection controllers
		/// </summary>
		public int MaxLeakDetectionControllers { get; set; }
		/// <summary>
		/// Maximum number of third-party controllers
		/// </summary>
		public int MaxThirdPartyControllers { get; set; }
		/// <summary>
		/// Maximum number of CAMS clients
		/// </summary>
		public byte MaxCamsClients { get; set; }
		/// <summary>
		/// Maximum number of CAMS clients allowed to be connected at any given time
		/// A separate licence for instance of CAMS installed is still required
		/// </summary>
		public byte MaxSimultaneousCamsClients { get; set; }
		/// <summary>
		/// Maximum number of SDK clients
		/// </summary>
		public byte MaxSdkClients { get; set; }
		/// <summary>
		/// Maximum number of SDK clients allowed to be connected at any given time
		/// A separate licence for instance of SDK installed is still required
		/// </summary>
		public byte MaxSimultaneousSdkClients { get; set; }
		/// <summary>
		/// Number of CAMS mobile clients
		/// </summary>
		public uint MobileClients { get; set; }
		/// <summary>
		/// Redundancy capability enabled
		/// </summary>
		public bool Redundancy { get; set; }
		/// <summary>
		/// Support locators on the Map
		/// </summary>
		public bool SupportLocators { get; set; }
		/// <summary>
		/// Allow non-licenced database restorations
		/// </summary>
		public bool AllowNonLicenceDatabaseRestorations { get; set; }
		/// <summary>
		/// Reporting is enabled
		/// </summary>
		public bool Reporting { get; set; }
		/// <summary>
		/// The device types supported by the CAMS system
		/// </summary>
		public List<Guid> SupportedDeviceIds { get { return this.supportedDeviceIds; } set { this.supportedDeviceIds = value; } }

		#endregion

		public DateTime UserUpdateDate { get { return this.userUpdateDate; } set { this.userUpdateDate = value; } }
		public DateTime ServerLastRunDate { get { return this.serverLastRunDate; } set { this.serverLastRunDate = value; } }
		public bool ResetAdminPassword { get; set; }
		public DateTime ResetAdminPasswordExpiryDate { get { return this.resetAdminPasswordExpiryDate; } set { this.resetAdminPasswordExpiryDate = value; } }
		/// <summary>
		/// Setting ClientLicences or SdkLicences swaps the list that AddClientOrSdkLicence and
		/// DeleteClientOrSdkLicence work on, because those methods use the backing fields.
		/// </summary>
		public List<ClientLicenceInfo> ClientLicences { get { return this.clientLicences; } set { this.clientLicences = value; } }
		public List<ClientLicenceInfo> SdkLicences { get { return this.sdkLicences; } set { this.sdkLicences = value; } }
		public List<UserPermissionsAccount> Accounts { get { return this.accounts; } set { this.accounts = value; } }
        /// <summary>
        /// Builds a new list on each read, one username per account in account order, so changing
        /// the result leaves Accounts alone; two accounts with the same name give two entries.
        /// </summary>
        public List<string> Usernames
        {
            get
            {
                var usernameList = new List<string>();

                foreach (UserPermissionsAccount accountItem in this.accounts)
                {
                    usernameList.Add( accountItem.Username );
                }

                return usernameList;
            }
        }
		public List<CamsRole> Roles { get { return this.roles; } set { this.roles = value; } }

		/// <summary>
		/// This registration information for the server that this license applies to
		/// </summary>
		public override RegInfo RegInfo { get { return RegInfo1; } set { RegInfo1 = value; } }

		// Copy of the hardware fingerprint field
		public RegInfo RegInfo1 { get; set; }
		/// <summary>
		/// Optional second fingerprint. It stays null unless it is set, or unless
		/// ExtractLicenceInfoFromXdoc found a further HardwareFingerprint element after the first.
		/// SerializeToXml writes it only when it is not null.
		/// </summary>
		public RegInfo RegInfo2 { get; set; }

		#region Construction
		
		/// <summary>
		/// Sets only the licence version and leaves RegInfo1 null; RegInfo1 must be assigned before
		/// SerializeToXml runs, since that method calls into it directly.
		/// </summary>
		public ServerLicenceInfo()
		{
			this.LicenceVersion = 1;
		}

		/// <summary>
		/// Assigning through the RegInfo override stores the fingerprint in RegInfo1, leaving
		/// RegInfo2 null.
		/// </summary>
		public ServerLicenceInfo( RegInfo regInfo )
		{
			this.RegInfo = regInfo;
			this.LicenceVersion = 1;
		}
		#endregion
		#region Public methods

		/// <summary>
		/// Resets the trial, lock and admin-password flags the same way for every mode, then
		/// applies that mode's limits. For SecurePointDemoTrialLicence the trial ends 365 days from
		/// now while MaintenanceContractExpiry ends 30 days from now; for
		/// StandardServerTrialLicence both end 30 days from now. A mode value matching neither case
		/// changes only the common settings, so the limits and TrialExpiry keep their previous
		/// values.
		/// </summary>
		public void SetTrialValues(TrialLicenceMode trialLicMode)
		{
			this.IsTrial = true;
			this.MaintenanceContractExpiry = DateTime.UtcNow.AddDays(StandardTrialDays);
			this.OverrideLicenceCheck = false;
			this.Locked = false;
			this.LockedWhenGracePeriodExpires = false;
			this.ResetAdminPassword = false;
			this.ResetAdminPasswordExpiryDate = DateTime.UtcNow;

			// Common settings between both standard and SecurePoint DEMO
			this.Reporting = true;

			switch (trialLicMode)
			{
				// SecurePoint demo allows one FOSS controller and one CAMS client. It allows no
				// other controller types and no SDK or mobile clients, but it does allow database
				// restorations without a licence.
				case TrialLicenceMode.SecurePointDemoTrialLicence:
					{
						this.TrialExpiry = DateTime.UtcNow.AddDays(SecurePointTrialDays);

						this.MaxControllers = 1;
						this.MaxAuraControllers = 0;
						this.MaxLeakDetectionControllers = 0;
						this.MaxThirdPartyControllers = 0;
						this.MaxCamsClients = 1;
						this.MaxSimultaneousCamsClients = 1;
						this.MaxSdkClients = 0;
						this.MaxSimultaneousSdkClients = 0;
						this.MobileClients = 0;
						this.Redundancy = false;
						this.SupportLocators = false;
						this.AllowNonLicenceDatabaseRestorations = true;
					}
					break;
   
				// Standard trial allows 25 of each controller type, 30 CAMS clients with 10
				// connected at once, 5 SDK clients and 20 mobile clients. Redundancy and locators
				// are on, and unlicensed restorations are off.
				case TrialLicenceMode.StandardServerTrialLicence:
					{
						this.TrialExpiry = DateTime.UtcNow.AddDays(StandardTrialDays);
						
						this.MaxControllers = 25;
						this.MaxAuraControllers = 25;
						this.MaxLeakDetectionControllers = 25;
						this.MaxThirdPartyControllers = 25;
	                    this.MaxCamsClients = 30;
	                    this.MaxSimultaneousCamsClients = 10;
	                    this.MaxSdkClients = 5;
						this.MaxSimultaneousSdkClients = 5;
						this.MobileClients = 20;
						this.Redundancy = true;
						this.SupportLocators = true;
	                    this.AllowNonLicenceDatabaseRestorations = false;
	                }
					break;
			}
		}

		/// <summary>
		/// Empties the list currently held, then takes the caller's list itself rather than a copy.
		/// Later changes the caller makes to deviceIds therefore show up here, and any other holder
		/// of the old list sees it emptied.
		/// </summary>
		public void SetSupportedDevicesAndIntegrations(List<Guid> deviceIds)
		{
			this.SupportedDeviceIds.Clear();
			this.SupportedDeviceIds = deviceIds;
		}

		/// <summary>
		/// Returns whether the id is in SupportedDeviceIds; if the lookup throws, for example
		/// because the property was set to null, the answer is false instead of an exception.
		/// </summary>
		public bool IsDeviceSupported(Guid deviceType)
		{
			try
			{
				return SupportedDeviceIds.Contains(deviceType);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Add a Client or SDK licence to the list. The list is sorted according and returns the number of licences of the specified type
		/// </summary>
		/// <param name="newClientLicence"></param>
		/// <returns></returns>
		public int AddClientOrSdkLicence(ClientLicenceInfo newClientLicence)
		{
			var replacedInList = false;

			if (newClientLicence.RegInfo.FingerPrintType == FingerprintType.Client)
			{
				for (var i = 0; i < clientLicences.Count; i++)
				{
					if (clientLicences[i].RegInfo.Id == newClientLicence.RegInfo.Id)
					{
						clientLicences[i] = newClientLicence;
						replacedInList = true;
					}
				}

				if (!replacedInList)
				{
					clientLicences.Add(newClientLicence);
				}

				return clientLicences.Count;
			}

			for (var i = 0; i < sdkLicences.Count; i++)
			{
				if (sdkLicences[i].RegInfo.Id == newClientLicence.RegInfo.Id)
				{
					sdkLicences[i] = newClientLicence;
					replacedInList = true;
				}
			}

			if (!replacedInList)
			{
				sdkLicences.Add(newClientLicence);
			}

			return sdkLicences.Count;
		}

		/// <summary>
		/// Removes every licence with this id from both lists, so the caller need not know whether
		/// it was a client or an SDK licence; an unknown id changes nothing.
		/// </summary>
		public void DeleteClientOrSdkLicence(Guid clientId)
		{
			clientLicences.RemoveAll(i => i.RegInfo.Id == clientId);
			sdkLicences.RemoveAll(i => i.RegInfo.Id == clientId);
		}

		/// <summary>
		/// Builds a multi-line text dump. It starts with the base class text, then the server
		/// options and device ids, then client and SDK licences (each block only when the list is
		/// not empty), then accounts and roles.
		/// </summary>
		public override string ToString()
		{
			var returnStr = new StringBuilder();

			returnStr.AppendLine(base.ToString());
			returnStr.AppendLine("Server licence options:");
			// Both security dates show their default string form and, in brackets, the FILETIME
			// number that SerializeToXml stores for them.
			var timeString = string.Format("UserUpdateDate: {0} ({1})", UserUpdateDate, UserUpdateDate.ToFileTimeUtc());
			returnStr.AppendLine(timeString);
			timeString = string.Format("ServerLastRunDate: {0} ({1})", ServerLastRunDate, ServerLastRunDate.ToFileTimeUtc());
			returnStr.AppendLine(timeString);
			returnStr.AppendLine(string.Format("Max FOSS Controllers: {0}", MaxControllers));
			returnStr.AppendLine(string.Format("Max Aura Controllers: {0}", MaxAuraControllers));
			returnStr.AppendLine(string.Format("Max Leak Detection Controllers: {0}", MaxLeakDetectionControllers));
			returnStr.AppendLine(string.Format("Max Third-Party Controllers: {0}", MaxThirdPartyControllers));
			returnStr.AppendLine(string.Format("Max CAMS clients: {0}", MaxCamsClients));
			returnStr.AppendLine(string.Format("Max simultaneous CAMS clients: {0}", MaxSimultaneousCamsClients));
			returnStr.AppendLine(string.Format("Max SDK clients: {0}", MaxSdkClients));
			returnStr.AppendLine(string.Format("Max simultaneous SDK clients: {0}", MaxSimultaneousSdkClients));
			returnStr.AppendLine(string.Format("Mobile clients: {0}", MobileClients));
			returnStr.AppendLine(string.Format("Redundancy: {0}", Redundancy));
			returnStr.AppendLine(string.Format("Support locators: {0}", SupportLocators));
			returnStr.AppendLine(string.Format("Support non-licence restorations: {0}", AllowNonLicenceDatabaseRestorations));
			returnStr.AppendLine(string.Format("Reporting: {0}", Reporting));
			returnStr.AppendLine(string.Format("Reset admin password: {0}", ResetAdminPassword));
			// ToShortDateString follows the current culture, so this line can read differently
			// between machines, unlike the FILETIME numbers above.
			returnStr.AppendLine(string.Format("Reset admin password expiry date: {0}", this.ResetAdminPasswordExpiryDate.ToShortDateString()));

			foreach (Guid guid in supportedDeviceIds)
			{
				returnStr.AppendLine(string.Format("Supported device: {0}", guid));
			}

			if (ClientLicences.Any())
			{
				returnStr.AppendLine();
				returnStr.AppendLine("CLIENT LICENCES: " + ClientLicences.Count);
				foreach (var lic in ClientLicences)
				{
					returnStr.AppendLine(lic.GetLicenceString());
				}
			}

			if (SdkLicences.Any())
			{
				returnStr.AppendLine();
				returnStr.AppendLine("SDK LICENCES: " + SdkLicences.Count);
				foreach (var lic in SdkLicences)
				{
					returnStr.AppendLine(lic.GetLicenceString());
				}
			}

			foreach (UserPermissionsAccount item in this.Accounts)
			{
				returnStr.AppendLine(item.GetPrintableString());
			}

            foreach (CamsRole role in this.Roles)
            {
                returnStr.AppendLine(role.ToString());
            }

			return returnStr.ToString();
		}

		#endregion

		#region database methods

		/// <summary>
		/// Loads XML from a path and parses it. The load sits outside any try, so a missing file or
		/// malformed XML throws to the caller instead of returning false. The out parameter is
		/// first set to a new empty object, which ExtractLicenceInfoFromXdoc may replace or set to
		/// null.
		/// </summary>
		public static bool ExtractLicenceInfo(string registrationFile, out ServerLicenceInfo licInfo, ref string msg)
		{
			var doc = XDocument.Load(registrationFile);
			licInfo = new ServerLicenceInfo();
			return ExtractLicenceInfoFromXdoc(doc, ref licInfo, ref msg);
		}

		/// <summary>
		/// Works like the file form but reads from a string; a parse failure in XDocument.Load
		/// reaches the caller. licInfo is passed by ref, so whatever the caller held is replaced
		/// once the fingerprint is read.
		/// </summary>
		public static bool ExtractLicenceInfoFromText(string licenceString, ref ServerLicenceInfo licInfo, ref string msg)
		{
			var doc = XDocument.Load(new StringReader(licenceString));
			return ExtractLicenceInfoFromXdoc(doc, ref licInfo, ref msg);
		}

		/// <summary>
		/// Reads the first HardwareFingerprint child of the root into RegInfo1 and the next sibling
		/// element of that name, if any, into RegInfo2. It then builds a fresh ServerLicenceInfo
		/// and fills the remaining fields through ExtractLicenceInfo. If the first fingerprint
		/// cannot be read, licInfo is set to null, msg is set, and the method returns false.
		/// </summary>
		public static bool ExtractLicenceInfoFromXdoc(XDocument xdoc, ref ServerLicenceInfo licInfo, ref string msg)
		{
			try
			{
				RegInfo hardwareInfo;
				RegInfo firstHardwareInfo = null;

				var hardwarefingerprintnode = xdoc.Root.Element("HardwareFingerprint");
				var result = RegInfo.ExtractRegistrationInfoFromXml(hardwarefingerprintnode, out hardwareInfo);

				if (result == false)
				{
					licInfo = null;
					msg = "Could not extract registration information from licence.";
					return false;
				}

				// Walks forward through the following siblings, skipping non-element nodes and
				// elements with other names, and stops at the first HardwareFingerprint element,
				// so a second fingerprint may sit anywhere after the first.
				var nextnode = hardwarefingerprintnode.NextNode;

				// Older style licence can have 2 registration nodes
				while (null != nextnode)
				{
					if (nextnode.NodeType == XmlNodeType.Element)
					{
						var elem = (XElement)nextnode;

						if (elem.Name == "HardwareFingerprint")
						{
							firstHardwareInfo = new RegInfo();
							// The out argument always overwrites the RegInfo created on the line
							// above with whatever the call returns.
							RegInfo.ExtractRegistrationInfoFromXml(elem, out firstHardwareInfo);
							break;
						}
					}

					nextnode = nextnode.NextNode;
				}

				// A new object is created here whatever the caller passed in, so any fields
				// already on the caller's licInfo are dropped.
				licInfo = new ServerLicenceInfo();
				licInfo.RegInfo1 = hardwareInfo;
				licInfo.RegInfo2 = firstHardwareInfo;

				return ExtractLicenceInfo(xdoc.Root, licInfo, ref msg);
			}
			catch (Exception)
			{
				// Any exception that escapes to here returns false without setting msg; failures
				// while parsing fields are caught inside ExtractLicenceInfo and reported there
				// instead.
				return false;
			}
		}

		/// <summary>
		/// Decodes the bytes as UTF-8 and parses the text. Messages here are appended to msg rather
		/// than replacing it. For a null array, licInfo becomes a new empty object, so the caller
		/// still gets a non-null reference along with false.
		/// </summary>
		public static bool ExtractLicenceInfo(byte[] licenceStringBytes, ref ServerLicenceInfo licInfo,
			ref string msg)
		{
			if (null == licenceStringBytes)
			{
				msg += "Licence string bytes is null";
				licInfo = new ServerLicenceInfo();
				return false;
			}

			string licString;

			try
			{
				licString = Encoding.UTF8.GetString(licenceStringBytes);
			}
			catch (Exception)
			{
				msg += "Could not convert licence string bytes to null.";
				licInfo = new ServerLicenceInfo();
				return false;
			}

			return ExtractLicenceInfoFromText(licString, ref licInfo, ref msg);
		}

		/// <summary>
		/// Fills licInfo from the ServerOptions, ServerSecurity, ClientLicences and UserSecurity
		/// elements under rootNode. A required field has no local catch: a missing element makes
		/// First throw, and a missing ServerOptions or ServerSecurity gives a
		/// NullReferenceException. Either lands in the outer catch, which puts the exception text
		/// in msg and returns false, while fields read before the failure stay set on licInfo. Each
		/// optional field has its own catch with a fallback value.
		/// </summary>
		public static bool ExtractLicenceInfo(XElement rootNode, ServerLicenceInfo licInfo, ref string msg)
		{
			try
			{
				// Every lookup starts again from rootNode; Select(c => c) passes elements through
				// unchanged, so First just takes the first element with that name.
				var temp = rootNode.Element("ServerOptions").Elements("MaxControllers").Select(c => c).First();
				// Convert.ToByte throws OverflowException above 255, so a stored value such as 300
				// fails the whole read here.
				licInfo.MaxControllers = Convert.ToByte(temp.Value);
				// These elements didn't exist in version 1 and must be treated as optional.
				try
				{
					temp = rootNode.Element("ServerOptions").Elements("MaxAuraControllers").Select(c => c).First();
					licInfo.MaxAuraControllers = Convert.ToInt32(temp.Value);
				}
				catch (Exception)
				{
					licInfo.MaxAuraControllers = 0; // default to none allowed
				}
				try
				{
					temp = rootNode.Element("ServerOptions").Elements("MaxLeakDetectionControllers").Select(c => c).First();
					licInfo.MaxLeakDetectionControllers = Convert.ToInt32(temp.Value);
				}
				catch (Exception)
				{
					licInfo.MaxLeakDetectionControllers = 0; // default to none allowed
				}
				try
				{
					temp = rootNode.Element("ServerOptions").Elements("MaxThirdPartyControllers").Select(c => c).First();
					licInfo.MaxThirdPartyControllers = Convert.ToInt32(temp.Value);
				}
				catch (Exception)
				{
					licInfo.MaxThirdPartyControllers = 0; // default to none allowed
				}
				temp = rootNode.Element("ServerOptions").Elements("MaxCamsClients").Select(c => c).First();
				licInfo.MaxCamsClients = Convert.ToByte(temp.Value);
				// This element doesn't exist in version 1 and must be treated as optional. When it's not available
				// we can assume no limit on the number of simultaneous CAMS connections
				try
				{
					temp = rootNode.Element("ServerOptions").Elements("MaxSimultaneousCamsClients").Select(c => c).First();
					licInfo.MaxSimultaneousCamsClients = Convert.ToByte(temp.Value);
				}
				catch (Exception)
				{
					// With no element, or a value that fails to convert, the simultaneous limit
					// equals the total: a MaxCamsClients of 12 gives a MaxSimultaneousCamsClients
					// of 12.
					licInfo.MaxSimultaneousCamsClients = licInfo.MaxCamsClients;
				}
				temp = rootNode.Element("ServerOptions").Elements("MaxSdkClients").Select(c => c).First();
				licInfo.MaxSdkClients = Convert.ToByte(temp.Value);
				// This element doesn't exist in version 1 and must be treated as optional. When it's not available
				// we can assume no limit on the number of simultaneous SDK connections
				try
				{
					temp = rootNode.Element("ServerOptions").Elements("MaxSimultaneousSdkClients").Select(c => c).First();
					licInfo.MaxSimultaneousSdkClients = Convert.ToByte(temp.Value);
				}
				catch (Exception)
				{
					// Same fallback as for CAMS clients: a missing value takes MaxSdkClients.
					licInfo.MaxSimultaneousSdkClients = licInfo.MaxSdkClients;
				}
				try
				{
					temp = rootNode.Element("ServerOptions").Elements("MobileClients").Select(c => c).First();
					licInfo.MobileClients = Convert.ToUInt32(temp.Value);
				}
				catch (Exception)
				{
					// A missing or unreadable mobile client count means none.
					licInfo.MobileClients = 0;
				}
				temp = rootNode.Element("ServerOptions").Elements("Redundancy").Select(c => c).First();
				// bool.Parse accepts "True" and "False" in any letter case, which matches the
				// Convert.ToString(bool) output that SerializeToXml writes.
				licInfo.Redundancy = bool.Parse(temp.Value);
				temp = rootNode.Element("ServerOptions").Elements("SupportLocators").Select(c => c).First();
				licInfo.SupportLocators = bool.Parse(temp.Value);
				try
				{
					temp = rootNode.Element("ServerOptions").Elements("AllowNonLicenceDatabaseRestorations").Select(c => c).First();
					licInfo.AllowNonLicenceDatabaseRestorations = bool.Parse(temp.Value);
				}
				catch (Exception)
				{
					licInfo.AllowNonLicenceDatabaseRestorations = false;
				}
				try
				{
					temp = rootNode.Element("ServerOptions").Elements("Reporting").Select(c => c).First();
					licInfo.Reporting = bool.Parse(temp.Value);
				}
				catch (Exception)
				{
					licInfo.Reporting = false;
				}
				temp = rootNode.Element("ServerOptions").Elements("ResetAdminPassword").Select(c => c).First();
				licInfo.ResetAdminPassword = bool.Parse(temp.Value);
				temp = rootNode.Element("ServerOptions").Elements("ResetAdminPasswordExpiryDate").Select(c => c).First();
				// Dates are stored as Windows FILETIME values, counting 100-nanosecond intervals
				// since 1601-01-01 UTC. A stored 0 reads back as midnight on that date, and a
				// negative number throws and fails the whole read.
				licInfo.ResetAdminPasswordExpiryDate = DateTime.FromFileTimeUtc(Convert.ToInt64(temp.Value));
				// A missing SupportedDevices element yields no ids rather than an error. A
				// DeviceId text that is not a valid Guid throws and fails the whole read. Ids are
				// appended to whatever the list already holds.
				var ids = rootNode.Element("ServerOptions").Elements("SupportedDevices").Elements("DeviceId").Select(c => c);
				foreach (var item in ids)
				{
					licInfo.SupportedDeviceIds.Add(new Guid(item.Value));
				}
				temp = rootNode.Element("ServerOptions").Elements("IsTrial").Select(c => c).First();
				licInfo.IsTrial = bool.Parse(temp.Value);
				temp = rootNode.Element("ServerOptions").Elements("TrialExpiry").Select(c => c).First();
				licInfo.TrialExpiry = DateTime.FromFileTimeUtc(Convert.ToInt64(temp.Value));
				// Version 3.2.11 or earlier licences don't have this element, so is must be ignored if it is missing
				try
				{
					temp = rootNode.Element("ServerOptions").Elements("MaintenanceContractExpiry").Select(c => c).First();
					// When this element is missing or unreadable, MaintenanceContractExpiry keeps
					// the value it had before this call.
					licInfo.MaintenanceContractExpiry = DateTime.FromFileTimeUtc(Convert.ToInt64(temp.Value));
				}
				catch (Exception)
				{
				}
				temp = rootNode.Element("ServerOptions").Elements("Locked").Select(c => c).First();
				licInfo.Locked = bool.Parse(temp.Value);
				try
				{
					temp = rootNode.Element("ServerOptions").Elements("LockedWhenGracePeriodExpires").Select(c => c).First();
					licInfo.LockedWhenGracePeriodExpires = bool.Parse(temp.Value);
				}
				catch
				{
					licInfo.LockedWhenGracePeriodExpires = false;	// Version 3.2.11 or earlier licences don't have this element
				}
				temp = rootNode.Element("ServerOptions").Elements("OverrideLicenceCheck").Select(c => c).First();
				licInfo.OverrideLicenceCheck = bool.Parse(temp.Value);
				try
				{
					temp = rootNode.Element("ServerOptions").Elements("Region").Select(c => c).First();
					licInfo.Region = temp.Value;
				}
				catch
				{
					licInfo.Region = "Unknown";	// Version 3.2.11 or earlier licences don't have this element
				}
				temp = rootNode.Element("ServerSecurity").Elements("UserUpdateDate").Select(c => c).First();
				licInfo.UserUpdateDate = DateTime.FromFileTimeUtc(Convert.ToInt64(temp.Value));

				// This element didn't exist in version 1 and must be treated as optional. When it's not available
				// we can assume the server has never run before
				try
				{
					temp = rootNode.Element("ServerSecurity").Elements("ServerLastRunDate").Select(c => c).First();
					// When this element is missing, ServerLastRunDate keeps the time at which this
					// object was constructed.
					licInfo.ServerLastRunDate = DateTime.FromFileTimeUtc(Convert.ToInt64(temp.Value));
				}
				catch (Exception)
				{
				}

                // We have to extract the client licences once again in plain-text format as the DbServerLicenceInfo will deserialize
                // these encrypted if the client licences are already in database licence format.
                // This only happens when migrating customers from V3.6.4 or earlier where no Client licensing existed
                try
				{
				    // Each Licence element is parsed on its own and placed into ClientLicences or
				    // SdkLicences by fingerprint type; any other type is dropped. The per-licence
				    // result and message are discarded. An exception stops the loop but keeps the
				    // licences added before it, and a missing ClientLicences element simply leaves
				    // both lists empty.
				    var elements = rootNode.Element("ClientLicences").Elements("Licence").Select(c => c);

				    foreach (var item in elements)
				    {
				        var clientLic = new ClientLicenceInfo();
                        string localMsg = string.Empty; 
                        ClientLicenceInfo.ExtractLicenceInfo(item, clientLic, ref localMsg);

                        if (clientLic.RegInfo.FingerPrintType == FingerprintType.Client)
                        {
                            licInfo.ClientLicences.Add(clientLic);
                        }
                        else if (clientLic.RegInfo.FingerPrintType == FingerprintType.SDK)
                        {
                            licInfo.SdkLicences.Add(clientLic);
                        }
				    }
				}
				catch (Exception)
				{
				}

				try
				{
					// Accounts are appended in document order. A missing UserSecurity or Users
					// element, or an exception in one account, leaves the list with what was read
					// so far, and the overall read still succeeds.
					var elements = rootNode.Element("UserSecurity").Element("Users").Elements("User").Select(c => c);
					foreach (var item in elements)
					{
						var account = new UserPermissionsAccount();
						var localMsg = string.Empty;
						UserPermissionsAccount.ExtractAccountInfo(item, ref account, ref localMsg);
						licInfo.Accounts.Add(account);
					}
				}
				catch (Exception)
				{
				}

                try
                {
                    // Roles follow the same rules as accounts, read from UserSecurity/Roles.
                    var elements = rootNode.Element("UserSecurity").Element("Roles").Elements("Role").Select(c => c);
                    foreach (var item in elements)
                    {
                        var role = new CamsRole();
                        var localMsg = string.Empty;
                        CamsRole.ExtractRoleInfo(item, ref role, ref localMsg);
                        licInfo.Roles.Add(role);
                    }
                }
                catch (Exception)
                {
                }

				// Failures of optional fields leave no trace in msg; it only reports overall
				// success or the failing exception.
				msg = "Extracted licence OK.";
			}
			catch (Exception ex)
			{
				msg = "Could not extract licence." + ex.Message + ": " + ex.StackTrace;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Serializes into a fresh XmlDocument and returns its OuterXml; licenceString is left
		/// unchanged when SerializeToXml reports failure.
		/// </summary>
		public override bool SerializeToXmlString(ref string licenceString)
		{
			var doc = new XmlDocument();
			var succeeded = SerializeToXml(ref doc);

			if (succeeded)
			{
				licenceString = doc.OuterXml;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Serializes both fingerprints first, so a failure in either returns false before anything
		/// is added to doc. It then builds a Licence element with ver and type="Server" attributes
		/// holding ServerOptions, ServerSecurity, ClientLicences, UserSecurity and the fingerprint
		/// elements. RegInfo1 is written before RegInfo2, so ExtractLicenceInfoFromXdoc reads them
		/// back into the same slots.
		/// </summary>
		public override bool SerializeToXml(ref XmlDocument doc)
		{
			XmlDocument hardwareFingerPrintDoc = null;

			var result = RegInfo1.RegInfoToXmlDocument(out hardwareFingerPrintDoc);

			if (result == false)
			{
				return false;
			}

			XmlDocument fingerprintDoc = null;

			if (this.RegInfo2 != null)
			{
				result = RegInfo2.RegInfoToXmlDocument(out fingerprintDoc);

				if (result == false)
				{
					return false;
				}
			}

			var licenceNode = doc.CreateElement("Licence");
			// In an empty document DocumentElement is null, and InsertBefore with a null reference
			// node appends, so the licence becomes the root element.
			doc.InsertBefore(licenceNode, doc.DocumentElement);
			var versionAttrib = doc.CreateAttribute("ver");
			versionAttrib.Value = LicenceVersion.ToString(DatabaseCulture.Culture);
			licenceNode.SetAttributeNode(versionAttrib);
			var typeAttrib = doc.CreateAttribute("type");
			typeAttrib.Value = Enum.GetName(typeof(FingerprintType), FingerprintType.Server);
			licenceNode.SetAttributeNode(typeAttrib);
			var serverOptions = doc.CreateElement("ServerOptions");

			XmlElement newChild;

			newChild = doc.CreateElement("IsTrial");
			// Booleans are written as "True" or "False" and dates as FILETIME integers, which are
			// the forms the reader parses back.
			newChild.InnerText = Convert.ToString(IsTrial);
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("TrialExpiry");
			// ToFileTimeUtc throws for dates before 1601, so TrialExpiry and the other dates
			// written below must hold real dates at this point.
			newChild.InnerText = Convert.ToString(TrialExpiry.ToFileTimeUtc());
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("MaintenanceContractExpiry");
			newChild.InnerText = Convert.ToString(MaintenanceContractExpiry.ToFileTimeUtc());
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("Locked");
			newChild.InnerText = Convert.ToString(Locked);
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("LockedWhenGracePeriodExpires");
			newChild.InnerText = Convert.ToString(LockedWhenGracePeriodExpires);
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("OverrideLicenceCheck");
			newChild.InnerText = Convert.ToString(OverrideLicenceCheck);
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("MaxControllers");
			newChild.InnerText = Convert.ToString(MaxControllers);
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("MaxAuraControllers");
			newChild.InnerText = Convert.ToString(MaxAuraControllers);
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("MaxLeakDetectionControllers");
			newChild.InnerText = Convert.ToString(MaxLeakDetectionControllers);
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("MaxThirdPartyControllers");
			newChild.InnerText = Convert.ToString(MaxThirdPartyControllers);
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("MaxCamsClients");
			newChild.InnerText = Convert.ToString(MaxCamsClients);
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("MaxSimultaneousCamsClients");
			newChild.InnerText = Convert.ToString(MaxSimultaneousCamsClients);
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("MaxSdkClients");
			newChild.InnerText = Convert.ToString(MaxSdkClients);
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("MaxSimultaneousSdkClients");
			newChild.InnerText = Convert.ToString(MaxSimultaneousSdkClients);
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("MobileClients");
			newChild.InnerText = Convert.ToString(MobileClients);
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("Redundancy");
			newChild.InnerText = Convert.ToString(Redundancy);
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("SupportLocators");
			newChild.InnerText = Convert.ToString(SupportLocators);
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("AllowNonLicenceDatabaseRestorations");
			newChild.InnerText = Convert.ToString(AllowNonLicenceDatabaseRestorations);
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("Reporting");
			newChild.InnerText = Convert.ToString(Reporting);
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("ResetAdminPassword");
			newChild.InnerText = Convert.ToString(ResetAdminPassword);
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("ResetAdminPasswordExpiryDate");
			newChild.InnerText = Convert.ToString(ResetAdminPasswordExpiryDate.ToFileTimeUtc());
			serverOptions.AppendChild(newChild);
			newChild = doc.CreateElement("Region");
			newChild.InnerText = Region;
			serverOptions.AppendChild(newChild);

			// SupportedDevices is written even when there are no ids, as an element with no
			// children, which the reader treats as no devices.
			var idNode = doc.CreateElement("SupportedDevices");

			foreach (Guid guid in this.SupportedDeviceIds)
			{
				var child = doc.CreateElement("DeviceId");
				child.InnerText = guid.ToString();
				idNode.AppendChild(child);
			}

			serverOptions.AppendChild(idNode);

			licenceNode.AppendChild(serverOptions);

			var serverSecurity = doc.CreateElement("ServerSecurity");

			newChild = doc.CreateElement("UserUpdateDate");
			newChild.InnerText = UserUpdateDate.ToFileTimeUtc().ToString();
			serverSecurity.AppendChild(newChild);

			newChild = doc.CreateElement("ServerLastRunDate");
			newChild.InnerText = ServerLastRunDate.ToFileTimeUtc().ToString();
			serverSecurity.AppendChild(newChild);

			licenceNode.AppendChild(serverSecurity);

			// Client and SDK licences both go into this one element. Each is serialized into its
			// own document and then imported, since a node from one XmlDocument must pass through
			// ImportNode before it can be appended to another.
			var clientLicencesNode = doc.CreateElement("ClientLicences");

			foreach (var item in ClientLicences)
			{
				var clientDoc = new XmlDocument();
				item.SerializeToXml(ref clientDoc);

				byte[] plainText;
				item.SerializeToPlaintextBytes(out plainText);
				Encoding.UTF8.GetString(plainText);

				var controllerElement = (XmlElement)doc.ImportNode(clientDoc.DocumentElement, true);
				clientLicencesNode.AppendChild(controllerElement);
			}

			foreach (var item in SdkLicences)
			{
				var clientDoc = new XmlDocument();
				item.SerializeToXml(ref clientDoc);

				byte[] plainText;
				item.SerializeToPlaintextBytes(out plainText);
				Encoding.UTF8.GetString(plainText);

				var controllerElement = (XmlElement)doc.ImportNode(clientDoc.DocumentElement, true);
				clientLicencesNode.AppendChild(controllerElement);
			}

			licenceNode.AppendChild(clientLicencesNode);
			var userSecurity = doc.CreateElement("UserSecurity");

			var usersNode = doc.CreateElement("Users");

			// Accounts and roles are imported the same way, under UserSecurity/Users and
			// UserSecurity/Roles, the paths the reader looks for.
			foreach (UserPermissionsAccount item in this.Accounts)
			{
				var accountDoc = new XmlDocument();
				item.SerializeToXml(ref accountDoc);
				var accountElement = (XmlElement)doc.ImportNode(accountDoc.DocumentElement, true);
				usersNode.AppendChild(accountElement);
			}

			userSecurity.AppendChild(usersNode);
			var rolesNode = doc.CreateElement("Roles");

			foreach (CamsRole role in this.Roles)
			{
                var roleDoc = new XmlDocument();
                role.SerializeToXml(ref roleDoc);
                var roleElement = (XmlElement)doc.ImportNode(roleDoc.DocumentElement, true);
                rolesNode.AppendChild(roleElement);
			}

			userSecurity.AppendChild(rolesNode);
			licenceNode.AppendChild(userSecurity);

			// Fingerprints are appended last, after all the option and security elements.
			var hardwareFingerprintNode = (XmlElement)doc.ImportNode(hardwareFingerPrintDoc.DocumentElement, true);
			licenceNode.AppendChild(hardwareFingerprintNode);

			if (fingerprintDoc != null)
			{
				var fingerprintNode = (XmlElement)doc.ImportNode(fingerprintDoc.DocumentElement, true);
				licenceNode.AppendChild(fingerprintNode);
			}
            
			return true;
		}

		/// <summary>
		/// On failure the out array is a single zero byte rather than null or empty, so callers
		/// must use the return value, not the array, to detect failure.
		/// </summary>
		public override bool SerializeToPlaintextBytes(out byte[] plaintext)
		{
			var licenceString = string.Empty;

			if (!SerializeToXmlString(ref licenceString))
			{
				plaintext = new byte[1];
				return false;
			}

			try
			{
				plaintext = Encoding.UTF8.GetBytes(licenceString);
			}
			catch (Exception)
			{
				plaintext = new byte[1];
				return false;
			}

			return true;
		}

		#endregion

		/// <summary>
		/// Replaces Roles with a new list of the three built-in roles, discarding any roles already
		/// held.
		/// </summary>
		public void AddDefaultTemplates()
		{
			this.Roles = GetDefaultRoles();
		}


        /// <summary>
        /// Builds three roles with ids 1 to 3. The administrative role gets one LoginPermissions
        /// for each value of PermissionEnum, so a value added to the enum is granted to it
        /// automatically. The supervisor role gets the 11 permissions listed and the operator role
        /// the 3 listed.
        /// </summary>
        public static List<CamsRole> GetDefaultRoles()
        {
            var roles = new List<CamsRole>();

            #region Built-in role.  Administrator

            var administrativeRole = new CamsRole();

            foreach (PermissionEnum permissionItem in Enum.GetValues(typeof(PermissionEnum)))
            {
                administrativeRole.Permissions.Add(new LoginPermissions(permissionItem));
            }

            administrativeRole.Rolename = "Administrative Role";
            administrativeRole.Id = 1;

            roles.Add(administrativeRole);

            #endregion

            #region Built-in role. Supervisor

            var supervisorRole = new CamsRole();

            supervisorRole.Permissions.Add(new LoginPermissions(PermissionEnum.Exit));
            supervisorRole.Permissions.Add(new LoginPermissions(PermissionEnum.ViewLogs));
            supervisorRole.Permissions.Add(new LoginPermissions(PermissionEnum.ChangeSettings));
            supervisorRole.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleZoneAlarm));
            supervisorRole.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleSensorAlarms));
            supervisorRole.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleSystemAlarm));
            supervisorRole.Permissions.Add(new LoginPermissions(PermissionEnum.AckAllAlarms));
            supervisorRole.Permissions.Add(new LoginPermissions(PermissionEnum.MapModification));
            supervisorRole.Permissions.Add(new LoginPermissions(PermissionEnum.SaveWindows));
            supervisorRole.Permissions.Add(new LoginPermissions(PermissionEnum.SaveProfile));
            supervisorRole.Permissions.Add(new LoginPermissions(PermissionEnum.RestoreProfile));

            supervisorRole.Rolename = "Supervisor Role";
            supervisorRole.Id = 2;

            roles.Add(supervisorRole);

            #endregion

            #region Built-in role.  Operator

            var operatorRole = new CamsRole();

            operatorRole.Permissions.Add(new LoginPermissions(PermissionEnum.ViewLogs));
            operatorRole.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleZoneAlarm));
            operatorRole.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleSensorAlarms));

            operatorRole.Rolename = "Operator Role";
            operatorRole.Id = 3;

            roles.Add(operatorRole);

            #endregion
		    
            return roles;
		}

		/// <summary>
		/// Replaces Accounts with the three built-in accounts, discarding any accounts already
		/// held.
		/// </summary>
		public void AddDefaultUserAccounts()
		{
			this.Accounts = GetDefaultUserAccounts();
		}

        /// <summary>
        /// Builds the Administrator, Supervisor and Operator accounts with ids 1 to 3. Each has a
        /// login expiry futureYears from now but UseExpiryDate off, and a password from
        /// Ciphers.GetCipheredPassword given the account name twice. Permissions match the roles of
        /// the same names, except that the Supervisor account also gets ViewReports, giving it 12
        /// permissions to the role's 11.
        /// </summary>
        public static List<UserPermissionsAccount> GetDefaultUserAccounts()
        {
            var users = new List<UserPermissionsAccount>();

            var admin =
                        new UserPermissionsAccount()
                        {
                            Id = 1,
                            LoginExpiry = DateTime.UtcNow.AddYears(futureYears),
                            UseExpiryDate = false,
                            Username = "Administrator",
                            Password = Ciphers.GetCipheredPassword("Administrator", "Administrator")
                        };

            // As with the administrative role, the Administrator account gets one permission for
            // every PermissionEnum value.
            foreach (PermissionEnum permissionItem in Enum.GetValues(typeof(PermissionEnum)))
            {
                admin.Permissions.Add(new LoginPermissions(permissionItem));
            }

            users.Add(admin);

            #region Built-in user.  Supervisor

            var supervisor = new UserPermissionsAccount()
                             {
                                 Id = 2,
                                 LoginExpiry = DateTime.UtcNow.AddYears(futureYears),
                                 UseExpiryDate = false,
                                 Username = "Supervisor",
                                 Password = Ciphers.GetCipheredPassword("Supervisor", "Supervisor")
                             };

            supervisor.Permissions.Add(new LoginPermissions(PermissionEnum.Exit));
            supervisor.Permissions.Add(new LoginPermissions(PermissionEnum.ViewLogs));
            supervisor.Permissions.Add(new LoginPermissions(PermissionEnum.ChangeSettings));
            supervisor.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleZoneAlarm));
            supervisor.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleSensorAlarms));
            supervisor.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleSystemAlarm));
            supervisor.Permissions.Add(new LoginPermissions(PermissionEnum.AckAllAlarms));
            supervisor.Permissions.Add(new LoginPermissions(PermissionEnum.MapModification));
            supervisor.Permissions.Add(new LoginPermissions(PermissionEnum.SaveWindows));
            supervisor.Permissions.Add(new LoginPermissions(PermissionEnum.ViewReports));
            supervisor.Permissions.Add(new LoginPermissions(PermissionEnum.SaveProfile));
            supervisor.Permissions.Add(new LoginPermissions(PermissionEnum.RestoreProfile));

            users.Add(supervisor);

            #endregion

            #region Built-in user.  Operator

            var operator_ = new UserPermissionsAccount()
                            {
                                Id = 3,
                                LoginExpiry = DateTime.UtcNow.AddYears(futureYears),
                                UseExpiryDate = false,
                                Username = "Operator",
                                Password = Ciphers.GetCipheredPassword("Operator", "Operator")
                            };

            operator_.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleZoneAlarm));
            operator_.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleSensorAlarms));
            operator_.Permissions.Add(new LoginPermissions(PermissionEnum.ViewLogs));

            users.Add(operator_);

            #endregion

            return users;
        }

        // If any database members are added, update this version number!!!
		public static int ServerLicenceVersion = 1;
	}
}
