/*
 * Builds and reads the XML that carries a log message's parameters, keeping a typed LogParameter
 * list in step with one Parameters root element. The default constructor creates that root, and
 * each Add call appends one Parameter element and one list entry. XmlParameters returns the whole
 * document as text. The string constructor and Parse go the other way: they load such text and
 * rebuild the list, turning each element back into a value from its type name and its native
 * value, or its local value when no native value is present.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// Holding parameters for Log Messages
    /// </summary>
    public class LogParameters
    {
        #region Properties
        public LogCategory ServerLogCategory { get; set; }
        #endregion

        #region private
        /// <summary>
        /// With XmlResolver null, LoadXml never fetches external DTDs or entities. The same
        /// document is emptied and reused by Parse.
        /// </summary>
        XmlDocument xmlDoc = new XmlDocument { XmlResolver = null };

        ParameterNativeValue paramNativeValueResolver;

        Cams3ResourceManager resourceManager;
        #endregion

        #region Constructors
        public LogParameters()
        {
            resourceManager = Cams3ResourceManager.Instance();
            paramNativeValueResolver = new ParameterNativeValue(resourceManager.CurrentCulture);
            Parameters = new List<LogParameter>();
            
            var paramsNode = xmlDoc.CreateElement("Parameters");
            // InsertBefore with a null reference node appends, so the root becomes the document's
            // first child. Both Add overloads reach it through FirstChild.
            xmlDoc.InsertBefore(paramsNode, xmlDoc.DocumentElement);

            //DEFAULT: In aLog every message will be logged to general category
            ServerLogCategory = LogCategory.General;
        }

        /// <summary>
        /// Creates no root element, so XmlParameters returns an empty string until Parse loads a
        /// document.
        /// </summary>
        public LogParameters(bool empty)
        {
            resourceManager = Cams3ResourceManager.Instance();
            paramNativeValueResolver = new ParameterNativeValue(resourceManager.CurrentCulture);
            Parameters = new List<LogParameter>();
        }

        public LogParameters(string xmlParameters)
        {
            resourceManager = Cams3ResourceManager.Instance();
            paramNativeValueResolver = new ParameterNativeValue(resourceManager.CurrentCulture);
            Parameters = new List<LogParameter>();

            // Any load or extraction error is swallowed. Malformed text leaves Parameters empty,
            // and a failure partway keeps the parameters read before it.
            try
            {
                xmlDoc.LoadXml(xmlParameters);
                ExtractParametersFromXml();
            }
            catch (Exception )
            {
                ;
            }

            //DEFAULT: In aLog every message will be logged to general category
            ServerLogCategory = LogCategory.General;
        }

        #endregion


        /// <summary>
        /// Parse xml parameters for a log message
        /// </summary>
        public bool Parse(string xmlParameters)
        {
            try
            {
                // The list and the document are both cleared first so old parameters never mix
                // with new ones. On failure they stay cleared or partly filled, and false is
                // returned.
                Parameters.Clear();
                if(xmlDoc != null)
                    xmlDoc.RemoveAll();
                xmlDoc.LoadXml(xmlParameters);
                ExtractParametersFromXml();

                //DEFAULT: In aLog every message will be logged to general category
                ServerLogCategory = LogCategory.General;

                return true;
            }

            
            catch (Exception)
            {
                return false;
            }

        }

        #region LogParameters XML
        public List<LogParameter> Parameters { get; private set; }

        /// <summary>
        /// Returns all the local value strings for the log parameters 
        /// </summary>
        public string[] GetLocalValues()
        {
            // One slot per parameter, in insertion order. With no parameters the result is an
            // empty array, not null.
            string[] lv = new string[Parameters.Count];

            for (int i = 0; i < Parameters.Count; i++)
                lv[i] = Parameters[i].LocalValue;
            return lv;
        }

        public string XmlParameters
        {
            get
            {
                // After Add(5, null, null) on a new instance, this is <Parameters><Parameter
                // type="System.Int32" localValue="5" /></Parameters>.
                return xmlDoc.InnerXml;
            }
        }

        public void Add(ResourceString resource)
        {
            // A key the resource manager does not know gives null, and a fixed placeholder text is
            // logged in its place.
            string localValue = resourceManager.GetString(resource.ResxKey);
            if (localValue == null)
            {
                localValue = "Resource Key Error!";
            }
            XmlElement paramElement = xmlDoc.CreateElement("Parameter");
            xmlDoc.FirstChild.AppendChild(paramElement);

            XmlAttribute attrib = xmlDoc.CreateAttribute("type");
            // The type is written as System.String, so on reading the element takes the string
            // branch of ExtractParameterFromXmlNode and gets its resourceKey back.
            attrib.Value = typeof(string).ToString();
            paramElement.SetAttributeNode(attrib);

            attrib = xmlDoc.CreateAttribute("localValue");
            attrib.Value = localValue;
            paramElement.SetAttributeNode(attrib);

            attrib = xmlDoc.CreateAttribute("resourceKey");
            attrib.Value = resource.ResxKey;
            paramElement.SetAttributeNode(attrib);
            
            Parameters.Add(new LogParameter(localValue, resource.ResxKey));

        }

        public void Add(object value, string localValue, string nativeValue)
        {
            XmlElement paramElement = xmlDoc.CreateElement("Parameter");
            xmlDoc.FirstChild.AppendChild(paramElement);

            XmlAttribute attrib = xmlDoc.CreateAttribute("type");
            // value must not be null, because its runtime type names the element. For example,
            // Add(5, null, null) writes type System.Int32 and the local value "5" from ToString.
            attrib.Value = value.GetType().ToString();
            paramElement.SetAttributeNode(attrib);

            attrib = xmlDoc.CreateAttribute("localValue");
            attrib.Value = localValue != null ? localValue : paramNativeValueResolver.GetLocalValueString(value);
            paramElement.SetAttributeNode(attrib);

            ////////////
            //set our variable nativeValue in case the parameter is valuetype string  
            //and no nativeValue was given although we only know how to make gettype().string.parse(nativeValue)
            //so we need to make a nativeValue from the string we want to copy
            if (nativeValue == null)
            {
                // Only types with a registered resolver, DateTime and Coordinate by default, get a
                // native string here. For other types it stays null and the attribute is left out,
                // so reading falls back to localValue.
                nativeValue = paramNativeValueResolver.GetNativeValueString(value);
            }
            ///////////

            if (nativeValue != null)
            {
                attrib = xmlDoc.CreateAttribute("nativeValue");
                attrib.Value = nativeValue;
                paramElement.SetAttributeNode(attrib);
            }

            Parameters.Add(new LogParameter(value, localValue, nativeValue));
        }

        private void ExtractParametersFromXml()
        {
            // Only direct Parameter children of the root are read, in document order. A document
            // with no root throws here, and the callers' catch handles it.
            XmlNodeList nodes = xmlDoc.DocumentElement.SelectNodes("Parameter");
            for (int i = 0; i < nodes.Count; i++)
            {
                ExtractParameterFromXmlNode(nodes[i]);
            }
        }

        internal static Type ResolveType(string typeName)
        {
            // Type.GetType finds assembly-qualified names and plain names from this assembly or
            // the core library. Other plain names are found only by the scan of loaded assemblies,
            // and an assembly not yet loaded gives null.
            Type type = Type.GetType(typeName);
            if (type != null)
                return type;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName);
                if (type != null)
                    return type;
            }
            return null;
        }

        private void ExtractParameterFromXmlNode(XmlNode xmlNode)
        {
            // The type name is looked up in the core, this library and then all loaded assemblies;
            // an unknown name gives null and the parse below fails.
            Type valueType = ResolveType(xmlNode.Attributes["type"].Value);

            // type and localValue are required: if either attribute is missing, the indexer gives
            // null and reading Value throws.
            string localValueStr = xmlNode.Attributes["localValue"].Value;

            string resourceKey = null;
            string nativeValueStr = null;



            // if value type is string
            if (valueType == typeof(string))
            {
                try
                {
                    // String parameters never read nativeValue. The resourceKey is optional and
                    // stays null when absent.
                    XmlAttribute attrib = xmlNode.Attributes["resourceKey"];
                    if (attrib != null)
                        resourceKey = attrib.Value;
                }
                catch
                {
                    ;
                }


                Parameters.Add(new LogParameter(localValueStr, resourceKey));
                return;
            }



            try
            {
                // nativeValue is optional. When it is absent, the catch leaves it null and
                // localValue is parsed instead, which for types without a resolver goes through
                // the type's Parse(string).
                nativeValueStr = xmlNode.Attributes["nativeValue"].Value;
            }
            catch
            {
                ;
            }

            object obj;
            try
            {
                obj = paramNativeValueResolver.FromString(valueType, nativeValueStr != null ? nativeValueStr : localValueStr);
            }
            catch (System.Exception e)
            {
                // Exceptions from FromString, such as a resolver rejecting bad text or a null type
                // reaching the dictionary lookup, surface as a CamsException instead of being
                // swallowed.
                throw new CamsException("Can not create object from string", e, CamsException.Code.ExpGeneral);
            }
            // FromString gives null when the type has no Parse(string) or that Parse fails. Such
            // elements are dropped, so Parameters can hold fewer entries than the XML has
            // elements.
            if (obj != null)
                Parameters.Add(new LogParameter(obj, localValueStr, nativeValueStr));
        }

        #endregion

    }
}
