/*
 * Converts a list of group id and swipe count pairs to and from a Base64-encoded XML string. When
 * reading, it keeps only groups whose id is in a given set of existing ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace QuadeDor
{
    internal static class MulticardOptionsHelper
    {
        private const string VELDEDOR_MCO_ROOT = "VeldedorDoorMulticardRoot";
        private const string GROUP = "Group";
        private const string ID = "id";
        private const string SWIPE_TIMES = "swipe_times";

        /// <summary>
        /// Writes one Group element per tuple, in list order, with id and swipe count as
        /// attributes. The XML text is then encoded with the system default encoding and Base64,
        /// the form Extract decodes.
        /// </summary>
        internal static string Pack(List<Tuple<String, int>> groupToSwipeTimes)
        {
            XElement element = new XElement(VELDEDOR_MCO_ROOT);

            for (int i = 0; i < groupToSwipeTimes.Count; i++)
            {
                Tuple<String, int> tuple = groupToSwipeTimes[i];

                XElement groupElement = new XElement(GROUP);
                groupElement.Add(new XAttribute(ID, tuple.Item1));
                groupElement.Add(new XAttribute(SWIPE_TIMES, tuple.Item2.ToString()));
                element.Add(groupElement);
            }

            byte[] result = Encoding.Default.GetBytes(element.ToString());
            return Convert.ToBase64String(result);
        }

        /// <summary>
        /// Empty text, a different root name or invalid XML give an empty or partial list; Base64
        /// decoding errors are not caught.
        /// </summary>
        internal static void Extract(IEnumerable<string> existedGrousp, string paramTextBase64, out List<Tuple<String, int>> groupToSwipeTimes)
        {
            string xmlText = Encoding.Default.GetString(Convert.FromBase64String(paramTextBase64));
            groupToSwipeTimes = new List<Tuple<string, int>>();

            if (string.IsNullOrWhiteSpace(xmlText))
            {
                return;
            }

            try
            {
                XElement root = XElement.Parse(xmlText);

                if (root.Name != VELDEDOR_MCO_ROOT)
                {
                    return;
                }

                List<XElement> groupElements = root.Elements(GROUP).ToList();

                for (int i = 0; i < groupElements.Count; i++)
                {
                    XAttribute idAttribute = groupElements[i].Attribute(ID);
                    XAttribute swipeTimesAttribute = groupElements[i].Attribute(SWIPE_TIMES);

                    int swipe_time;
                    // A group is kept only if both attributes are present, the swipe count parses
                    // as an integer and the id is in existedGrousp. For example, id A with
                    // swipe_times 2 is kept only when A exists. Order follows the XML, and
                    // duplicates are kept.
                    if (swipeTimesAttribute != null && Int32.TryParse(swipeTimesAttribute.Value, out swipe_time) && idAttribute != null && existedGrousp.Contains(idAttribute.Value))
                    {
                        groupToSwipeTimes.Add(new Tuple<string, int>(idAttribute.Value, swipe_time));
                    }
                }
            }
            catch
            {
            }
        }
    }
}
