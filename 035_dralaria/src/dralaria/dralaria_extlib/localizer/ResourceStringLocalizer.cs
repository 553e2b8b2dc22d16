/*
 * Looks up translated strings by name in a .resx XML file. If the file, the entry or its value is
 * missing, the name itself is returned.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace dralaria.dralaria_extlib.localizer
{
    public class ResourceStringLocalizer
    {
        XElement _resx;
        XmlNamespaceManager _nsm;

        public string this[string name] => _resx?.XPathSelectElement($"//data[@name='{name}']/value", _nsm)?.Value ?? name;

        public static ResourceStringLocalizer Load(string resxFile)
        {
            ResourceStringLocalizer rs = new ResourceStringLocalizer();
            // A missing file, a null path or a load error yields an instance without data, whose
            // indexer returns every key unchanged.
            if (File.Exists(resxFile))
            {
                try
                {
                    using (var reader = XmlReader.Create(resxFile))
                    {
                        rs._resx = XElement.Load(reader);
                        rs._nsm = new XmlNamespaceManager(reader.NameTable);
                        rs._nsm.AddNamespace("at", "http://www.w3.org/XML/1998/namespace");
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.TraceError("dralaria: Unable to load {0}", resxFile, e.Message);
                }
            }

            return rs;
        }
    }
}
