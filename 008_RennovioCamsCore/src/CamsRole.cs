/*
 * Models a named role with an id and a list of login permissions, and converts it to and from XML.
 * SerializeToXml writes a Role element holding Name, Id and a Permissions list. ExtractRoleInfo
 * reads that same layout back into an existing role object. CreateDefaultRoles builds three
 * starting roles with ids 1 to 3.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Rennovio.Cams.Core
{
    public class CamsRole
    {
        public int Id { get; set; }
        public string Rolename { get; set; }

        public RoleAction RoleAction { get; set; }

        public List<LoginPermissions> Permissions { get; set; }

        public CamsRole()
        {
            Permissions = new List<LoginPermissions>();
        }

        /// <summary>
        /// Builds a new Permissions list with a new LoginPermissions made from each source entry,
        /// so adding or removing entries on the copy leaves the source list unchanged.
        /// </summary>
        public CamsRole(CamsRole that)
        {
            Id = that.Id;
            Rolename = that.Rolename;
            RoleAction = that.RoleAction;
            Permissions = new List<LoginPermissions>();

            foreach (LoginPermissions p in that.Permissions)
            {
                Permissions.Add(new LoginPermissions(p));
            } 
        }

        public override string ToString()
        {
            return Rolename;
        }

        /// <summary>
        /// Serializes into a fresh XmlDocument and returns its OuterXml through the ref argument;
        /// the argument is left as it was when the result is false.
        /// </summary>
        public bool SerializeToXml(ref string licenceString)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            bool success = SerializeToXml(ref doc);
            if(success)
            {
                licenceString = doc.OuterXml;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends Role as the document element, so the document passed in must not already have
        /// one, because XmlDocument allows only one root element. RoleAction is not written, and
        /// the method always returns true.
        /// </summary>
        public bool SerializeToXml(ref System.Xml.XmlDocument doc)
        {
            System.Xml.XmlElement rootNode;

            rootNode = doc.CreateElement("Role");

            System.Xml.XmlElement name = doc.CreateElement("Name");
            name.InnerText = Rolename;
            rootNode.AppendChild(name);

            System.Xml.XmlElement id = doc.CreateElement("Id");
            id.InnerText = Id.ToString();
            rootNode.AppendChild(id);

            System.Xml.XmlElement perms = doc.CreateElement("Permissions");
            System.Xml.XmlElement perm;
            foreach (LoginPermissions p in Permissions)
            {
                perm = doc.CreateElement("Permission");
                perm.InnerText = p.PermissionEnumString;
                perms.AppendChild(perm);
            }
            rootNode.AppendChild(perms);

            doc.AppendChild(rootNode);

            return true;
        }

        /// <summary>
        /// Fills the caller's template in place, so template and its Permissions list must be
        /// non-null. A missing element, a non-integer Id or an unknown permission name throws; the
        /// exception is caught, msg is set and false is returned. Fields set before the failure
        /// stay changed: a bad Id, for example, leaves the new Rolename in place.
        /// </summary>
        public static bool ExtractRoleInfo(XElement rootNode, ref CamsRole template, ref string msg)
        {
            try
            {
                XElement el = rootNode.Element("Name");
                template.Rolename = el.Value;
                el = rootNode.Element("Id");
                template.Id = Convert.ToInt32(el.Value);

                // Clearing first makes the loaded list replace the template's old permissions
                // instead of adding to them.
                template.Permissions.Clear();                
                
                var rgroupForLThresh = from c in rootNode.Element("Permissions").Elements("Permission")
                                            select c;
                foreach (XElement temp in rgroupForLThresh)
                {
                    // Enum.Parse turns each element's text back into a PermissionEnum member by
                    // its name.
                    template.Permissions.Add(new LoginPermissions((PermissionEnum)Enum.Parse(typeof(PermissionEnum), temp.Value)));
                }

                msg = "Extracted roles OK.";
            }
            catch (Exception)
            {
                msg = "Could not extract roles.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns roles with ids 1, 2 and 3 in that order; RoleAction is left at its default on
        /// all three.
        /// </summary>
        public static List<CamsRole> CreateDefaultRoles()
        {
            List<CamsRole> roles = new List<CamsRole>();

            CamsRole role = new CamsRole();
            // The administrative role receives every PermissionEnum value, including any members
            // added to the enum later.
            foreach (PermissionEnum PEnum in Enum.GetValues(typeof(PermissionEnum)))
            {
                role.Permissions.Add(new LoginPermissions(PEnum));
            }
            role.Rolename = "Administrative Role";
            role.Id = 1;
            roles.Add(role);

            role = new CamsRole();
            role.Permissions.Add(new LoginPermissions(PermissionEnum.Exit));
            role.Permissions.Add(new LoginPermissions(PermissionEnum.ViewLogs));
            role.Permissions.Add(new LoginPermissions(PermissionEnum.ChangeSettings));
            role.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleZoneAlarm));
            role.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleSensorAlarms));
            role.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleSystemAlarm));
            role.Permissions.Add(new LoginPermissions(PermissionEnum.AckAllAlarms));
            role.Permissions.Add(new LoginPermissions(PermissionEnum.MapModification));
            role.Permissions.Add(new LoginPermissions(PermissionEnum.SaveWindows));
            role.Permissions.Add(new LoginPermissions(PermissionEnum.ViewReports));
            role.Permissions.Add(new LoginPermissions(PermissionEnum.SaveProfile));
            role.Permissions.Add(new LoginPermissions(PermissionEnum.RestoreProfile));
            role.Rolename = "Supervisor Role";
            role.Id = 2;
            roles.Add(role);

            role = new CamsRole();
            role.Permissions.Add(new LoginPermissions(PermissionEnum.ViewLogs));
            role.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleZoneAlarm));
            role.Permissions.Add(new LoginPermissions(PermissionEnum.AckSingleSensorAlarms));
            role.Rolename = "Operator Role";
            role.Id = 3;
            roles.Add(role);

            return roles;
        }
    }
}
