/*
 * Keeps one endpoint policy as an in-memory XML tree under ESECConfiguration/Policy, starting from
 * a fixed empty skeleton. Callers read and edit the tree through cursor-style methods, then write
 * it out with Save. Several independent cursors share the object's state: a current node picked by
 * SelectNode, a sub-node index into the list last fetched by ChildSubNodesCount, a current-user
 * index into the cached Users/User list, and per-user indexes for categories, ports and devices.
 * The per-user methods index the cached user list, so a call that fills it (MoveFirstUser,
 * MoveToUser, AddNewUser, UserNodesCount or GetUserIndex) must come first. Exceptions are caught
 * in every method, usually logged, and turned into false, null, empty-string or negative results.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Globalization;

using LANDETRO.SEP.Core.Licensing.Base;
using System.Security.Principal;
using System.Collections.Generic;

namespace LANDETRO.SEP.Core.ControllerManager.Utility.EPS
{
    public class PolicySettings
    {
        /// <summary>
        /// The whole policy tree. Every element and attribute added later is created from this same
        /// document, because XmlDocument refuses to append nodes that belong to another document.
        /// </summary>
        private XmlDocument m_xmlDoc;
        private string m_policyFile;
        /// <summary>
        /// Set once by the constructor and inserted verbatim into the Policy element's guid
        /// attribute. Nothing later reads or changes it.
        /// </summary>
        private string m_policyGuid;
        private double m_lastRead;
        /// <summary>
        /// Node chosen by SelectNode. GetNodeProperty, SetNodeProperty, RemoveNode and the relative
        /// paths of ChildSubNodesCount all act on it. It stays null until the first successful
        /// SelectNode and becomes null again after RemoveNode.
        /// </summary>
        private XmlNode m_currNode;
        /// <summary>
        /// Sub-node cursor. m_nIndexOfSubNode indexes the nodes list, and nodes is replaced by
        /// every ChildSubNodesCount call, including the indirect calls from MoveFirstSubNode,
        /// MoveNextSubNode and AddSubNode.
        /// </summary>
        protected int m_nIndexOfSubNode;
        protected XmlNodeList nodes;

        /// <summary>
        /// Current-user cursor. m_indexOfUserNodes indexes m_userNodeList, which holds the last
        /// result of the Users/User query. That query runs only inside UserNodesCount, so the list
        /// can lag behind the document until that method is called again.
        /// </summary>
        protected int m_indexOfUserNodes;
        protected XmlNodeList m_userNodeList;

        /// <summary>
        /// Category cursor for the current user. The list is re-queried by
        /// UserDeviceCategoriesNodesCount, and most category methods call it before indexing.
        /// </summary>
        protected int m_indexOfUserDeviceCategoryNodes;
        protected XmlNodeList m_UserDeviceCategoryNodeList;

        /// <summary>
        /// Port cursor for the current user. The list is re-queried by UserPortNodesCount in the
        /// same way as the category list.
        /// </summary>
        protected int m_indexOfUserPortNodes;
        protected XmlNodeList m_UserPortNodeList;

        /// <summary>
        /// Position in m_devicesList, not in the XML. Devices are read from the cached entry
        /// objects rather than from a node list.
        /// </summary>
        protected int m_indexOfUserDeviceNodes;
        /// <summary>
        /// Cached entry objects for the current user's Devices/Device elements, filled by
        /// UpdateDeviceList. Edits to these objects do not reach the XML; AddNewUserDevice and
        /// UpdateUserDevice must be called for that.
        /// </summary>
        List<PolicySettingsDeviceEntry> m_devicesList = 
            new List<PolicySettingsDeviceEntry>();
        /// <summary>
        /// Set when the device XML changes or the cache has never been built. It and lastDeviceUser
        /// decide whether the next device read rebuilds m_devicesList.
        /// </summary>
        bool deviceListModified;
        /// <summary>
        /// Name attribute of the user the cache was built for. A different current user forces a
        /// rebuild, even when no edit set the flag.
        /// </summary>
        string lastDeviceUser;

        protected bool m_refreshXml;
        System.Globalization.CultureInfo cultinf;

        private readonly string _key = "KEY_PLACEHOLDER";

        /// <summary>
        /// Builds the skeleton document with the guid spliced into the markup and every section
        /// element empty. If LoadXml throws, the error is logged and the rest of this block is
        /// skipped, so the flag below is not set and the document is not loaded.
        /// </summary>
        public PolicySettings(string policyGuid)
        {
            try
            {
                m_xmlDoc = new XmlDocument();
                m_policyGuid = policyGuid;
                // Create xml string
                string xmlString =
                        "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" +
                        "<ESECConfiguration Version=\"6.0\">\n" +
                        "<Policy guid=\"" + m_policyGuid + "\">" +
                        "<LogonCredentials />" +
                        "<ControlledPorts />" +
                        "<ControlledDeviceCategories />" +
                        "<PowerUsers />" +
                        "<Users />" +
                        "<DeviceExceptions />" +
                        "<FileFilter />" +
                        "<FileUsers />" +
                        "<Logger />" +
                        "<Alerting />" +
                        "</Policy>\n" +
                        "</ESECConfiguration>";
                m_xmlDoc.LoadXml(xmlString);

                cultinf = new System.Globalization.CultureInfo("en-US"); 

                deviceListModified = true;//We do not have a device list => it is the same as if the device list has been modified
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error in constructor: " + e.Message);
            }
        }

        // Returns the count of the nodes
        public int ChildSubNodesCount(string NodePath)
        {
            // NodePath is resolved relative to m_currNode, not to the document root. The result is
            // kept in nodes so that the sub-node cursor methods can index it. With no node
            // selected, m_currNode is null, the call throws, and 0 is returned, which callers read
            // as "no children".
            try
            {
                nodes = m_currNode.SelectNodes(NodePath);
                return nodes.Count;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Unable to determine sub nodes count: " + e.Message);
                return 0;
            }
        }

        // Returns the count of the nodes
        public int UserNodesCount()
        {
            // Re-runs the query from the root on every call and stores the result in
            // m_userNodeList. The cursor and lookup methods depend on this refresh to see users
            // added or removed since the last query.
            try
            {
                m_userNodeList = m_xmlDoc.SelectNodes("ESECConfiguration/Policy/Users/User");
                return m_userNodeList.Count;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Unable to determine user nodes count: " + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Counts DeviceCategories/Category under the current user and replaces
        /// m_UserDeviceCategoryNodeList. When the user index is past the end of the list, the
        /// indexer yields null and the call throws. The same happens when no user list is loaded.
        /// In both cases 0 is returned.
        /// </summary>
        public int UserDeviceCategoriesNodesCount()
        {
            try
            {
                m_UserDeviceCategoryNodeList = m_userNodeList[m_indexOfUserNodes].SelectNodes("DeviceCategories/Category");
                return m_UserDeviceCategoryNodeList.Count;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Unable to determine device category nodes count for the current user: " + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Counts Ports/Port under the current user and replaces m_UserPortNodeList. Without a
        /// valid current user the call throws and returns 0, the same as in the category count.
        /// </summary>
        public int UserPortNodesCount()
        {
            try
            {
                m_UserPortNodeList = m_userNodeList[m_indexOfUserNodes].SelectNodes("Ports/Port");
                return m_UserPortNodeList.Count;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Unable to determine port nodes count for the current user: " + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Returns -1 rather than 0 when there is no current user, so callers can tell "no user"
        /// apart from "user with no devices". Otherwise it returns the size of the device cache
        /// after any needed rebuild.
        /// </summary>
        public int UserDeviceNodesCount()
        {
            try
            {
                // The XmlNodeList indexer returns null for an index at or past the end, so this
                // check catches a stale or past-end user cursor. A list that was never loaded
                // throws instead and lands in the catch.
                if (m_userNodeList[m_indexOfUserNodes] == null)
                    return -1;

                // Rebuilds the cache when a device edit has set the flag or the current user
                // differs from the cached one. For example, after MoveNextUser moves from user "a"
                // to user "b", the name comparison triggers the rebuild.
                if (deviceListModified || lastDeviceUser != m_userNodeList[m_indexOfUserNodes].Attributes["name"].Value)
                    UpdateDeviceList();
                
                return m_devicesList.Count;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Unable to determine device nodes count for the current user: " + e.Message);
                return -1;
            }
        }

        /// <summary>
        /// The path is relative to ESECConfiguration/Policy, and an empty string selects Policy
        /// itself. On a miss, m_currNode keeps its previous value, so a false return leaves any
        /// earlier selection in force for the property methods.
        /// </summary>
        public bool SelectNode(String path)
        {
            try
            {
                string xPath;
                if (path == "")
                    xPath = @"ESECConfiguration/Policy";
                else
                    xPath = @"ESECConfiguration/Policy/" + path;
                
                XmlNode currNode = m_xmlDoc.SelectSingleNode(xPath);
                if (currNode == null)
                    return false;

                m_currNode = currNode;

                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error while selecting node {0} in xml: " + e.Message, path);
                return false;
            }
        }

        /// <summary>
        /// Returns null both when nothing is selected and when the attribute is absent, so callers
        /// cannot tell these two cases apart from the result.
        /// </summary>
        public string GetNodeProperty(string propertyName)
        {
            try
            {
                if (m_currNode == null)
                    return null;

                if (m_currNode.Attributes[propertyName] != null)
                    return m_currNode.Attributes[propertyName].Value;

                return null;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error getting node property: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Updates the attribute in place, or creates it on the current node when it is missing. It
        /// returns false only when no node is selected or an exception occurs.
        /// </summary>
        public bool SetNodeProperty(string propertyName, string propertyValue)
        {
            try
            {
                // Update
                if (m_currNode == null)
                    return false;

                if (m_currNode.Attributes[propertyName] != null)
                {
                    m_currNode.Attributes[propertyName].Value = propertyValue;
                }
                else
                {
                    XmlAttribute xmlAttr = m_xmlDoc.CreateAttribute(propertyName);
                    xmlAttr.Value = propertyValue;
                    m_currNode.Attributes.Append(xmlAttr);
                }

                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error setting node property: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Appends an empty element to the node at parentNode (relative to Policy; empty means
        /// Policy itself). It then counts subNodeName children of m_currNode and points the
        /// sub-node cursor at the last one. The cursor refers to the new element when m_currNode is
        /// that same parent; SetVolumeEncryptionSettings arranges this by selecting the parent
        /// first. For example, Users with two User children gives a count of 3 after the append, so
        /// the index becomes 2.
        /// </summary>
        public bool AddSubNode(string parentNode, string subNodeName)
        {
            try
            {
                // Add a new child either to the current node or to the specified node
                if (subNodeName != null)
                {
                    string xPath = @"ESECConfiguration/Policy";
                    if (parentNode != "")
                        xPath += "/" + parentNode;

                    // Fails without changes when the parent path does not exist. In that case the
                    // sub-node cursor is also left untouched.
                    if (m_xmlDoc.SelectSingleNode(xPath) == null)
                        return false;

                    XmlElement xmlElem = m_xmlDoc.CreateElement(subNodeName);
                    m_xmlDoc.SelectSingleNode(xPath).AppendChild(xmlElem);
                    m_nIndexOfSubNode = ChildSubNodesCount(subNodeName) - 1;
                    
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error adding subnode to the current node: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Removes the element under the sub-node cursor from its parent. A past-end index gives
        /// null and returns false; a nodes list that was never filled throws and also returns
        /// false.
        /// </summary>
        public bool RemoveSubNode()
        {
            try
            {
                if (nodes[m_nIndexOfSubNode] == null)
                    return false;
                nodes[m_nIndexOfSubNode].ParentNode.RemoveChild(nodes[m_nIndexOfSubNode]);
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Unable to remove subnode from the current node: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Detaches the selected node and clears the selection, so later node-property calls return
        /// null or false until SelectNode succeeds again. With nothing selected the call throws
        /// inside and returns false.
        /// </summary>
        public bool RemoveNode()
        {
            try
            {
                // Remove the current child from the parent
                m_currNode.ParentNode.RemoveChild(m_currNode);
                m_currNode = null;
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Unable to remove current node: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// parentPath is relative to m_currNode. The count refreshes nodes, and the cursor resets
        /// to 0 only when at least one child matches; otherwise the previous index is kept.
        /// </summary>
        public bool MoveFirstSubNode(string parentPath)
        {
            try
            {
                if (ChildSubNodesCount(parentPath) < 1)
                    return false;

                m_nIndexOfSubNode = 0;
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error moving to first subnode of the current node: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Increments the index before the bound check, so a false return leaves it one past the
        /// end. For example, with 3 children, index 2 becomes 3, 3 &gt;= 3 returns false, and later
        /// GetSubNodeProperty calls then return "".
        /// </summary>
        public bool MoveNextSubNode(string parentPath)
        {
            try
            {
                if (++m_nIndexOfSubNode >= ChildSubNodesCount(parentPath))
                    return false;
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error moving to the next subnode of the current node: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// A null name returns the element's own text; otherwise it returns the named attribute's
        /// value. A missing element or attribute yields "" rather than null, and so does any
        /// exception.
        /// </summary>
        public string GetSubNodeProperty(string name)
        {
            try
            {
                XmlNode xmlAttr;
                
                if (name == null)
                    xmlAttr = nodes[m_nIndexOfSubNode];
                else
                {
                    if (nodes[m_nIndexOfSubNode] == null)
                        return "";
                    xmlAttr = nodes[m_nIndexOfSubNode].Attributes[name];
                }

                if (xmlAttr == null)
                    return "";

                return xmlAttr.InnerText;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error getting the subnode's property: " + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Any failure is swallowed without logging and reported as false. This includes a nodes
        /// list that was never loaded and an index past the end.
        /// </summary>
        public bool HasSubnodeProperty(string name)
        {
            try
            {
                if (nodes[m_nIndexOfSubNode].Attributes[name] == null)
                    return false;

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Mirrors GetSubNodeProperty. A null name sets the element's text, which replaces its
        /// child nodes; otherwise the attribute is created on first use and then assigned. Nothing
        /// happens when the cursor is past the end.
        /// </summary>
        public void SetSubNodeProperty(string name, string strValue)
        {
            try
            {
                if (nodes[m_nIndexOfSubNode] == null)
                    return;

                if (name == null)
                    nodes[m_nIndexOfSubNode].InnerText = strValue;
                else
                {
                    XmlAttribute xmlAttr = nodes[m_nIndexOfSubNode].Attributes[name];
                    if (xmlAttr == null)
                    {
                        xmlAttr = m_xmlDoc.CreateAttribute(name);
                        nodes[m_nIndexOfSubNode].Attributes.Append(xmlAttr);
                    }
                    xmlAttr.Value = strValue;
                }
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error setting the subnode's property: " + e.Message);
            }
        }

        /// <summary>
        /// Refreshes the user list and resets the cursor to 0 only when at least one user exists.
        /// An empty list leaves the old index in place and returns false.
        /// </summary>
        public bool MoveFirstUser()
        {
            try
            {
                if (UserNodesCount() < 1)
                    return false;

                m_indexOfUserNodes = 0;
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Unable to move to the first user: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Pre-increment as in MoveNextSubNode. For example, with 2 users, index 1 becomes 2 and
        /// the method returns false, leaving a past-end index; per-user calls then see a null user.
        /// </summary>
        public bool MoveNextUser()
        {
            try
            {
                if (++m_indexOfUserNodes >= UserNodesCount())
                    return false;

                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Unable to move to the next user: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Re-queries the users and accepts any index below the count, then makes it the current
        /// user for every per-user method.
        /// </summary>
        public bool MoveToUser(int userIndex)
        {
            try
            {
                if (userIndex >= UserNodesCount())
                    return false;

                m_indexOfUserNodes = userIndex;
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Unable to move to the user with index {0}: " + e.Message, userIndex.ToString());
                return false;
            }
        }

        //userName can be username, username@domain:SID
        public int GetUserIndex(string userName)
        {
            // A linear scan with exact, case-sensitive string equality on the name attribute, so
            // the caller must pass the same form that was stored. It returns -1 when there are no
            // users or no match, and -2 when an exception occurs, for example a User element
            // without a name attribute. It refreshes m_userNodeList but does not move the cursor.
            try
            {
                if (UserNodesCount() < 1)
                    return -1;

                UInt32 index = 0;
                foreach (XmlNode node in m_userNodeList)
                {
                    if (node.Attributes["name"].Value == userName)
                        return ((int)index);
                    index++;
                }
                return -1;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Unable to determine index for user {0}: " + e.Message, userName);
                return -2;
            }
        }

        public string GetUserProperty(string propertyName)
        {
            // A missing attribute or an invalid current user throws here, and the error is logged
            // before "" comes back.
            try
            {
                //Not returning null to avoid exceptions in the callers
                return m_userNodeList[m_indexOfUserNodes].Attributes[propertyName].Value;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Unable to get user property {0} for the current user: " + e.Message, propertyName);
                return "";
            }
        }

        /// <summary>
        /// Failures, including no current user, are swallowed and reported as false without
        /// logging.
        /// </summary>
        public bool HasUserProperty(string propertyName)
        {
            try
            {
                if (m_userNodeList[m_indexOfUserNodes].Attributes[propertyName] == null)
                    return false;
                
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Creates the attribute on the current user when it is missing, or overwrites it in place
        /// otherwise. Failures are logged and otherwise ignored, because the method returns
        /// nothing.
        /// </summary>
        public void SetUserProperty(string propertyName, string propertyValue)
        {
            try
            {
                // Update
                if (m_userNodeList[m_indexOfUserNodes].Attributes[propertyName] == null)
                {
                    XmlAttribute xmlAttr = m_xmlDoc.CreateAttribute(propertyName);
                    xmlAttr.Value = propertyValue;
                    m_userNodeList[m_indexOfUserNodes].Attributes.Append(xmlAttr);
                }
                else
                {
                    m_userNodeList[m_indexOfUserNodes].Attributes[propertyName].Value = propertyValue;
                }
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Unable to get user property {0} for the current user: " + e.Message, propertyName);
            }
        }

        /// <summary>
        /// Refuses a name that already exists by exact match. Otherwise it appends a User element
        /// carrying only the name attribute and makes that user current.
        /// </summary>
        public bool AddNewUser(string userName)
        {
            try
            {
                // Check if exists
                if (m_xmlDoc.SelectSingleNode(@"ESECConfiguration/Policy/Users/User" +
                    "[@name=\"" + userName + "\"]") != null)
                    return false;

                XmlElement xmlElem = m_xmlDoc.CreateElement(@"User");
                XmlAttribute xmlAttr = m_xmlDoc.CreateAttribute("name");
                xmlAttr.Value = userName;
                xmlElem.Attributes.Append(xmlAttr);
                m_xmlDoc.SelectSingleNode(@"ESECConfiguration/Policy/Users").AppendChild(xmlElem);
                // The count re-queries the users, and the new element was appended last, so count
                // - 1 is its index. For example, 3 existing users give a count of 4 and an index
                // of 3. The device flag is not set here, because the name mismatch with
                // lastDeviceUser already forces a cache rebuild.
                m_indexOfUserNodes = UserNodesCount() - 1;
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error while adding new user {0}: " + e.Message, userName);
                return false;
            }
        }

        /// <summary>
        /// Deletes the first User whose name matches exactly and marks the device cache stale. The
        /// cursor and m_userNodeList are not changed until a later counting or moving call
        /// re-queries them.
        /// </summary>
        public bool RemoveUser(string userName)
        {
            try
            {
                XmlNode userNode = m_xmlDoc.SelectSingleNode(@"ESECConfiguration/Policy/Users/User" +
                    "[@name=\"" + userName + "\"]");
                if (userNode == null)
                    return false;

                userNode.ParentNode.RemoveChild(userNode);
                deviceListModified = true;
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Unable to remove user {0}: " + e.Message, userName);
                return false;
            }
        }

        /// <summary>
        /// The count refreshes the current user's category list. The cursor resets to 0 only when
        /// there is at least one category.
        /// </summary>
        public bool MoveFirstUserDeviceCategory()
        {
            try
            {
                if (UserDeviceCategoriesNodesCount() < 1)
                    return false;

                m_indexOfUserDeviceCategoryNodes = 0;
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Unable to move to the first device category of the current user: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Pre-increment as in the other MoveNext methods, so a false return leaves the index one
        /// past the end. The setter and getter then return without effect.
        /// </summary>
        public bool MoveNextUserDeviceCategory()
        {
            try
            {
                if (++m_indexOfUserDeviceCategoryNodes >= UserDeviceCategoriesNodesCount())
                    return false;

                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error moving to the next device category of the current user: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Accepts any index below the category count of the current user and makes it the target
        /// of the category property methods.
        /// </summary>
        public bool MoveToUserDeviceCategory(int deviceCategoryIndex)
        {
            try
            {
                if (deviceCategoryIndex >= UserDeviceCategoriesNodesCount())
                    return false;

                m_indexOfUserDeviceCategoryNodes = deviceCategoryIndex;
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error moving to the  device category with index {0} of the current user: " + e.Message,
                    deviceCategoryIndex.ToString());
                return false;
            }
        }

        /// <summary>
        /// The count runs first so that the category list belongs to the current user before it is
        /// indexed. A cursor at or past the end does nothing. A null name sets the element's text;
        /// otherwise the attribute is created on first use and then assigned.
        /// </summary>
        public void SetUserDeviceCategoryProperty(string propertyName, string propertyValue)
        {
            try
            {
                if (m_indexOfUserDeviceCategoryNodes >= UserDeviceCategoriesNodesCount())
                    return;

                if (m_UserDeviceCategoryNodeList[m_indexOfUserDeviceCategoryNodes] == null)
                    return;

                if (propertyName == null)
                    m_UserDeviceCategoryNodeList[m_indexOfUserDeviceCategoryNodes].InnerText = propertyValue;
                else
                {
                    XmlAttribute xmlAttr = m_UserDeviceCategoryNodeList[m_indexOfUserDeviceCategoryNodes].Attributes[propertyName];
                    if (xmlAttr == null)
                    {
                        xmlAttr = m_xmlDoc.CreateAttribute(propertyName);
                        m_UserDeviceCategoryNodeList[m_indexOfUserDeviceCategoryNodes].Attributes.Append(xmlAttr);
                    }
                    xmlAttr.Value = propertyValue;
                }
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error while setting device category property of the current user: " + e.Message);
            }
        }

        /// <summary>
        /// Same lookup as the setter: element text for a null name, otherwise the attribute value.
        /// Every miss or failure returns "".
        /// </summary>
        public string GetUserDeviceCategoryProperty(string propertyName)
        {
            try
            {
                if (m_indexOfUserDeviceCategoryNodes >= UserDeviceCategoriesNodesCount())
                    return "";

                if (m_UserDeviceCategoryNodeList[m_indexOfUserDeviceCategoryNodes] == null)
                    return "";

                XmlNode xmlAttr;
                if (propertyName == null)
                    xmlAttr = m_UserDeviceCategoryNodeList[m_indexOfUserDeviceCategoryNodes];
                else
                    xmlAttr = m_UserDeviceCategoryNodeList[m_indexOfUserDeviceCategoryNodes].Attributes[propertyName];

                if (xmlAttr == null)
                    return "";

                return xmlAttr.InnerText;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error getting device category property of the current user: " + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Needs a current user and refuses a duplicate id. It creates the DeviceCategories
        /// container on first use, appends a Category with the id attribute, and moves the category
        /// cursor to it through a fresh count.
        /// </summary>
        public bool AddNewUserDeviceCategory(string categoryId)
        {
            try
            {
                if (m_userNodeList[m_indexOfUserNodes] == null)
                    return false;

                // Check if exists
                if (m_userNodeList[m_indexOfUserNodes].SelectSingleNode(@"DeviceCategories/Category" +
                    "[@id=\"" + categoryId + "\"]") != null)
                    return false;

                if (m_userNodeList[m_indexOfUserNodes].SelectSingleNode(@"DeviceCategories") == null)
                {
                    XmlElement devCategoryElem = m_xmlDoc.CreateElement(@"DeviceCategories");
                    m_userNodeList[m_indexOfUserNodes].AppendChild(devCategoryElem);
                }

                XmlElement xmlElem = m_xmlDoc.CreateElement(@"Category");
                XmlAttribute xmlAttr = m_xmlDoc.CreateAttribute("id");
                xmlAttr.Value = categoryId;
                xmlElem.Attributes.Append(xmlAttr);

                m_userNodeList[m_indexOfUserNodes].SelectSingleNode(@"DeviceCategories").AppendChild(xmlElem);

                m_indexOfUserDeviceCategoryNodes = UserDeviceCategoriesNodesCount() - 1;
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Unable to add new device category {0} for the current user : " + e.Message, categoryId);
                return false;
            }
        }

        /// <summary>
        /// Deletes the Category with the given id from the current user. The category cursor is not
        /// adjusted, so it may now point at a different category or past the end.
        /// </summary>
        public bool RemoveUserDeviceCategory(string categoryId)
        {
            try
            {
                if (m_userNodeList[m_indexOfUserNodes] == null)
                    return false;

                XmlNode categoryNode = m_userNodeList[m_indexOfUserNodes].SelectSingleNode(
                    @"DeviceCategories/Category[@id=""" + categoryId + @"""]");
                if (categoryNode == null)
                    return false;

                categoryNode.ParentNode.RemoveChild(categoryNode);
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Unable to remove device category {0} of the current user: " + e.Message, categoryId);
                return false;
            }
        }

        /// <summary>
        /// Port counterpart of MoveFirstUserDeviceCategory. It refreshes the port list and resets
        /// the cursor only when a port exists.
        /// </summary>
        public bool MoveFirstUserPort()
        {
            try
            {
                if (UserPortNodesCount() < 1)
                    return false;

                m_indexOfUserPortNodes = 0;
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error moving to first port node of the current user: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Pre-increment; after a false return the port property methods see a past-end cursor and
        /// do nothing.
        /// </summary>
        public bool MoveNextUserPort()
        {
            try
            {
                if (++m_indexOfUserPortNodes >= UserPortNodesCount())
                    return false;

                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error moving to the next port node of the current user: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Accepts any index below the current user's port count.
        /// </summary>
        public bool MoveToUserPort(int portIndex)
        {
            try
            {
                if (portIndex >= UserPortNodesCount())
                    return false;

                m_indexOfUserPortNodes = portIndex;
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error moving to the port {0} of the current user: " + e.Message,
                    portIndex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Refreshes the port list, then writes element text for a null name or an attribute
        /// otherwise. A cursor past the end is ignored.
        /// </summary>
        public void SetUserPortProperty(string propertyName, string propertyValue)
        {
            try
            {
                if (m_indexOfUserPortNodes >= UserPortNodesCount())
                    return;

                if (m_UserPortNodeList[m_indexOfUserPortNodes] == null)
                    return;

                if (propertyName == null)
                    m_UserPortNodeList[m_indexOfUserPortNodes].InnerText = propertyValue;
                else
                {
                    XmlAttribute xmlAttr = m_UserPortNodeList[m_indexOfUserPortNodes].Attributes[propertyName];
                    if (xmlAttr == null)
                    {
                        xmlAttr = m_xmlDoc.CreateAttribute(propertyName);
                        m_UserPortNodeList[m_indexOfUserPortNodes].Attributes.Append(xmlAttr);
                    }
                    xmlAttr.Value = propertyValue;
                }
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error setting port property of the current user: " + e.Message);
            }
        }

        /// <summary>
        /// Returns "" for a past-end cursor, a missing attribute or a failure. It never returns
        /// null.
        /// </summary>
        public string GetUserPortProperty(string propertyName)
        {
            try
            {
                if (m_indexOfUserPortNodes >= UserPortNodesCount())
                    return "";

                if (m_UserPortNodeList[m_indexOfUserPortNodes] == null)
                    return "";

                XmlNode xmlAttr;
                if (propertyName == null)
                    xmlAttr = m_UserPortNodeList[m_indexOfUserPortNodes];
                else
                    xmlAttr = m_UserPortNodeList[m_indexOfUserPortNodes].Attributes[propertyName];

                if (xmlAttr == null)
                    return "";

                return xmlAttr.InnerText;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error getting port property of the current user: " + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Needs a current user and refuses a duplicate id. It creates the Ports container on first
        /// use, appends a Port with the id attribute, and moves the port cursor to the new last
        /// position.
        /// </summary>
        public bool AddNewUserPort(string portId)
        {
            try
            {
                if (m_userNodeList[m_indexOfUserNodes] == null)
                    return false;

                // Check if exists
                if (m_userNodeList[m_indexOfUserNodes].SelectSingleNode(@"Ports/Port" +
                    "[@id=\"" + portId + "\"]") != null)
                    return false;

                if (m_userNodeList[m_indexOfUserNodes].SelectSingleNode(@"Ports") == null)
                {
                    XmlElement portsElements = m_xmlDoc.CreateElement(@"Ports");
                    m_userNodeList[m_indexOfUserNodes].AppendChild(portsElements);
                }

                XmlElement xmlElem = m_xmlDoc.CreateElement(@"Port");
                XmlAttribute xmlAttr = m_xmlDoc.CreateAttribute("id");
                xmlAttr.Value = portId;
                xmlElem.Attributes.Append(xmlAttr);

                m_userNodeList[m_indexOfUserNodes].SelectSingleNode(@"Ports").AppendChild(xmlElem);

                m_indexOfUserPortNodes = UserPortNodesCount() - 1;
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error adding new port {0} to the current user: " + e.Message, portId);
                return false;
            }
        }
        
        /// <summary>
        /// Deletes the Port with the given id from the current user and leaves the port cursor as
        /// it was.
        /// </summary>
        public bool RemoveUserPort(string portId)
        {
            try
            {
                if (m_userNodeList[m_indexOfUserNodes] == null)
                    return false;

                XmlNode portNode = m_userNodeList[m_indexOfUserNodes].SelectSingleNode(
                    @"Ports/Port[@id=""" + portId + @"""]");
                if (portNode == null)
                    return false;

                portNode.ParentNode.RemoveChild(portNode);
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error removing port {0} from the current user: " + e.Message,
                    portId);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the cache if needed and returns the first entry, resetting the device index. It
        /// returns null when the user has no devices or there is no current user.
        /// </summary>
        public PolicySettingsDeviceEntry GetFirstUserDevice()
        {
            try
            {
                if (deviceListModified || lastDeviceUser != m_userNodeList[m_indexOfUserNodes].Attributes["name"].Value)
                    UpdateDeviceList();
                
                if (m_devicesList.Count < 1)
                    return null;

                m_indexOfUserDeviceNodes = 0;
                return m_devicesList[0];
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error retreiving the first device of the current user: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// When the cache is rebuilt here, the index is not reset, so the walk carries on from the
        /// old position in the new list. GetFirstUserDevice restarts it.
        /// </summary>
        public PolicySettingsDeviceEntry GetNextUserDevice()
        {
            try
            {
                if (deviceListModified || lastDeviceUser != m_userNodeList[m_indexOfUserNodes].Attributes["name"].Value)
                    UpdateDeviceList();

                if (++m_indexOfUserDeviceNodes >= m_devicesList.Count)
                    return null;

                return m_devicesList[m_indexOfUserDeviceNodes];
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error getting the next device of the current user: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Makes deviceIndex the device position after any cache rebuild and returns that entry. An
        /// index at or past the count returns null.
        /// </summary>
        public PolicySettingsDeviceEntry GetUserDevice(int deviceIndex)
        {
            try
            {
                if (deviceListModified || lastDeviceUser != m_userNodeList[m_indexOfUserNodes].Attributes["name"].Value)
                    UpdateDeviceList();
                
                if (deviceIndex >= m_devicesList.Count)
                    return null;

                m_indexOfUserDeviceNodes = deviceIndex;
                return m_devicesList[m_indexOfUserDeviceNodes];
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error moving to the device {0} of the current user: " + e.Message,
                    deviceIndex.ToString());
                return null;
            }
        }

        /// <summary>
        /// The two predicates act as an AND on vendorID and originalDeviceID. The id of the first
        /// match is returned, and "" means no match, no current user or an error.
        /// </summary>
        public string DeviceExists(string vendorId, string originalId)
        {
            try
            {
                if (m_userNodeList[m_indexOfUserNodes] == null)
                    return "";

                // Check if exists
                XmlNode hardwareNode = m_userNodeList[m_indexOfUserNodes].SelectSingleNode(
                    @"Devices/Device[@vendorID=""" + vendorId + @"""][@originalDeviceID=""" +
                    originalId + @"""]");
                if (hardwareNode != null)
                    return hardwareNode.Attributes["id"].Value;

                return "";
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error determining whether device exists: " + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Looks the device up by its id attribute only; the serial is ignored.
        /// </summary>
        public bool DeviceExists(string deviceId)
        {
            try
            {
                if (m_userNodeList[m_indexOfUserNodes] == null)
                    return false;

                // Check if exists
                XmlNode hardwareNode = m_userNodeList[m_indexOfUserNodes].SelectSingleNode(
                    @"Devices/Device[@id=""" + deviceId + @"""]");
                if (hardwareNode != null)
                    return true;

                return false;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error determining whether device {0} exists: " + e.Message,
                  deviceId);
                return false;
            }
        }

        /// <summary>
        /// Duplicates are detected by id alone, so serial plays no part in the check. The Devices
        /// container is created on first use, the entry's fields are written as attributes, and
        /// integers are written through ToString so that UpdateDeviceList can parse them back.
        /// </summary>
        public bool AddNewUserDevice(PolicySettingsDeviceEntry device)
        {
            try
            {
                if (m_userNodeList[m_indexOfUserNodes] == null)
                    return false;

                if (m_userNodeList[m_indexOfUserNodes].SelectSingleNode(@"Devices/Device" +
                    "[@id=\"" + device.DeviceId + "\"]") != null)
                    return false;

                if (m_userNodeList[m_indexOfUserNodes].SelectSingleNode(@"Devices") == null)
                {
                    XmlElement devicesElements = m_xmlDoc.CreateElement(@"Devices");
                    m_userNodeList[m_indexOfUserNodes].AppendChild(devicesElements);
                }

                XmlElement xmlElem = m_xmlDoc.CreateElement(@"Device");
                XmlAttribute xmlAttr = m_xmlDoc.CreateAttribute("id");
                xmlAttr.Value = device.DeviceId;
                xmlElem.Attributes.Append(xmlAttr);

                xmlAttr = m_xmlDoc.CreateAttribute("priority");
                xmlAttr.Value = device.Priority.ToString();
                xmlElem.Attributes.Append(xmlAttr);

                xmlAttr = m_xmlDoc.CreateAttribute("description");
                xmlAttr.Value = device.DeviceDescr;
                xmlElem.Attributes.Append(xmlAttr);

                xmlAttr = m_xmlDoc.CreateAttribute("vendorID");
                xmlAttr.Value = device.VendorId;
                xmlElem.Attributes.Append(xmlAttr);

                xmlAttr = m_xmlDoc.CreateAttribute("originalDeviceID");
                xmlAttr.Value = device.OriginalDeviceId;
                xmlElem.Attributes.Append(xmlAttr);

                xmlAttr = m_xmlDoc.CreateAttribute("serial");
                xmlAttr.Value = device.Serial;
                xmlElem.Attributes.Append(xmlAttr);

                xmlAttr = m_xmlDoc.CreateAttribute("hardwareID");
                xmlAttr.Value = device.HardwareId;
                xmlElem.Attributes.Append(xmlAttr);

                xmlAttr = m_xmlDoc.CreateAttribute("deviceCategory");
                xmlAttr.Value = device.DeviceCategory.ToString();
                xmlElem.Attributes.Append(xmlAttr);

                xmlAttr = m_xmlDoc.CreateAttribute("readAccess");
                xmlAttr.Value = device.ReadAccess.ToString();
                xmlElem.Attributes.Append(xmlAttr);

                xmlAttr = m_xmlDoc.CreateAttribute("writeAccess");
                xmlAttr.Value = device.WriteAccess.ToString();
                xmlElem.Attributes.Append(xmlAttr);

                // Each ';'-separated piece becomes its own Port child element. For example,
                // "p1;p2" gives two Port elements, and an empty string gives one empty Port.
                string[] ports = device.DevicePorts.Split(';');
                foreach (string portStr in ports)
                {
                    XmlElement xmlChildElem = m_xmlDoc.CreateElement(@"Port");
                    xmlChildElem.InnerText = portStr;
                    xmlElem.AppendChild(xmlChildElem);
                }

                m_userNodeList[m_indexOfUserNodes].SelectSingleNode(@"Devices").AppendChild(xmlElem);

                // Forces the next device read to rebuild the cache, so it includes this device.
                deviceListModified = true;
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error adding new device {0} to the current user " + e.Message,
                    device.DeviceId);
                return false;
            }
        }
        
        /// <summary>
        /// The device is matched on both id and serial. Only priority, readAccess and writeAccess
        /// are rewritten; the description, vendor, hardware ids, category and ports stay as stored.
        /// A match missing one of these three attributes throws and returns false.
        /// </summary>
        public bool UpdateUserDevice(PolicySettingsDeviceEntry device)
        {
            try
            {
                if (m_userNodeList[m_indexOfUserNodes] == null)
                    return false;

                // Check if hardware exists
                XmlNode hardwareNode = m_userNodeList[m_indexOfUserNodes].SelectSingleNode(
                    @"Devices/Device[@id=""" + device.DeviceId + @""" and @serial=""" +
                    device.Serial + @"""]");
                if (hardwareNode == null)
                {
                    LANDETROLog.LogError("Device {0} does not exist!", device.DeviceId);
                    return false;
                }
                hardwareNode.Attributes["priority"].Value = device.Priority.ToString();
                hardwareNode.Attributes["readAccess"].Value = device.ReadAccess.ToString();
                hardwareNode.Attributes["writeAccess"].Value = device.WriteAccess.ToString();

                deviceListModified = true;
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error adding new device {0} to the current user " + e.Message,
                    device.DeviceId);
                return false;
            }
        }

        /// <summary>
        /// Deletes the current user's device whose id matches and whose serial attribute equals the
        /// joined serials exactly. The device cache is then marked stale.
        /// </summary>
        public bool RemoveUserDevice(string deviceId, List<string> serials)
        {
            try
            {
                if (m_userNodeList[m_indexOfUserNodes] == null)
                    return false;

                // Joins with ';' and no trailing separator. For example, ["s1","s2"] gives
                // "s1;s2", and an empty list gives "", which matches only an empty serial
                // attribute.
                string joinedSerial = "";
                for (int i = 0; i < serials.Count; i++)
                {
                    if (i != 0)
                        joinedSerial += ";";
                    joinedSerial += serials[i];
                }

                // Check if exists
                string aux = "Devices / Device[@id =\"" + deviceId + "\" and @serial=\""+
                    joinedSerial + "\"]";
                XmlNode deviceNode = m_userNodeList[m_indexOfUserNodes].SelectSingleNode(aux);
                if (deviceNode == null)
                    return false;

                deviceNode.ParentNode.RemoveChild(deviceNode);

                deviceListModified = true;
                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error removing device {0} from the current user: " + e.Message,
                    deviceId);
                return false;
            }
        }

        /// <summary>
        /// Clears the cache and rebuilds it from the current user's Devices/Device elements. Every
        /// listed attribute must exist, and the four numeric ones must parse as int. Otherwise the
        /// exception stops the rebuild midway, leaving a partly filled list with the flag still
        /// set, so the next read tries again.
        /// </summary>
        private void UpdateDeviceList()
        {
            try
            {
                m_devicesList.Clear();

                XmlNodeList deviceNodeList = m_userNodeList[m_indexOfUserNodes].SelectNodes(
                    @"Devices/Device");
                foreach (XmlNode deviceNode in deviceNodeList)
                {
                    PolicySettingsDeviceEntry device = new PolicySettingsDeviceEntry();

                    device.DeviceId = deviceNode.Attributes["id"].Value;
                    device.DeviceDescr = deviceNode.Attributes["description"].Value;
                    device.VendorId = deviceNode.Attributes["vendorID"].Value;
                    device.OriginalDeviceId = deviceNode.Attributes["originalDeviceID"].Value;
                    device.Serial = deviceNode.Attributes["serial"].Value;
                    device.HardwareId = deviceNode.Attributes["hardwareID"].Value;
                    device.DeviceCategory = int.Parse(deviceNode.Attributes["deviceCategory"].Value);
                    device.Priority = int.Parse(deviceNode.Attributes["priority"].Value);
                    device.ReadAccess = int.Parse(deviceNode.Attributes["readAccess"].Value);
                    device.WriteAccess = int.Parse(deviceNode.Attributes["writeAccess"].Value);

                    XmlNodeList portNodeList = deviceNode.SelectNodes("Port");
                    string portsStr = "";
                    // Joins Port texts with ';' and no trailing separator, the reverse of the
                    // split in AddNewUserDevice. For example, 3 ports give "a;b;c", because the
                    // separator is skipped once i equals the count.
                    int i = 0;
                    foreach (XmlNode portNode in portNodeList)
                    {
                        i++;
                        portsStr += portNode.InnerText;
                        if (portNodeList.Count != i)
                            portsStr += ";";
                    }
                    device.DevicePorts = portsStr;

                    m_devicesList.Add(device);
                }

                // Recorded only after every device loaded, so a failed rebuild never marks the
                // cache as current.
                lastDeviceUser = m_userNodeList[m_indexOfUserNodes].Attributes["name"].Value;
                deviceListModified = false;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error updating list from xml: " + e.Message);
            }
        }

        #region Volume encryption
        /// <summary>
        /// Writes the volume-encryption settings under Policy/VolumeEncryption. It ensures the
        /// element exists, sets six attributes from the settings' ToString values, and then
        /// rebuilds the Users and TravelerUsers lists from scratch. bRet collects any failure, but
        /// the method carries on, except that a failed user append ends that loop.
        /// </summary>
        public bool SetVolumeEncryptionSettings(PolicySettingsVolumeEncryptionSettings settings)
        {
            bool bRet = true;
            try
            {
                if (!SelectNode("VolumeEncryption"))
                {
                    // AddSubNode with an empty parent appends to Policy. The follow-up SelectNode
                    // makes the new element current, so the SetNodeProperty calls below write to
                    // it.
                    if (!AddSubNode("", "VolumeEncryption"))
                    {
                        bRet = false;
                        LANDETROLog.LogError(String.Format("GetVolumeEncryptionSettings >> Could not create node \"VolumeEncryption\""));
                    }
                    else
                        SelectNode("VolumeEncryption");
                }

                SetNodeProperty("enabled", settings.IsVolumeEncryptionEnabled.ToString());

                SetNodeProperty("operation", settings.Operation.ToString());

                SetNodeProperty("travelerOperation", settings.TravelerOperation.ToString());

                SetNodeProperty("securityEnabled", settings.IsPasswordSecurityEnabled.ToString());

                SetNodeProperty("encMethod", settings.EncryptionMethod.ToString());

                SetNodeProperty("pwdMinLen", settings.MinimumPasswordLength.ToString());

                // When Users is missing it is created and selected. When it exists, SelectNode has
                // just made it current, so the removal below drops every old entry before an empty
                // Users element takes its place. Without that, repeated calls would accumulate
                // duplicate users.
                if (!SelectNode("VolumeEncryption/Users"))
                {
                    if (!AddSubNode("VolumeEncryption", "Users"))
                    {
                        LANDETROLog.LogError(String.Format("GetVolumeEncryptionSettings >> Could not create node \"VolumeEncryption/Users\""));
                        bRet = false;
                    }
                    else
                        SelectNode("VolumeEncryption/Users");
                }
                else
                {
                    m_currNode.ParentNode.RemoveChild(m_currNode);
                    if (!AddSubNode("VolumeEncryption", "Users"))
                    {
                        LANDETROLog.LogError(String.Format("GetVolumeEncryptionSettings >> Could not create node \"VolumeEncryption/Users\""));
                        bRet = false;
                    }
                    else
                        SelectNode("VolumeEncryption/Users");
                }

                // Users is the current node here, so each AddSubNode points the sub-node cursor at
                // the User it just appended. SetSubNodeProperty then writes name and sid onto that
                // new element.
                foreach (PolicySettingsVolumeEncryptionSettingsUser user in settings.Users)
                {
                    if (!AddSubNode("VolumeEncryption/Users", "User"))
                    {
                        bRet = false;
                        LANDETROLog.LogError(String.Format("GetVolumeEncryptionSettings >> Could not create node \"VolumeEncryption/Users/User[@name=\"{0}\"]\"", user.Name));
                        break;
                    }
                    SetSubNodeProperty("name", user.Name);
                    SetSubNodeProperty("sid", user.SID);
                }

                // Same replace-then-recreate pattern as Users, so the traveler list holds only the
                // entries passed in this call.
                if (!SelectNode("VolumeEncryption/TravelerUsers"))
                {
                    if (!AddSubNode("VolumeEncryption", "TravelerUsers"))
                    {
                        LANDETROLog.LogError(String.Format("GetVolumeEncryptionSettings >> Could not create node \"VolumeEncryption/TravelerUsers\""));
                        bRet = false;
                    }
                    else
                        SelectNode("VolumeEncryption/TravelerUsers");
                }
                else
                {
                    m_currNode.ParentNode.RemoveChild(m_currNode);
                    if (!AddSubNode("VolumeEncryption", "TravelerUsers"))
                    {
                        LANDETROLog.LogError(String.Format("GetVolumeEncryptionSettings >> Could not create node \"VolumeEncryption/TravelerUsers\""));
                        bRet = false;
                    }
                    else
                        SelectNode("VolumeEncryption/TravelerUsers");
                }

                // TravelerUsers is now the selected node, so each new User is the one that
                // SetSubNodeProperty fills.
                foreach (PolicySettingsVolumeEncryptionSettingsUser user in settings.TravelerUsers)
                {
                    if (!AddSubNode("VolumeEncryption/TravelerUsers", "User"))
                    {
                        bRet = false;
                        LANDETROLog.LogError(String.Format("GetVolumeEncryptionSettings >> Could not create node \"VolumeEncryption/TravelerUsers/User[@name=\"{0}\"]\"", user.Name));
                        break;
                    }
                    SetSubNodeProperty("name", user.Name);
                    SetSubNodeProperty("sid", user.SID);
                }
            }
            catch (Exception e)
            {
                bRet = false;
                LANDETROLog.LogError(String.Format("GetVolumeEncryptionSettings >> {0}", e.Message));
            }
            return bRet;
        }
        #endregion

        /// <summary>
        /// Writes the current tree to the caller's stream, with XmlDocument taking the encoding
        /// from the declaration (UTF-8). A write failure is logged and returns false.
        /// </summary>
        public bool Save(Stream outStream)
        {
            try
            {
                m_xmlDoc.Save(outStream);

                return true;
            }
            catch (Exception e)
            {
                LANDETROLog.LogError("Error saving xml: " + e.Message);
                return false;
            }
        }
    }
}
