/*
 * Holds a reset record of a version number, a UTC reset date and an administrator password, and
 * converts it to and from XML. Reading goes from a file, bytes or text through ExtractResetInfo,
 * which fills an instance from the root element. Writing builds a PasswordResetFile element with a
 * ver attribute and ResetDate and AdministratorPassword children, and can then turn that XML into
 * UTF-8 bytes. Both sides rely on the same element names and value formats, so a change to one
 * needs the same change to the other.
 */
using System;
using System.Security.Cryptography;
using System.Xml.Linq;
using System.Xml;

namespace Rennovio.Cams.Core
{
    public class PasswordResetFile
    {
        /// <summary>
        /// The version nummber of this file. 
        /// </summary>
        public Double Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// The date and time when this file was generated
        /// </summary>
        public DateTime ResetDate
        {
            get { return resetDate; }
            set { resetDate = value; }
        }

        /// <summary>
        /// Unencrypted administrator password 
        /// </summary>
        public String AdministratorPassword
        { 
            get { return administratorPassword; }
            set { administratorPassword = value; }
        }

        /// <summary>
        /// These defaults give a fresh instance version 1.0, the current UTC time and an empty
        /// password until values are set or read.
        /// </summary>
        private Double version = 1.0;
        private DateTime resetDate = DateTime.UtcNow;
        private String administratorPassword = string.Empty;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public PasswordResetFile()
        {
        }

        #region Static Public Methods - Extraction from reset file
        /// <summary>
        /// extarct password information from a given file path including name
        /// </summary>
        /// <param name="resetFilename">Inlcude path and filename in constructor</param>
        /// <returns></returns>
        public static bool ExtractPasswordResetFromFile(string resetFilename, out PasswordResetFile passwordResetFile)
        {
            try
            {
                // Load and parse errors are caught, and the out parameter is then a default
                // instance. Callers therefore always get a non-null object and must test the
                // return value to know whether it was filled.
                XDocument xDoc = XDocument.Load(resetFilename);
                passwordResetFile = new PasswordResetFile();
                return ExtractResetInfo(xDoc.Root, ref passwordResetFile);
            }
            catch (Exception)
            {
                passwordResetFile = new PasswordResetFile();
                return false;
            }
        }

        /// <summary>
        /// Extract password info based on permission filebytes
        /// </summary>
        /// <param name="userPermissionBytes"></param>
        /// <returns></returns>
        public static bool ExtractResetInfoFromBytes(byte[] userPermissionBytes, out PasswordResetFile passwordResetFile)
        {
            // Bytes are decoded as UTF-8, matching the encoding SerializeToPlaintextBytes writes,
            // and parsing then continues through the text path.
            string xmlText = System.Text.Encoding.UTF8.GetString(userPermissionBytes);

            return ExtractResetInfoFromText(xmlText, out passwordResetFile);
        }

        /// <summary>
        /// Extract password info based on permission string
        /// </summary>
        /// <param name="permisisonsString"></param>
        /// <returns></returns>
        public static bool ExtractResetInfoFromText(string permissionsString, out PasswordResetFile passwordResetFile)
        {
            try
            {
                // The text is read through a StringReader so the string is parsed as XML content
                // rather than treated as a file path or URI.
                XDocument xDoc = XDocument.Load(new System.IO.StringReader(permissionsString));
                passwordResetFile = new PasswordResetFile();
                return ExtractResetInfo(xDoc.Root, ref passwordResetFile);
            }
            catch (Exception)
            {
                passwordResetFile = new PasswordResetFile();
                return false;
            }
        }

        /// <summary>
        /// Extract password info based on permission XElement
        /// </summary>
        /// <param name="rootNode"></param>
        /// <returns></returns>
        public static bool ExtractResetInfo(XElement rootNode, ref PasswordResetFile passwordResetFile)
        {
            try
            {
                // Commas are changed to points before parsing with the invariant culture, so a
                // version written as "1,0" under a comma-decimal culture reads back as 1.0.
                passwordResetFile.Version = Convert.ToDouble(rootNode.Attribute("ver").Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);

                // A missing ver attribute or child element yields null, and reading its Value
                // throws. The catch then returns false, leaving on the instance any fields that
                // were already set before the failure.
                var resetDate = rootNode.Element("ResetDate");
                // ResetDate holds Windows file-time ticks as decimal Int64 text. Values outside
                // the file-time range throw, and the method then returns false.
                passwordResetFile.ResetDate = DateTime.FromFileTimeUtc(Convert.ToInt64(resetDate.Value));

                var pwd = rootNode.Element("AdministratorPassword");
                passwordResetFile.AdministratorPassword = pwd.Value;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Public Serialization To XML
        /// <summary>
        /// Convert the data members in this class to plain text and store in an output parameter.
        /// </summary>
        /// <param name="permissionString">(XML) data contianed in this string</param>
        /// <returns></returns>
        public bool SerializeToXml(ref string permissionsString)
        {
            // On success the whole document, starting at the PasswordResetFile root, is returned
            // as one string.
            XmlDocument doc = new XmlDocument();

            if (SerializeToXml(ref doc))
            {
                permissionsString = doc.OuterXml;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Convert data members in this class to plain text and store in an XmlDocument given
        /// </summary>
        /// <param name="permissionsString"></param>
        public bool SerializeToXml(ref XmlDocument doc)
        {
            // Content
            XmlElement root = doc.CreateElement("PasswordResetFile");
            // On an empty document DocumentElement is null, so this call simply makes the new
            // element the root. The method returns true whenever it completes, and errors from the
            // XmlDocument calls surface as exceptions rather than as false.
            doc.InsertBefore(root, doc.DocumentElement);

            XmlAttribute xmlVer = doc.CreateAttribute("ver");
            // Formats with one decimal place in the current culture, for example "1.0", or "1,0"
            // under a comma-decimal culture, which the reader accepts.
            xmlVer.Value = string.Format("{0:0.0}", Version);
            root.SetAttributeNode(xmlVer);

            XmlElement xmlResetDate = doc.CreateElement("ResetDate");
            // Written from the backing field as UTC file-time ticks in decimal text, the inverse
            // of the FromFileTimeUtc call in ExtractResetInfo.
            xmlResetDate.InnerText = resetDate.ToFileTimeUtc().ToString();
            root.AppendChild(xmlResetDate);

            XmlElement xmlPwd = doc.CreateElement("AdministratorPassword");
            // The password is stored as plain element text. InnerText escapes XML special
            // characters such as < and &.
            xmlPwd.InnerText = administratorPassword;
            root.AppendChild(xmlPwd);

            return true;
        }
        #endregion

        #region Public Serialize To Plaintext Bytes
        /// <summary>
        /// Convert the XML in this file to plain text UTF-8 bytes.
        /// </summary>
        /// <param name="plaintext"></param>
        /// <returns></returns>
        public bool SerializeToPlaintextBytes(out byte[] plaintext)
        {
            // First convert this object to plain text
            string unencrypted = string.Empty;
            // Both failure paths return a one-byte array instead of null, so the array alone does
            // not show success and the return value must be checked.
            if (!SerializeToXml(ref unencrypted))
            {
                plaintext = new byte[1];
                return false;
            }

            // Now convert the plain text to byte[] and return
            try
            {
                // UTF-8 here matches the decoding in ExtractResetInfoFromBytes, so these bytes
                // round-trip through that method.
                plaintext = System.Text.Encoding.UTF8.GetBytes(unencrypted);
            }
            catch (Exception)
            {
                plaintext = new byte[1];
                return false;
            }

            return true;
        }
        #endregion
    }
}
