/*
 * Reads and edits an XML document of server connection groups laid out as the root element, then
 * server_comm_module, then servers elements carrying name and id attributes. Each group holds
 * server elements with name, ipaddress, port and connection_retry_interval children. Lookups go
 * through GetServerNodes and GetServerPairNode, which match a group by its name attribute, and
 * GetServerNode, which then matches a server by its name child. Edits change the inherited xmlDoc
 * in memory, and only GetServers calls Save, after repairing missing attributes. Most methods
 * report failure by returning false or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// When isSuperClient is false, GetServers reads only the first servers group; otherwise it
    /// reads every group.
    /// </summary>
    public class ServerConnectionsFile : CamsXmlFile
    {
        /// <summary>
        /// Set once by the constructor and read only by GetServers.
        /// </summary>
        bool isSuperClient;

        public ServerConnectionsFile(
            string xmlFile,
            string rootName,
            bool isSuperClient)
            : base(xmlFile, rootName)
        {
            this.isSuperClient = isSuperClient;
        }

        /// <summary>
        /// Builds the group from ConnectionName and ConnectionId and the server entry from the
        /// remaining fields, delegating to the full overload.
        /// </summary>
        public bool AddServer(
            ServerConnectionDetails serverDetails)
        {
            return AddServer(
                false, // don't care whether or not the server already exists. This is used for connecting to several instances on the same server
                serverDetails.ConnectionName,
                serverDetails.ConnectionId,
                serverDetails.ServerName,
                serverDetails.HostAddress,
                serverDetails.Port,
                serverDetails.RetryInterval);
        }

        /// <summary>
        /// Finds the servers group whose name attribute equals connectionName and appends one
        /// server element to it. When no such group exists, it first creates one under
        /// server_comm_module with the given name and id. An existing group holding more than one
        /// child node is refused: a group with one server takes a second, but a group with two
        /// returns false. Any exception, such as a group lacking a name attribute, also yields
        /// false.
        /// </summary>
        public bool AddServer(
            bool checkIfServerNameAlreadyExists,
            string connectionName,
            int connectionId,
            string name,
            string address,
            ushort port,
            ushort connectionRetryInterval)
        {
            try
            {
                System.Xml.XmlNode node = null;

                System.Xml.XmlNodeList serverNodes = GetServerNodes();
                if (serverNodes != null)
                {
                    string nodeName;
                    foreach (System.Xml.XmlNode serverPairNode in serverNodes)
                    {
                        nodeName = serverPairNode.Attributes["name"].Value;
                        // CompareTo compares under the current culture's rules, so names equal
                        // under those rules count as a match.
                        if (nodeName.CompareTo(connectionName) == 0)
                        {
                            node = serverPairNode;
                            break;
                        }
                    }
                }

                // if it doesn't exist
                if (node == null)
                {
                    // add to the trunk
                    string xpath = string.Format("/{0}/{1}", rootName, "server_comm_module");
                    // If the root or server_comm_module element is missing, no group can be
                    // created and the method returns false without changing the document.
                    XmlNode treeNode = GetNodeByXPath(xpath);
                    if (treeNode != null)
                    {
                        node = xmlDoc.CreateElement("servers");
                        XmlAttribute attribute = xmlDoc.CreateAttribute("name");
                        attribute.Value = connectionName;
                        node.Attributes.Append(attribute);
                        XmlAttribute idAttribute = xmlDoc.CreateAttribute("id");
                        idAttribute.Value = connectionId.ToString();
                        node.Attributes.Append(idAttribute);
                        treeNode.AppendChild(node);
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (node.ChildNodes.Count > 1)
                {
                    // if the server already exists in the file
                    return false;
                }

                XmlElement serverNode = xmlDoc.CreateElement("server");

                XmlElement serverName = xmlDoc.CreateElement("name");
                serverName.InnerText = name;

                XmlElement serverHostAddress = xmlDoc.CreateElement("ipaddress");
                serverHostAddress.InnerText = address;

                // Port and retry interval are stored as the decimal text of their ushort values,
                // the form GetServers parses back with Convert.ToUInt16.
                XmlElement serverPort = xmlDoc.CreateElement("port");
                serverPort.InnerText = port.ToString();

                XmlElement serverConnectionRetryInterval = xmlDoc.CreateElement("connection_retry_interval");
                serverConnectionRetryInterval.InnerText = connectionRetryInterval.ToString();

                serverNode.AppendChild(serverName);
                serverNode.AppendChild(serverHostAddress);
                serverNode.AppendChild(serverPort);
                serverNode.AppendChild(serverConnectionRetryInterval);

                // Reached both for a newly created group and for an existing one with zero or one
                // child nodes.
                node.AppendChild(serverNode);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the servers elements under server_comm_module using the inherited
        /// GetNodesByXPath; AddServer and GetServers treat a null result as no groups.
        /// </summary>
        public XmlNodeList GetServerNodes()
        {
            // get all the server pairs
            string xpathServerPairs = string.Format("/{0}/server_comm_module/servers", rootName);

            return GetNodesByXPath(xpathServerPairs);
        }

        /// <summary>
        /// Builds one ServerPairDetails per group read, each with a ServerConnectionDetails for
        /// every readable server child. A group missing its name attribute is given "Server-1", and
        /// a missing, non-numeric or out-of-range id becomes 0. Either repair sets isUpdate, so the
        /// document is saved once after the loop.
        /// </summary>
        public List<ServerPairDetails> GetServers()
        {
            bool isUpdate = false;

            List<ServerPairDetails> serverDetails = new List<ServerPairDetails>();

            // get all the server pairs
            XmlNodeList serverNodes = GetServerNodes();
            if (serverNodes == null)
            {
                return serverDetails;
            }

            // get the details for each server
            XmlAttribute nameAttribute;
            XmlAttribute idAttribute;
            string nodeName;
            int id;
            foreach (System.Xml.XmlNode serverNode in serverNodes)
            {
                id = 0;
                try
                {
                    nodeName = serverNode.Attributes["name"].Value;
                }
                catch
                {
                    nodeName = "Server-1";

                    nameAttribute = xmlDoc.CreateAttribute("name");
                    nameAttribute.Value = nodeName;
                    serverNode.Attributes.Append(nameAttribute);

                    isUpdate = true;
                }
                try
                {
                    id = Convert.ToInt32(serverNode.Attributes["id"].Value);
                }
                catch
                {
                    id = 0;

                    // Attributes.Append replaces an existing attribute of the same name, so an
                    // unparsable id such as "abc" is overwritten with "0" rather than duplicated.
                    idAttribute = xmlDoc.CreateAttribute("id");
                    idAttribute.Value = id.ToString();
                    serverNode.Attributes.Append(idAttribute);

                    isUpdate = true;
                }
                System.Xml.XmlNodeList xmlServerDetails = serverNode.SelectNodes("server");

                ServerPairDetails serverPairDetails = new ServerPairDetails(
                    nodeName,
                    id);

                // The pair is added before its servers are filled, so a group whose servers all
                // fail to parse still appears with an empty Servers list.
                serverDetails.Add(serverPairDetails);

                foreach (System.Xml.XmlNode serverDetail in xmlServerDetails)
                {
                    // A server missing any of its four children, or whose port or retry interval
                    // is not a number from 0 to 65535, throws and is skipped silently. For
                    // example, a port of 70000 makes Convert.ToUInt16 overflow and that server is
                    // dropped.
                    try
                    {
                        System.Xml.XmlNode serverNameNode = serverDetail.SelectSingleNode("name");
                        string name = serverNameNode.InnerText;

                        System.Xml.XmlNode serverHostAddressNode = serverDetail.SelectSingleNode("ipaddress");
                        string address = serverHostAddressNode.InnerText;

                        System.Xml.XmlNode serverPortNode = serverDetail.SelectSingleNode("port");
                        ushort port = Convert.ToUInt16(serverPortNode.InnerText);

                        System.Xml.XmlNode retryIntervalNode = serverDetail.SelectSingleNode("connection_retry_interval");
                        ushort connectionRetryInterval = Convert.ToUInt16(retryIntervalNode.InnerText);

                        serverPairDetails.Servers.Add(new ServerConnectionDetails(nodeName, id, name, address, port, connectionRetryInterval));
                    }
                    catch
                    {
                    }
                }

                // Without the super-client flag the loop stops after the first group, so later
                // groups are neither returned nor repaired.
                if (!isSuperClient)
                {
                    break;
                }
            }

            if (isUpdate)
            {
                // don't delete the old file. Note!! the user may have another note pad open???
                Save(false);
            }

            return serverDetails;
        }

        /// <summary>
        /// Locates the server by the old details' connection name and server name, then overwrites
        /// its four children with the new values, leaving the group's name and id unchanged. If a
        /// child is missing, the exception returns false, but children written before it keep their
        /// new text.
        /// </summary>
        public bool UpdateServer(
            ServerConnectionDetails serverDetails,
            ServerConnectionDetails newServerDetails)
        {
            try
            {
                System.Xml.XmlNode node = GetServerNode(serverDetails);
                if (node == null)
                {
                    return false;
                }

                node.SelectSingleNode("name").InnerText = newServerDetails.ServerName;
                node.SelectSingleNode("ipaddress").InnerText = newServerDetails.HostAddress;
                node.SelectSingleNode("port").InnerText = newServerDetails.Port.ToString();
                node.SelectSingleNode("connection_retry_interval").InnerText = newServerDetails.RetryInterval.ToString();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the group by ConnectionName, then returns the first child whose name element text
        /// equals ServerName, or null. A child node without a name element throws, and the catch
        /// turns that into null for the whole lookup, even when a later child would match.
        /// </summary>
        public XmlNode GetServerNode(ServerConnectionDetails serverDetails)
        {
            try
            {
                System.Xml.XmlNode node = GetServerPairNode(
                    serverDetails.ConnectionName,
                    serverDetails.ConnectionId);

                if (node == null)
                {
                    return null;
                }

                System.Xml.XmlNode existingNode = null;
                System.Xml.XmlNode nameNode;
                foreach (System.Xml.XmlNode serverNode in node.ChildNodes)
                {
                    nameNode = serverNode.SelectSingleNode("name");
                    if (nameNode.InnerText.CompareTo(serverDetails.ServerName) == 0)
                    {
                        existingNode = serverNode;
                        break;
                    }
                }
                return existingNode;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the first servers group whose name attribute equals name, or null. If
        /// GetServerNodes returns null, the foreach throws and the catch returns null.
        /// </summary>
        public XmlNode GetServerPairNode(
            string name,
            int id)
        {
            try
            {
                System.Xml.XmlNode node = null;

                System.Xml.XmlNodeList serverNodes = GetServerNodes();
                string nodeName;
                foreach (System.Xml.XmlNode serverNode in serverNodes)
                {
                    nodeName = serverNode.Attributes["name"].Value;
                    if (nodeName.CompareTo(name) == 0)
                    {
                        node = serverNode;
                        break;
                    }
                }

                return node;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Removes the server found by GetServerNode. When that leaves its servers group with no
        /// child nodes, the group is removed too, so a later AddServer recreates it with the name
        /// and id it is given.
        /// </summary>
        public bool DeleteServer(ServerConnectionDetails serverDetails)
        {
            try
            {
                // get the server
                System.Xml.XmlNode serverNode = GetServerNode(serverDetails);
                if (serverNode == null)
                {
                    return false;
                }

                // get it's parent
                System.Xml.XmlNode parent = serverNode.ParentNode;

                parent.RemoveChild(serverNode);

                if (!parent.HasChildNodes)
                {
                    // remove the whole node

                    parent.ParentNode.RemoveChild(parent);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Removes every servers group but keeps server_comm_module, so AddServer can still create
        /// groups afterwards. An exception partway through is swallowed, and the groups already
        /// removed stay removed.
        /// </summary>
        public void DeleteAllServers()
        {
            try
            {
                string xpathServerPairs = string.Format("/{0}/server_comm_module/servers", rootName);

                // The nodes are copied into a list first, so removing nodes while looping over it
                // does not skip entries.
                XmlNodeList serverNodes = xmlDoc.SelectNodes(xpathServerPairs);
                if (serverNodes == null)
                {
                    return;
                }

                List<XmlNode> nodesToRemove = new List<XmlNode>();
                foreach (XmlNode serverNode in serverNodes)
                {
                    nodesToRemove.Add(serverNode);
                }

                foreach (XmlNode serverNode in nodesToRemove)
                {
                    serverNode.ParentNode.RemoveChild(serverNode);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Renames a group and replaces its id, finding the group through GetServerPairNode by
        /// prevName. The name is set before the id, so if the group lacks an id attribute, the
        /// rename stays in the document while false is returned.
        /// </summary>
        public bool UpdateConnectionDetails(string prevName, int prevId, string newName, int newId)
        {
            System.Xml.XmlNode serverPairNode = GetServerPairNode(prevName, prevId);
            if (serverPairNode == null)
            {
                // doesn't exist
                return false;
            }

            try
            {
                serverPairNode.Attributes["name"].Value = newName;
                serverPairNode.Attributes["id"].Value = newId.ToString();
                return true;
            }
            catch { }

            return false;
        }
    }
}
