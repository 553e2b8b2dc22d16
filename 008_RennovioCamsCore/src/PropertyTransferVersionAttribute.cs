/*
 * Defines an attribute, placed on classes, that describes a versioned property transfer. It
 * records a name, the current version, the older versions still accepted, and what should happen
 * when the data is missing or its version does not match, with a resource key for each case. Every
 * value is fixed by the constructor, since all setters are private.
 */
using System;
using System.Collections.Generic;

namespace Rennovio.Cams.Core
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PropertyTransferVersionAttribute : Attribute
    {
        public Double Version { get; private set; }
        public String Name { get; private set; }
        public List<Double> BackCompatVersions { get { return backCompatVersions; } }

        // Define the types of the missing action enum
        public enum IF_MISSING_ACTION
        {
            NOTIFY,
            UPGRADE_REQUIRED,
        }
        public IF_MISSING_ACTION IfMissingAction { get; private set; }
        /// <summary>
        /// Returns the name of the enum member, for example "UPGRADE_REQUIRED".
        /// </summary>
        public String IfMissingActionString { get { return Enum.GetName(typeof(IF_MISSING_ACTION), IfMissingAction); } }
        public String IfMissingActionResource { get; private set; }

        // Define the types of the mismatch action enum
        public enum IF_MISMATCH_ACTION
        {
            NOTIFY,
            UPGRADE_REQUIRED,
        }
        public IF_MISMATCH_ACTION IfMismatchAction { get; private set; }
        public String IfMismatchActionString { get { return Enum.GetName(typeof(IF_MISMATCH_ACTION), IfMismatchAction); } }
        public String IfMismatchActionResource { get; private set; }

        public String Description { get; private set; }
        
        private List<Double> backCompatVersions = new List<double>();

        public PropertyTransferVersionAttribute(String name, Double version, String backCompatMajorStrings, String description, IF_MISSING_ACTION ifMissingAction, String ifMissingActionResource, IF_MISMATCH_ACTION ifMismatchAction, String ifMismatchActionResource)
        {
            this.Name = name;
            this.Version = version;
            this.IfMissingAction = ifMissingAction;
            this.IfMissingActionResource = ifMissingActionResource;
            this.IfMismatchAction = ifMismatchAction;
            this.IfMismatchActionResource = ifMismatchActionResource;
            this.Description = description;
            try
            {
                // Splits a comma list such as "1.0,2.0" into 1.0 and 2.0, and skips empty pieces
                // as in "1.0,,2.0". Each piece is parsed in the current culture. A null list, or
                // the first piece that fails to parse, throws; the exception is swallowed, leaving
                // only the versions added before it.
                string[] backCompatStrings = backCompatMajorStrings.Split(',');
                foreach (string backCompatString in backCompatStrings)
                {
                    if (!String.IsNullOrEmpty(backCompatString))
                    {
                        backCompatVersions.Add(Convert.ToDouble(backCompatString));
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
