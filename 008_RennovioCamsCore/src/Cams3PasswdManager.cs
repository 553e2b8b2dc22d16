/*
 * Models user login accounts with their permission lists and moves them to and from a User XML
 * element. UserLoginBase writes the element, UserPermissionsAccount reads it back and builds the
 * three built-in accounts, and ClientUserPermissionsAccount copies a server account while recoding
 * its zone list as longs. Login expiry travels as a UTC file-time number, permissions as their
 * enum names, and Profile only when it is non-empty. LoginPermissions wraps one PermissionEnum
 * value and compares by that value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Rennovio.Cams.Core;

namespace Rennovio.Cams.Core
{

#region class UserLoginBase
    /// <summary>
    /// SerializeToXml writes only Username, Password, Id, LoginExpiry, UseExpiryDate, Profile and
    /// Permissions; LoggingIn, ClientId and the simultaneous-login fields are never written to XML.
    /// </summary>
    public class UserLoginBase
    {
        public int Id
        {
            get;
            set;
        }
        public string Username
        {
            get;
            set;
        }
        public string Password
        {
            get;
            set;
        }
        public DateTime LoginExpiry
        {
            get;
            set;
        }
        public bool UseExpiryDate
        {
            get;
            set;
        }
        public List<LoginPermissions> Permissions
        {
            get;
            set;
        }
        public bool LoggingIn
        {
            get;
            set;
        }
        public Guid ClientId
        {
            get;
            set;
        }

// cams client specific
        public bool SimultaneousCamsClientLoginsExceeded
        {
            get;
            set;
        }

        public List<string> LoggedInClientNames
        {
            get;
            set;
        }

        public bool SimultaneousSdkClientLoginsExceeded
        {
            get;
            set;
        }

        public List<string> LoggedInSdkNames
        {
            get;
            set;
        }

        public string Profile
        {
            get;
            set;
        }

        /// <summary>
        /// The lists start empty rather than null, so GetPrintableString, SerializeToXml and
        /// ExtractAccountInfo can iterate or clear them without checks; Id starts at CamsId.NotSet.
        /// </summary>
        public UserLoginBase()
        {
            Id = CamsId.NotSet;
            Permissions = new List<LoginPermissions>();
            LoggedInClientNames = new List<string>();
            LoggedInSdkNames = new List<string>();
            Profile = null;
        }

        /// <summary>
        /// Builds a two-line text summary. For an account with permissions Exit and ViewLogs, the
        /// second line reads Permissions: Permission: Exit,Permission: ViewLogs, with a comma after
        /// every entry including the last.
        /// </summary>
        public string GetPrintableString()
        {
            StringBuilder builder = new StringBuilder();
            string expiry = "na";
            // If formatting the date throws, the expiry shows as na instead of the whole summary
            // failing.
            try
            {
                expiry = LoginExpiry.ToShortDateString();
            }
            catch (Exception)
            {
            }
            builder.AppendLine(String.Format("ID: {0} Username: {1} Expiry: {2} Use Expiry: {3} ", Id, Username, expiry, UseExpiryDate));
            builder.Append("Permissions: ");
            foreach (LoginPermissions p in Permissions)
            {
                // p is typed LoginPermissions, so this calls the ToString declared on that class,
                // which adds the Permission: prefix.
                builder.Append(p.ToString() + ",");
            }
            builder.AppendLine();
            return builder.ToString();
        }

        /// <summary>
        /// Serializes the object into an XML string
        /// </summary>
        /// <param name="licenceString">Receives the XML describing the object</param>
        public bool SerializeToXml(ref string licenceString)
        {
            // Builds into a fresh document so the User element becomes its root; licenceString is
            // assigned only when the XmlDocument overload reports success, which it does unless it
            // throws.
            XmlDocument doc = new XmlDocument();
            bool ok = SerializeToXml(ref doc);
            if (ok)
            {
                licenceString = doc.OuterXml;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends the User element directly to doc, so doc must not already have a root element,
        /// because an XmlDocument holds only one. Returns true whenever it finishes; failures
        /// surface as exceptions.
        /// </summary>
        public bool SerializeToXml(ref XmlDocument doc)
        {
            XmlElement rootNode = doc.CreateElement("User");

            XmlElement userNameNode = doc.CreateElement("Username");
            userNameNode.InnerText = Username;
            rootNode.AppendChild(userNameNode);

            XmlElement passwordNode = doc.CreateElement("Password");
            passwordNode.InnerText = Password;
            rootNode.AppendChild(passwordNode);

            XmlElement idNode = doc.CreateElement("Id");
            idNode.InnerText = Id.ToString();
            rootNode.AppendChild(idNode);

            XmlElement expiryNode = doc.CreateElement("LoginExpiry");
            // Stored as a UTC file time, which ExtractAccountInfo turns back with FromFileTimeUtc.
            // ToFileTimeUtc throws for dates before 1601, so an account whose LoginExpiry is still
            // the default DateTime cannot be serialized.
            expiryNode.InnerText = LoginExpiry.ToFileTimeUtc().ToString();
            rootNode.AppendChild(expiryNode);

            XmlElement loginExpiryNode = doc.CreateElement("UseLoginExpiry");
            loginExpiryNode.InnerText = UseExpiryDate.ToString();
            rootNode.AppendChild(loginExpiryNode);

            // An empty Profile is not written and reads back as null, so the round trip does not
            // keep empty and null apart.
            if (! String.IsNullOrEmpty(Profile))
            {
                XmlElement profileNode = doc.CreateElement("Profile");
                profileNode.InnerText = Profile;
                rootNode.AppendChild(profileNode);
            }
            
            // Written even when the list is empty, because ExtractAccountInfo fails when this
            // element is absent.
            XmlElement permissionsNode = doc.CreateElement("Permissions");
            foreach (LoginPermissions loginPemission in Permissions)
            {
                XmlElement perm = doc.CreateElement("Permission");
                // The enum name is written so that Enum.Parse in ExtractAccountInfo can turn it
                // back into the value.
                perm.InnerText = loginPemission.PermissionEnumString;
                permissionsNode.AppendChild(perm);
            }
            rootNode.AppendChild(permissionsNode);

            // finally join to the main document
            doc.AppendChild(rootNode);

            return true;
        }
    }
#endregion

#region class UserPermissionsAccount : UserLoginBase
    /// <summary>
    /// Adds zone and login-action data that is not part of the XML form; ExtractAccountInfo leaves
    /// ZonesToShow and LoginAction as they were.
    /// </summary>
    public class UserPermissionsAccount : UserLoginBase
    {
        public List<int> ZonesToShow
        {
            get;
            set;
        }

        public UserLoginAction LoginAction
        {
            get;
            set;
        }

        public UserPermissionsAccount()
        {
            ZonesToShow = new List<int>();
        }

        /// <summary>
        /// Fills an account the caller has already created, since only its properties are assigned.
        /// Any missing required element or unparsable value throws inside the try and yields false
        /// with the failure message, and fields read before the failure stay changed.
        /// </summary>
        public static bool ExtractAccountInfo(XElement rootNode, ref UserPermissionsAccount account, ref string msg)
        {
            try
            {
                XElement idNode = rootNode.Element("Username");
                account.Username = idNode.Value;
                idNode = rootNode.Element("Password");
                account.Password = idNode.Value;
                idNode = rootNode.Element("Id");
                account.Id = Convert.ToInt32(idNode.Value);
                idNode = rootNode.Element("LoginExpiry");
                account.LoginExpiry = DateTime.FromFileTimeUtc(Convert.ToInt64(idNode.Value));
                idNode = rootNode.Element("UseLoginExpiry");
                account.UseExpiryDate = Convert.ToBoolean(idNode.Value);
                // ignore if null - future backwards compatibility
                try
                {
                    idNode = rootNode.Element("Profile");
                    account.Profile = idNode != null ? idNode.Value : null;
                }
                catch
                {
                    account.Profile = null;
                }

                XElement permissionsNode = rootNode.Element("Permissions");
                IEnumerable<XElement> ele = from c in permissionsNode.Elements("Permission") select c;
                // Existing permissions are dropped so the list holds only what the XML names;
                // Enum.Parse is case-sensitive here, and an unknown name throws, which fails the
                // whole extraction.
                account.Permissions.Clear();
                foreach (XElement p in ele)
                {
                    account.Permissions.Add(new LoginPermissions((PermissionEnum)Enum.Parse(typeof(PermissionEnum), p.Value)));
                }
                msg = "Extracted account information OK.";
            }
            catch (Exception)
            {
                msg = "Could not extract account information.";
                return (false);
            }
            return (true);
        }

        public override string ToString()
        {
            return (Username);
        }

        /// <summary>
        /// Builds three accounts with ids 1 to 3, each with an expiry futureYears after the current
        /// UTC time and UseExpiryDate false. Administrator receives every PermissionEnum value,
        /// Supervisor the twelve listed permissions and Operator three; each password is the
        /// Ciphers.GetCipheredPassword result for the username and a literal.
        /// </summary>
        public static List<UserPermissionsAccount> CreateDefaultAccounts(int futureYears)
        {
            List<UserPermissionsAccount> accounts = new List<UserPermissionsAccount>();

            UserPermissionsAccount adminAccount = new UserPermissionsAccount();
            // Iterating Enum.GetValues means any PermissionEnum value added later is granted to
            // Administrator without changes here.
            foreach(PermissionEnum pe in Enum.GetValues(typeof(PermissionEnum)))
            {
                adminAccount.Permissions.Add(new LoginPermissions(pe));
            }
            adminAccount.Id = 1;
            adminAccount.LoginExpiry = DateTime.UtcNow.AddYears(futureYears);
            adminAccount.UseExpiryDate = false;
            adminAccount.Username = "Administrator";
            adminAccount.Password = Ciphers.GetCipheredPassword(adminAccount.Username, "Administrator");
            accounts.Add(adminAccount);

            UserPermissionsAccount operator1 = new UserPermissionsAccount();
            operator1.Permissions.Add(new LoginPermissions(PermissionEnum.Exit));
            operator1.Permissions.Add(new LoginPermissions(PermissionEnum.ViewLogs));
            operator1.Permissions.Add(new LoginPermissions(PermissionEnum.ChangeSettings));
            operator1.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleZoneAlarm));
            operator1.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleSensorAlarms));
            operator1.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleSystemAlarm));
            operator1.Permissions.Add(new LoginPermissions(PermissionEnum.AckAllAlarms));
            operator1.Permissions.Add(new LoginPermissions(PermissionEnum.MapModification));
            operator1.Permissions.Add(new LoginPermissions(PermissionEnum.SaveWindows));
            operator1.Permissions.Add(new LoginPermissions(PermissionEnum.ViewReports));
            operator1.Permissions.Add(new LoginPermissions(PermissionEnum.SaveProfile));
            operator1.Permissions.Add(new LoginPermissions(PermissionEnum.RestoreProfile));
            operator1.Id = 2;
            operator1.LoginExpiry = DateTime.UtcNow.AddYears(futureYears);
            operator1.UseExpiryDate = false;
            operator1.Username = "Supervisor";
            operator1.Password = Ciphers.GetCipheredPassword(operator1.Username, "Supervisor");
            accounts.Add(operator1);

            UserPermissionsAccount supervisor1 = new UserPermissionsAccount();
            supervisor1.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleZoneAlarm));
            supervisor1.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleSensorAlarms));
            supervisor1.Permissions.Add(new LoginPermissions(PermissionEnum.ViewLogs));
            supervisor1.Id = 3;
            supervisor1.LoginExpiry = DateTime.UtcNow.AddYears(futureYears);
            supervisor1.UseExpiryDate = false;
            supervisor1.Username = "Operator";
            supervisor1.Password = Ciphers.GetCipheredPassword(supervisor1.Username, "Operator");
            accounts.Add(supervisor1);

            return (accounts);
        }
    }
#endregion

#region class ClientUserPermissionsAccount : UserPermissionsAccount
    /// <summary>
    /// Client-side view of an account whose zones are also held as long values in
    /// ClientZonesToShow.
    /// </summary>
    public class ClientUserPermissionsAccount : UserPermissionsAccount
    {
        public List<long> ClientZonesToShow
        {
            get;
            set;
        }
        
        public ClientUserPermissionsAccount()
        {
            ClientZonesToShow = new List<long>();
        }

        /// <summary>
        /// Copies every field of baseAccount into new lists, so later edits to either object's
        /// lists do not affect the other; the LoginPermissions entries themselves are shared
        /// between both lists.
        /// </summary>
        public ClientUserPermissionsAccount(UserPermissionsAccount baseAccount)
        {
            Id = baseAccount.Id;
            Username = baseAccount.Username;
            Password = baseAccount.Password;
            LoginExpiry = baseAccount.LoginExpiry;
            UseExpiryDate = baseAccount.UseExpiryDate;
            Permissions = new List<LoginPermissions>(baseAccount.Permissions);
            LoggingIn = baseAccount.LoggingIn;
            ClientId = baseAccount.ClientId;
            SimultaneousCamsClientLoginsExceeded = baseAccount.SimultaneousCamsClientLoginsExceeded;
            LoggedInClientNames = new List<string>(baseAccount.LoggedInClientNames);
            SimultaneousSdkClientLoginsExceeded = baseAccount.SimultaneousSdkClientLoginsExceeded;
            LoggedInSdkNames = new List<string>(baseAccount.LoggedInSdkNames);
            LoginAction = baseAccount.LoginAction;
            ZonesToShow = new List<int>(baseAccount.ZonesToShow);
            ClientZonesToShow = new List<long>();
            // Each zone is paired with group id 0 through TwoInts.ToLong, giving one long per zone
            // in the same order; for zones 5 and 7 the list holds ToLong(0, 5) and then ToLong(0,
            // 7).
            int grpid = 0;
            long grpso;
            foreach (int z in ZonesToShow)
            {
                grpso = TwoInts.ToLong(grpid, z);
                ClientZonesToShow.Add(grpso);
            }
            Profile = baseAccount.Profile;
        }

        /// <summary>
        /// temp is needed because a ref argument must be a variable of exactly the parameter's
        /// type. ExtractAccountInfo only assigns properties, so the caller's object is the one
        /// filled, and ClientZonesToShow is left untouched.
        /// </summary>
        public static bool ExtractClientAccountInfo(XElement rootNode, ref ClientUserPermissionsAccount account, ref string msg)
        {
            UserPermissionsAccount temp = account;
            return (UserPermissionsAccount.ExtractAccountInfo(rootNode, ref temp, ref msg));
        }
    }
#endregion

#region class LoginPermissions
    /// <summary>
    /// Wraps one PermissionEnum and caches its name for serialization. Two instances are Equals
    /// when they hold the same permission, which lets List Contains and Remove match by value.
    /// </summary>
    public class LoginPermissions
    {
        private PermissionEnum  permission;
        private string          permissionEnumString;

        public PermissionEnum Permission
        {
            get { return (permission); }
        }
        public string PermissionEnumString
        {
            get { return (permissionEnumString); }
        }

        public LoginPermissions(PermissionEnum perm)
        {
            this.permission = perm;
            this.permissionEnumString = Enum.GetName(typeof(PermissionEnum), perm);
        }

        public LoginPermissions(LoginPermissions perm)
        {
            this.permission = perm.permission;
            this.permissionEnumString = perm.permissionEnumString;
        }

        public string ToString()
        {
            return ("Permission: " + Enum.GetName(typeof(PermissionEnum), permission));
        }

        public override bool Equals(System.Object obj)
        {
            LoginPermissions p = obj as LoginPermissions;
            if (p == null)
            {
                return (false);
            }
            return(this.permission == p.permission);
         }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
#endregion
}
