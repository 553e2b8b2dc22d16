/*
 * Converts protocol objects to and from XML text in a chosen encoding, which is UTF-8 by default.
 * Serialize writes without an XML declaration or namespaces. Deserialize first decides whether the
 * text looks like XML, then whether it is an ERRORS document, and wraps the outcome in a Result so
 * callers get either data or an error description. The private helper logs parse failures and
 * turns them into a default value, which Deserialize then treats as a failure.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using safekey.run.Utility;
using safekey.run.Protocol.Impl;
using safekey.run.Contracts.Protocol;
using CSharpRunUtils;

namespace safekey.run.Protocol
{
    public class XmlSerializer : ISerializer
    {
        /// <summary>
        /// Matches any text that contains a '&lt;' followed later by a '&gt;', used as a loose test
        /// that the reply is XML.
        /// </summary>
        private const String XML_PATTERN = @"<([\s\S]+)>"; 
        /// <summary>
        /// Matches only when the text begins exactly with &lt;ERRORS&gt;, with no leading
        /// whitespace or declaration before it.
        /// </summary>
        private const String XML_ERROR_PATTERN = @"^<ERRORS>";

        public Encoding Encoding { get; private set; }

        public XmlSerializer() : this(Encoding.UTF8) { }

        public XmlSerializer(Encoding encoding)
        {
            Guard.NotNullArgument(encoding, nameof(encoding));
            Encoding = encoding;
        }

        public String Serialize<T>(T data)
        {
            Guard.NotNullArgument(data, nameof(data));
            var formatter = new System.Xml.Serialization.XmlSerializer(typeof(T));
            // A single empty qualified name suppresses the default xsi and xsd namespace
            // declarations on the root element.
            var namspaces = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });

            var settings = new XmlWriterSettings();
            settings.Encoding = Encoding;
            settings.OmitXmlDeclaration = true;

            using(var stream = new MemoryStream())
            using(var writer = XmlWriter.Create(stream, settings))
            {
                formatter.Serialize(writer, data, namspaces);
                writer.Flush();
                // A leading byte order mark, which the writer emits for encodings like UTF-8, is
                // stripped.
                var text = Encoding.GetString(stream.ToArray());
                return text.Length > 0 && text[0] == '\uFEFF' ? text.Remove(0, 1) : text;
            }
        }

        public Result<T> Deserialize<T>(String data)
        {
            Guard.NotNullArgument(data, nameof(data));
            if(Regex.IsMatch(data, XML_PATTERN))
            {
                if(Regex.IsMatch(data, XML_ERROR_PATTERN))
                {
                    var result = deserialize<Errors>(data);
                    if(result != null && result.Items.Any())
                    {
                        // Only the first ERROR message is kept; the payload is left as default.
                        return new Result<T>(default(T), result.Items.ElementAt(0).Message);
                    }
                }
                else
                {
                    T result = deserialize<T>(data);
                    if(result != null)
                    {
                        return new Result<T>(result, null);
                    }
                }
            }
            // Non-XML text, an ERRORS document with no entries, and a failed parse all end here,
            // with the raw input as the error description.
            return new Result<T>(default(T), data);
        }

        private T deserialize<T>(String data)
        {
            try
            {
                Logging.Debug("[Deserialize<{0}>] {1}", typeof(T), data);
                var formatter = new System.Xml.Serialization.XmlSerializer(typeof(T));
                using(var stream = new MemoryStream(Encoding.GetBytes(data)))
                using(var reader = new StreamReader(stream, Encoding))
                {
                    return (T)formatter.Deserialize(reader);
                }
            }
            catch(Exception ex)
            {
                // Any exception, including malformed XML, is logged and swallowed, and the caller
                // gets default(T).
                Logging.Error("[Deserialize<{0}>] {1}", typeof(T), ex);
            }
            return default(T);
        }
    }
}
