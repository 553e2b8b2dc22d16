using System;
using System.Xml;
using System.Xml.XPath;
using System.Text;
using System.Collections.Generic;

namespace Rennovio.Cams.Core
{
    public class CamsXmlFile
    {
        protected XmlDocument xmlDoc = new XmlDocument();
        protected string xmlFileName;
        protected XPathNavigator navigator;
        protected string rootName;

        public string RootName
        {
            get { return rootName; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public bool IsValid { set; get; }

        /// <summary>
        /// Gets the name of the xml file.
        /// </summary>
        /// <value>The name of the xml file.</value>
        public string XmlFileName
        {
            get { return xmlFileName; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CamsXmlFile"/> class.
        /// </summary>
        /// <param name="xmlFile">The xml name.</param>
        /// <param name="rootName">Name of the root.</param>
        public CamsXmlFile(string xmlFile, string rootName)
        {
            // The instance stays invalid until Initialize loads the file, and the file is not read
            // here.
            IsValid = false;
            this.rootName = rootName;
            xmlFileName = xmlFile;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <returns></returns>
        public bool Initialize()
        {
            // Any failure, whether a missing file, unreadable XML or a malformed document, returns
            // false and leaves IsValid false and the navigator null, so callers must check the
            // result before using the other members.
            try
            {
                XmlReaderSettings xmlSettings = new XmlReaderSettings();
                xmlSettings.ValidationType = ValidationType.None;
                XmlReader xmlReader = XmlReader.Create(xmlFileName, xmlSettings);

                //Xml Fileを読み込み...
                xmlDoc.Load(xmlReader);

                //Xml Documentのナビゲート用に使うNavigator
                navigator = xmlDoc.CreateNavigator();

                //Xml Reader/ストリームを開じる
                xmlReader.Close();

                IsValid = true;
                return IsValid;
            }
            //> error handler
            catch
            {
                return false;
            }
        } // initialize

        /// <summary>
        /// Saves the specified file storage.
        /// </summary>
        /// <param name="backup">if set to <c>true</c> [backup].</param>
        /// <returns></returns>
        public void Save(bool backup)
        {
            // The bool result of the full overload is discarded here, so a failed write goes
            // unreported to the caller.
            this.Save(XmlFileName, Encoding.UTF8, backup);
        }

        public void Save(string fileName)
        {
            // Saving under an explicit name always makes a backup first.
            this.Save(fileName, Encoding.UTF8, true);
        }
        /// <summary>
        /// Saves the specified file name.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="encoding">The encoding.</param>
        /// <param name="backup">if set to <c>true</c> [backup].</param>
        /// <returns></returns>
        public bool Save(string fileName, Encoding encoding, bool backup)
        {
            //バックアップ作りたい場合
            if (backup)
            {
                try
                {
                    // The backup goes beside the target with ".bak" appended, so "settings.xml"
                    // becomes "settings.xml.bak", and an earlier backup is overwritten. A failed
                    // copy, such as on the very first save when no file exists yet, is ignored so
                    // the save still goes ahead.
                    System.IO.File.Copy(fileName, fileName + ".bak", true);
                }
                catch (Exception)
                {
                }
            }

            try
            {
                // XmlTextWriter creates the file or overwrites it. Any failure to open or write
                // returns false instead of throwing.
                using (XmlTextWriter xmlWriter = new XmlTextWriter(fileName, encoding))
                {
                    xmlDoc.Save(xmlWriter);
                    xmlWriter.Flush();
                    xmlWriter.Close();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Gets the property by Xpath.
        /// </summary>
        /// <typeparam name="T">generic type</typeparam>
        /// <param name="xpath">The xpath string.</param>
        /// <returns>instance of the T type.</returns>
        public T GetPropertyByXPath<T>(string xpath)
        {
            T value;
            this.GetPropertyByXPath<T>(xpath, out value);
            return value;
        }

        /// <summary>
        /// Gets the property by Xpath.
        /// </summary>
        /// <typeparam name="T">generic type</typeparam>
        /// <param name="name">The xpath string.</param>
        /// <param name="value">The value to out.</param>
        /// <returns>Boolean.</returns>
        public bool GetPropertyByXPath<T>(string name, out T value)
        {
            // Every public accessor locks on the navigator, which stays null until Initialize
            // succeeds, so calling any of them before a successful Initialize throws at the lock
            // rather than returning false.
            lock (navigator)
            {
                //指定のパスを見つける
                XPathExpression expression = navigator.Compile(name);
                XPathNavigator node = navigator.SelectSingleNode(expression);

                //指定のパスと名前のノードを見つけた場合は、その値を返す
                try
                {
                    //<xxx>***</xxx>の部分
                    if (node != null)
                        value = (T)node.ValueAs(typeof(T));
                    else
                    {
                        value = default(T);
                        //存在しないパスを指定しているケースが出てくる可能性あり
                        return false;
                    }
                    return true;

                }
                catch (Exception)
                {
                    value = default(T);
                    return false;
                }
            }
        } //GetPropertyByXpath

        /// <summary>
        /// Gets the node by Xpath.
        /// </summary>
        /// <param name="path">The path string.</param>
        /// <returns>XmlNode</returns>
        /// <remarks>Gets the node by Xpath</remarks>
        public XmlNode GetNodeByXPath(string path)
        {
            //指定のパスを見つける
            lock (navigator)
            {
                // Without a match this returns null instead of throwing, and with several matches
                // only the first one is returned.
                XmlNodeList nlist = xmlDoc.SelectNodes(path);
                if (nlist.Count > 0)
                    return nlist.Item(0);
                return null;
            }
        }

        /// <summary>
        /// Gets the nodes by Xpath.
        /// </summary>
        /// <param name="path">The path string.</param>
        /// <returns>XmlNodeList</returns>
        /// <remarks>Gets the nodes by Xpath.</remarks>
        public XmlNodeList GetNodesByXPath(string path)
        {
            //指定のパスを見つける
            lock (navigator)
            {
                XmlNodeList nlist = xmlDoc.SelectNodes(path);
                // An empty match gives null rather than an empty list, so callers must check for
                // null before iterating.
                if (nlist.Count > 0)
                    return nlist;
                else return null;
            }
        }

        /// <summary>
        /// Gets the property by Xpath.
        /// </summary>
        /// <param name="xpath">The Xpath string.</param>
        /// <param name="nsUri">The namespace URI.</param>
        /// <param name="attributeName">The attributes.</param>
        /// <returns>instance of the T type.</returns>
        public T GetPropertyAttributeByXPath<T>(string xpath, string nsUri, string attributeName)
        {
            T value;
            this.GetPropertyAttributeByXPath<T>(xpath, nsUri, attributeName, out value);
            return value;
        } //GetPropertyAttributeByXPath


        public bool GetPropertyAttributeByXPath<T>(string xpath, string nsUri, string attributeName, out T result)
        {
            lock (navigator)
            {
                //指定のパスを見つける
                XPathExpression expression = navigator.Compile(xpath);
                XPathNavigator node = navigator.SelectSingleNode(expression);

                //指定のパスと名前のノードを見つけた場合は、その値を返す
                try
                {
                    //属性の部分
                    if (node != null)
                    {
                        // An empty nsUri matches attributes without a namespace, which is what all
                        // the module-based GetAttribute overloads pass.
                        if (node.MoveToAttribute(attributeName, nsUri))
                        {
                            result = (T)node.ValueAs(typeof(T));
                            return true;
                        } //if
                        else
                        {
                            result = default(T);
                            return false;
                        } //else
                    } //if
                    else
                    {
                        result = default(T);
                        return false;
                    } //else
                }
                catch (Exception)
                {
                    result = default(T);
                    return false;
                }
            }
        } //GetPropertyAttributeByXPath

        /// <summary>
        /// Sets the specified XPath expression.
        /// </summary>
        /// <typeparam name="T">sets the generic type</typeparam>
        /// <param name="xpath">The XPath expression.</param>
        /// <param name="value">The value to set.</param>
        /// <returns>false if the node is not found or <paramref name="xpath"/> throws an error</returns>
        /// <remarks>
        /// <example>xpath = "/pom/document"</example>
        /// </remarks>
        public bool SetPropertyByXPath<T>(string xpath, T value)   // 属性だけではなく、Node値も編集できるように
        {
            //任意のパスへの操作は同時にしない
            lock (navigator)
            {
                // Here the compile step sits inside the try block, so unlike the getters, a
                // malformed XPath returns false instead of throwing.
                try
                {
                    //指定のパスを見つける
                    XPathExpression expression = navigator.Compile(xpath);
                    XPathNavigator node = navigator.SelectSingleNode(expression);

                    if (node != null)
                        node.SetTypedValue(value);
                    else
                        return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        } //SetPropertyByXPath

        /// <summary>
        /// Sets the property by Xpath.
        /// </summary>
        /// <typeparam name="T">a generic type to set</typeparam>
        /// <param name="xpath">The XPath expression.</param>
        /// <param name="nsUri">The namespace URI.</param>
        /// <param name="attributeName">The attribute's name.</param>
        /// <param name="value">The value to set.</param>
        /// <returns>If there is a problem, returns <b>"false"</b>; if everything is ok..., <b>"true"</b> string value.</returns>
        public bool SetPropertyAttributeByXPath<T>(string xpath, string nsUri, string attributeName, T value)
        {
            //任意のパスへの操作は同時にしない
            lock (navigator)
            {
                //指定のパスを見つける
                XPathExpression expression = navigator.Compile(xpath);
                XPathNavigator node = navigator.SelectSingleNode(expression);

                try
                {
                    if (node != null)
                    {
                        //属性の部分に値を設定
                        if (node.MoveToAttribute(attributeName, nsUri))
                        {
                            node.SetTypedValue(value);
                            return true;
                        }
                        else
                            return false;
                    } //if
                    else
                    {
                        return false;
                    } //else
                }
                catch (Exception)
                {
                    return false;
                }
            }
        } //SetPropertyAttributeByXPath

        /// <summary>
        /// Remove the node with Property by Xpath.
        /// </summary>
        /// <param name="xpath">The Xpath string.</param>
        /// <returns>If there is a problem, returns <b>"false"</b>; if everything is ok..., <b>"true"</b> string value.</returns>
        public bool RemoveSingleProperty(string xpath)
        {
            //任意のパスへの操作は同時にしない
            lock (navigator)
            {
                //指定のパスを見つける
                XPathExpression expression = navigator.Compile(xpath);
                XPathNavigator node = navigator.SelectSingleNode(expression);
                try
                {
                    //null でないことを確認してから削除...
                    if (node != null)
                    {
                        try
                        {
                            node.DeleteSelf();
                            return true;
                        }
                        catch
                        {
                            return false;
                        }
                    } //if
                    else
                    {
                        return false;
                    } //else
                }
                catch (Exception)
                {
                    return false;
                }
            } // lock
        } //RemoveSingleProperty


        /// <summary>
        /// Removes the property range.
        /// </summary>
        /// <param name="parentXPath">The parent X path.</param>
        /// <param name="childNodeName">Name of the child node.</param>
        /// <param name="ns">The namespace.</param>
        /// <param name="minId">The min id.</param>
        /// <param name="maxId">The max id.</param>
        public void RemovePropertyRange(string parentXPath, string childNodeName, string ns, int minId, int maxId)
        {
            //任意のパスへの操作は同時にしない
            lock (navigator)
            {
                // For example, parentXPath "/Config/Camera/Items", childNodeName "Item" and minId
                // 3 give "/Config/Camera/Items/Item[@id=3]". The ns argument is never used in
                // these paths.
                string StartRecordXPath = string.Format("{0}/{1}[@id={2}]", parentXPath, childNodeName, minId);
                string EndRecordXPath = string.Format("{0}/{1}[@id={2}]", parentXPath, childNodeName, maxId);

                // If either id is missing, the selected node is null and MoveTo or DeleteRange
                // throws. That error, like any other here, is rethrown as an RennovioException that
                // names only the parent path.
                try
                {
                    //指定のパスを見つける
                    XPathExpression StartRecordExpression = navigator.Compile(StartRecordXPath);
                    XPathNavigator StartRecordNode = navigator.SelectSingleNode(StartRecordExpression);
                    XPathExpression EndRecordExpression = navigator.Compile(EndRecordXPath);
                    XPathNavigator EndRecordNode = navigator.SelectSingleNode(EndRecordExpression);
                    // This moves the shared navigator itself away from the root and leaves it
                    // there. Later absolute paths still start at the document root, but a relative
                    // path would resolve from wherever this call left it.
                    navigator.MoveTo(StartRecordNode);
                    // DeleteRange removes the start node, the end node and every sibling between
                    // them in document order. For example, minId 3 and maxId 5 remove item[@id=3]
                    // through item[@id=5], together with any sibling in between whatever its id.
                    navigator.DeleteRange(EndRecordNode);
                }
                catch
                {
                    throw new Common.Core.RennovioException(string.Format("Error occured when deleting elements for xpath: {0}", parentXPath));
                }
            } // lock
        } //RemovePropertyRange

        //========================================================
        //>add element
        //========================================================
        /// <summary>
        /// Adds the property by xpath.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parentXPath">The parent X path.</param>
        /// <param name="elementName">Name of the element.</param>
        /// <param name="elementValue">The element value.</param>
        /// <param name="prefix">The prefix.</param>
        /// <param name="nsUri">The namespace URI.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The attribute value.</param>
        public void AddPropertyByXPath<T>(string parentXPath, string elementName, T elementValue, string prefix, string nsUri, string attributeName, string attributeValue)
        {
            //任意のパスへの操作は同時にしない
            lock (navigator)
            {
                try
                {
                    //指定のパスを見つける
                    XPathExpression parent = navigator.Compile(parentXPath);
                    // A parent path that matches nothing gives null here, and the
                    // NullReferenceException on the next line comes out of this method as an
                    // RennovioException.
                    XPathNavigator parentNode = navigator.SelectSingleNode(parent);
                    // The element is first created with ToString text and then re-selected so that
                    // SetTypedValue can rewrite it in XML form. For example, a bool is first
                    // written as "True" and then as "true".
                    parentNode.AppendChildElement(prefix, elementName, nsUri, elementValue.ToString());
                    XPathExpression newnode = navigator.Compile(parentXPath + "/" + elementName);
                    // SelectSingleNode returns the first element with this name under the parent
                    // in document order; its last sibling is the element just appended.
                    XPathNavigator nn = navigator.SelectSingleNode(newnode);
                    while (nn.MoveToNext())
                    {
                    }
                    nn.SetTypedValue(elementValue);
                    // An attribute is added only when attributeName is non-empty, so passing an
                    // empty name adds just the element.
                    if (!string.IsNullOrEmpty(attributeName))
                        nn.CreateAttribute(prefix, attributeName, nsUri, attributeValue);
                    
                }
                catch
                {
                    throw new Common.Core.RennovioException(string.Format("Error adding element.", parentXPath));
                }
            } // lock
        } //AddPropertyByXPath

        /// <summary>
        /// Gets the property dictionary.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="arrayName">Name of the array.</param>
        /// <param name="arrayElement">The array element.</param>
        /// <param name="index">The index.</param>
        /// <param name="dictionary">The dictionary.</param>
        public void GetPropertyDictionary(string module, string arrayName, string arrayElement, int index, ref Dictionary<string, object> dictionary)
        {
            // This method takes no lock, unlike the XPath accessors. With rootName "Config",
            // module "Camera", arrayName "Items", arrayElement "Item" and index 2, the path is
            // "/Config/Camera/Items/Item[@id=2]".
            string path = String.Format("/{0}/{1}/{2}/{3}[@id={4}]", rootName, module, arrayName, arrayElement, index);
            XPathExpression parent = navigator.Compile(path);
            XPathNavigator parentNav = navigator.SelectSingleNode(parent);
            // A missing entry leaves the dictionary untouched, so no keys are added.
            if (parentNav != null)
            {
                XPathNodeIterator childElements = parentNav.SelectChildren(XPathNodeType.Element);
                while (childElements.MoveNext())
                {
                    // Without schema information, each child's typed value arrives as its text
                    // string.
                    object val = childElements.Current.TypedValue;
                    // Keys are element names. An existing key is overwritten, and with repeated
                    // child names the last one in document order wins.
                    dictionary[childElements.Current.Name] = val;
                }
            }
        }

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="module">The module.</param>
        /// <param name="property">The property.</param>
        /// <returns></returns>
        public T GetProperty<T>(string module, string property)
        {
            string path = String.Format("/{0}/{1}/{2}", rootName, module, property);
            // A missing node or an unconvertible value silently yields default(T), so a stored
            // zero or false cannot be told apart from an absent one. The out overload below
            // reports the difference.
            return GetPropertyByXPath<T>(path);
        }
        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="module">The module.</param>
        /// <param name="property">The property.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public T GetProperty<T>(string module, string property, T defaultValue)
        {
            T val;
            // The default is returned both when the node is missing and when its text cannot be
            // converted to T. That tells these cases apart from a stored value equal to
            // default(T).
            if (!GetProperty(module, property, out val))
                return defaultValue;
            return val;
        }
        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="module">The module.</param>
        /// <param name="property">The property.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public bool GetProperty<T>(string module, string property, out T value)
        {
            string path = String.Format("/{0}/{1}/{2}", rootName, module, property);
            return GetPropertyByXPath(path, out value);
        }


        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="module">The module.</param>
        /// <param name="arrayName">Name of the array.</param>
        /// <param name="arrayElement">The array element.</param>
        /// <param name="arrayItem">The array item.</param>
        /// <param name="index">The index.</param>
        /// <returns>instance of the T type</returns>
        public T GetProperty<T>(string module, string arrayName, string arrayElement, string arrayItem, int index)
        {
            // For example, module "Camera", arrayName "Items", arrayElement "Item", index 2 and
            // arrayItem "Name" give "/Config/Camera/Items/Item[@id=2]/Name" when rootName is
            // "Config".
            string path = String.Format("/{0}/{1}/{2}/{3}[@id={4}]/{5}", rootName, module, arrayName, arrayElement, index, arrayItem);
            return GetPropertyByXPath<T>(path);
        }
        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="module">The module.</param>
        /// <param name="arrayName">Name of the array.</param>
        /// <param name="arrayElement">The array element.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public T GetProperty<T>(string module, string arrayName, string arrayElement, int index)
        {
            string path = String.Format("/{0}/{1}/{2}/{3}[@id={4}]", rootName, module, arrayName, arrayElement, index);
            return GetPropertyByXPath<T>(path);
        }

        /// <summary>
        /// Gets the property by given xml file 
        /// </summary>
        /// <typeparam name="T">a generic type</typeparam>
        /// <param name="module">module category</param>
        /// <param name="arrayName">nodes name</param>
        /// <param name="arrayElement">element name</param>
        /// <param name="arrayItem">array element's item name</param>
        /// <param name="index">the index of file</param>
        /// <param name="prop">out the value</param>
        /// <returns>if fails when loading, returns <b>"false"</b>; if everything is ok..., <b>"true"</b> string value.</returns>
        public bool GetProperty<T>(string module, string arrayName, string arrayElement, string arrayItem, int index, ref T prop)
        {
            string path = String.Format("/{0}/{1}/{2}/{3}[@id={4}]/{5}", rootName, module, arrayName, arrayElement, index, arrayItem);
            // Despite the ref parameter, prop is always overwritten, and it becomes default(T)
            // when the lookup fails.
            return GetPropertyByXPath(path, out prop);
        }

        /// <summary>
        /// gets the attribute is named...,
        /// </summary>
        /// <typeparam name="T">a type of generic</typeparam>
        /// <param name="module">module category</param>
        /// <param name="arrayName">nodes name</param>
        /// <param name="attribute">attribute name</param>
        /// <returns>attribute value</returns>
        public T GetAttribute<T>(string module, string arrayName, string attribute)
        {
            string path = String.Format("/{0}/{1}/{2}", rootName, module, arrayName);
            T val;
            // The success flag is ignored, so a missing node or attribute comes back as
            // default(T).
            GetPropertyAttributeByXPath(path, "", attribute, out val);
            return val;
        }
        /// <summary>
        /// gets the attribute is named...,
        /// </summary>
        /// <typeparam name="T">a type of generic</typeparam>
        /// <param name="module">module category</param>
        /// <param name="arrayName">nodes name</param>
        /// <param name="arrayElement">array element's name</param>
        /// <param name="attribute">attribute name</param>
        /// <returns>attribute value</returns>
        public T GetAttribute<T>(string module, string arrayName, string arrayElement, string attribute)
        {
            string path = String.Format("/{0}/{1}/{2}/{3}", rootName, module, arrayName, arrayElement);
            T val;
            GetPropertyAttributeByXPath(path, "", attribute, out val);
            return val;
        }
        /// <summary>
        /// gets the attribute is named...,
        /// </summary>
        /// <typeparam name="T">a type of generic</typeparam>
        /// <param name="module">module category</param>
        /// <param name="arrayName">nodes name</param>
        /// <param name="arrayElement">array element's name</param>
        /// <param name="index">the index of file</param>
        /// <param name="attribute">attribute name</param>
        /// <returns>attribute value</returns>
        public T GetAttribute<T>(string module, string arrayName, string arrayElement, int index, string attribute)
        {
            string path = String.Format("/{0}/{1}/{2}/{3}[@id={4}]", rootName, module, arrayName, arrayElement, index);
            T val;
            GetPropertyAttributeByXPath( path, "", attribute, out val);
            return val;
        }
        /// <summary>
        /// gets the attribute is named...,
        /// </summary>
        /// <typeparam name="T">a type of generic</typeparam>
        /// <param name="module">module category</param>
        /// <param name="level2">xml elements level2</param>
        /// <param name="level3">xml elements level3</param>
        /// <param name="level4">xml elements level4</param>
        /// <param name="index1">xml elements level1's index</param>
        /// <param name="attribute">attribute name</param>
        /// <returns>attribute value</returns>
        public T GetAttribute<T>(string module, string level2, string level3, string level4, int index1, string attribute)
        {
            string path = String.Format("/{0}/{1}/{2}/{3}/{4}[@id={5}]", rootName, module, level2, level3, level4, index1);
            T val;
            GetPropertyAttributeByXPath( path, "", attribute, out val);
            return val;
        }
        /// <summary>
        /// gets the attribute is named...,
        /// </summary>
        /// <typeparam name="T">a type of generic</typeparam>
        /// <param name="module">module category</param>
        /// <param name="level2">xml elements level2</param>
        /// <param name="level3">xml elements level3</param>
        /// <param name="index1">xml elements level3's index.</param>
        /// <param name="level4">xml elements level4</param>
        /// <param name="level5">xml elements level5</param>
        /// <param name="index2">xml elements level5's index</param>
        /// <param name="attribute">attribute name</param>
        /// <returns>attribute value</returns>
        public T GetAttribute<T>(string module, string level2, string level3, int index1, string level4, string level5, int index2, string attribute)
        {
            // Both indices are matched against id attributes, not positions. For example, index1 1
            // and index2 4 give ".../level3[@id=1]/level4/level5[@id=4]".
            string path = String.Format("/{0}/{1}/{2}/{3}[@id={4}]/{5}/{6}[@id={7}]", rootName, module, level2, level3, index1, level4, level5, index2);
            T val;
            GetPropertyAttributeByXPath(path, "", attribute, out val);
            return val;
        }
        /// <summary>
        /// gets the attribute is named...,
        /// </summary>
        /// <typeparam name="T">a type of generic</typeparam>
        /// <param name="module">module category</param>
        /// <param name="level2">xml elements level2</param>
        /// <param name="level3">xml elements level3</param>
        /// <param name="index1">xml elements level3's index.</param>
        /// <param name="level4">xml elements level4</param>
        /// <param name="attribute">attribute name</param>
        /// <returns>attribute value</returns>
        public T GetAttribute<T>(string module, string level2, string level3, int index1, string level4, string attribute)
        {
            string path = String.Format("/{0}/{1}/{2}/{3}[@id={4}]/{5}", rootName, module, level2, level3, index1, level4);
            T val;
            GetPropertyAttributeByXPath(path, "", attribute, out val);
            return val;
        }
        /// <summary>
        /// gets the property is named...,
        /// </summary>
        /// <typeparam name="T">a type of generic</typeparam>
        /// <param name="module">module category</param>
        /// <param name="level2">xml elements level2</param>
        /// <param name="level3">xml elements level3</param>
        /// <param name="index1">xml elements level3's index.</param>
        /// <param name="level4">xml elements level4</param>
        /// <param name="level5">xml elements level5</param>
        /// <param name="index2">xml elements level5's index</param>
        /// <param name="level6">xml elements level6</param>
        /// <returns></returns>
        public T GetProperty<T>(string module, string level2, string level3, int index1, string level4, string level5, int index2, string level6)
        {
            // As in the other overloads, a failed lookup comes back as default(T) with no error.
            string path = string.Format("/{0}/{1}/{2}/{3}[@id={4}]/{5}/{6}[@id={7}]/{8}", rootName, module, level2, level3, index1, level4, level5, index2, level6);
            T value;
            GetPropertyByXPath(path, out value);
            return value;
        }
        /// <summary>
        /// gets the property is named...,
        /// </summary>
        /// <typeparam name="T">a type of generic</typeparam>
        /// <param name="module">module category</param>
        /// <param name="level2">xml elements level2</param>
        /// <param name="level3">xml elements level3</param>
        /// <param name="level4">xml elements level4</param>
        /// <param name="index1">xml elements level3's index.</param>
        /// <param name="level5">xml elements level5</param>
        /// <param name="index2">xml elements level5's index</param>
        /// <returns></returns>
        public T GetProperty<T>(string module, string level2, string level3, string level4, int index1, string level5, int index2)
        {
            string path = string.Format("/{0}/{1}/{2}/{3}/{4}[@id={5}]/{6}[@id={7}]", rootName, module, level2, level3, level4, index1, level5, index2);
            T value;
            GetPropertyByXPath(path, out value);
            return value;
        }

        /// <summary>
        /// sets the property into target file.
        /// </summary>
        /// <typeparam name="T">a generic type to set</typeparam>
        /// <param name="module">module catery</param>
        /// <param name="arrayName">nodes name</param>
        /// <param name="arrayElement">array element name</param>
        /// <param name="index">the index value of the element</param>
        /// <param name="targetNodeName">target node name</param>
        /// <param name="value">the value to set, at the end...,</param>
        public void SetPropertyByName<T>(string module, string arrayName, string arrayElement, int index, string targetNodeName, T value)
        {
            string path = string.Format("/{0}/{1}/{2}/{3}[@id={4}]/{5}", rootName, module, arrayName, arrayElement, index, targetNodeName);
            // The result is discarded, so a missing target node is not created and the call fails
            // silently. Only the module-level overload adds missing nodes.
            SetPropertyByXPath(path, value);
        }

        /// <summary>
        /// sets the property named...,
        /// </summary>
        /// <typeparam name="T">the value's type to set</typeparam>
        /// <param name="module">module catery</param>
        /// <param name="arrayName">nodes name</param>
        /// <param name="targetNodeName">attribute name</param>
        /// <param name="value">attribute's value to set</param>
        public void SetPropertyAttributeByName<T>(string module, string arrayName, string targetNodeName, T value)
        {
            string path = string.Format("/{0}/{1}/{2}", rootName, module, arrayName);
            // The attribute must already exist on the element, because the setter never creates
            // attributes.
            SetPropertyAttributeByXPath(path, "", targetNodeName, value);
        }

        /// <summary>
        /// sets the property named...
        /// </summary>
        /// <typeparam name="T">the value's type to set</typeparam>
        /// <param name="module">module catery</param>
        /// <param name="arrayName">nodes name</param>
        /// <param name="arrayElement">array element name</param>
        /// <param name="index">the index value of the element</param>
        /// <param name="targetNodeName">attribute name</param>
        /// <param name="value">attribute's value to set</param>
        public void SetPropertyAttributeByName<T>(string module, string arrayName, string arrayElement, int index, string targetNodeName, T value)
        {
            string path = string.Format("/{0}/{1}/{2}/{3}[@id={4}]", rootName, module, arrayName, arrayElement, index);
            SetPropertyAttributeByXPath(path, "", targetNodeName, value);
        }

        /// <summary>
        /// sets the property named...
        /// </summary>
        /// <typeparam name="T">the value's type to set</typeparam>
        /// <param name="module">module catery</param>
        /// <param name="propertyName">property name</param>
        /// <param name="value">the value to set</param>
        /// <returns></returns>
        public bool SetPropertyByName<T>(string module, string propertyName, T value)
        {
            string path = string.Format("/{0}/{1}/{2}", rootName, module, propertyName);
            // This acts as an upsert. If the node is missing, or setting it fails, a new element
            // is appended under /root/module. That module element must already exist, or the add
            // throws and this method returns false.
            if (!SetPropertyByXPath(path, value))
            {
                try
                {
                    // The empty prefix, namespace and attribute name create a plain element with
                    // no namespace and no attribute.
                    AddPropertyByXPath<T>(string.Format("/{0}/{1}", rootName, module), propertyName, value, string.Empty, string.Empty, string.Empty, string.Empty);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// sets the property named...
        /// </summary>
        /// <typeparam name="T">the value's type to set</typeparam>
        /// <param name="module">module catery</param>
        /// <param name="level2">xml elements level2</param>
        /// <param name="level3">xml elements level3</param>
        /// <param name="index1">xml elements level3's index.</param>
        /// <param name="level4">xml elements level4</param>
        /// <param name="level5">xml elements level5</param>
        /// <param name="index2">xml elements level5's index</param>
        /// <param name="level6">xml elements level6</param>
        /// <param name="value">the value to set</param>

        public void SetPropertyByName<T>(string module, string level2, string level3, int index1, string level4, string level5, int index2, string level6, T value)
        {
            string path = string.Format("/{0}/{1}/{2}/{3}[@id={4}]/{5}/{6}[@id={7}]/{8}", rootName, module, level2, level3, index1, level4, level5, index2, level6);
            // A missing node at this depth is not created, and the failure is not reported.
            SetPropertyByXPath(path, value);
        }
    }
}
