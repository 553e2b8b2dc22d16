/*
 * Maps isolation classifications to display names and reads classification communication names out
 * of an XML configuration string. Name is indexed by the numeric value of Type, so the two must
 * stay in the same order.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Xml.Linq;

namespace Rennovio.Cams.Core
{
    public static class ClassificationId
    {
        /// <summary>
        /// Returns the text of each CommsName element in document order. Null or empty input gives
        /// an empty list, and any parse or query error is swallowed and also yields an empty list.
        /// </summary>
        public static List<string> GetIsolationCommsNames(this string classificationsAsXml)
        {
            List<string> classificationsList = new List<string>();
            try
            {
                if (string.IsNullOrEmpty(classificationsAsXml))
                {
                    return classificationsList;
                }

                var root = XDocument.Parse(classificationsAsXml);
                var names = root.XPathSelectElements("/IsolationConfig/Classifications/CommsNames/CommsName");

                foreach (XElement name in names)
                {
                    classificationsList.Add(name.Value);
                }
            }
            catch
            {
            }

            return classificationsList;
        }



        /// <summary>
        /// Index this array with (int)Type: Type.MechanicalDigging is 4, which gives "Mechanical
        /// Digging".
        /// </summary>
        public static String[] Name = new String[] 
        { 
            "Generic",
            "Digging",
            "Walk",
            "Vehicle",
            "Mechanical Digging",
            "Cut",
            "Climb",
            "Custom",
        };

        /// <summary>
        /// Values run from 0 to 7 in declaration order, so adding or reordering members needs the
        /// same change in Name.
        /// </summary>
        public enum Type : int
        {
            Generic = 0,    // isoTriggered in firmware
            Digging,        // isoDigTriggered in firmware
            Walk,           // isoWalkTriggered in firmware
            Vehicle,        // isoVehicleTriggered in firmware
            MechanicalDigging, // isoMechDigTriggered in firmware
            Cut,            // isoCutTrip in firmware
            Climb,          // isoClimbTriggered in firmware
            Custom,         // isoCustomTriggered in firmware
        }
    }
}
