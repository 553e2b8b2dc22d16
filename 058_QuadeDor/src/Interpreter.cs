/*
 * Turns raw panel values into names taken from an XML map file, and defines the event record
 * passed to handlers. Initialize must run first: it builds one string-to-string dictionary per
 * Interpretation member into the static _maps array, and Interpret reads from that array. Until
 * Initialize runs the array is null, and Interpret fails.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace QuadeDor
{
    class APIEvent
    {
        internal string Name { get; set; }
        internal string Description { get; set; }
        internal int EventNumber { get; set; }
        internal bool IsLiveEvent { get; set; }
        internal bool IsUserEvent { get; set; }
        internal int TargetNumber { get; set; }
        internal string TargetType { get; set; }
        internal int UserNumber { get; set; }
        internal int Card { get; set; }
        internal int Facility { get; set; }
        internal System.DateTime Date { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Internal properties are non-public, so both flags are needed to list all of them;
            // each is written as " Name=value" with a leading space, and reflection does not
            // promise any property order.
            foreach (var prop in GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                sb.AppendFormat(" {0}={1}", prop.Name, prop.GetValue(this));
            return sb.ToString();
        }
    }

    class APIEventArgs : System.EventArgs
    {
        /// <summary>
        /// Set once by the constructor; the private setter keeps handlers from replacing it.
        /// </summary>
        internal APIEvent Data { get; private set; }
        internal APIEventArgs(APIEvent data)
        {
            Data = data;
        }
    }

    class Interpreter
    {
        private static Dictionary<string, string>[] _maps;

        internal static void Initialize(string xmlMapFile)
        {
            var mem = new XmlDocument();
            mem.Load(xmlMapFile);

            // Sized by the number of enum members and indexed by each member's integer value, so
            // every member used here must have a value below that count.
            _maps = new Dictionary<string, string>[System.Enum.GetValues(typeof(Interpretation)).Length];
            _maps[ (int)Interpretation.Event        ] = readMap( mem, "//Event",                "ParadoxEvent" );
            _maps[ (int)Interpretation.ZoneState    ] = readMap( mem, "//ZoneStates//State",    "ParadoxState" );
            _maps[ (int)Interpretation.DoorState    ] = readMap( mem, "//DoorStates//State",    "ParadoxState" );
            _maps[ (int)Interpretation.AreaState    ] = readMap( mem, "//AreaStates//State",    "ParadoxState" );
            _maps[ (int)Interpretation.SystemTrouble] = readMap( mem, "//SystemTroubles//State","ParadoxState" );
        }

        private static Dictionary<string, string> readMap(XmlDocument doc, string intellectSelector, string paradoxSelector)
        {
            // Each map pairs the text of every non-blank paradoxSelector descendant with the name
            // attribute of its enclosing element, and skips elements without a name: a descendant
            // holding 5 under an element named X yields 5 → X. A value repeated within one map
            // makes ToDictionary throw, so Initialize fails.
            return doc.SelectNodes(intellectSelector).OfType<XmlElement>()
                .Where(e => !string.IsNullOrWhiteSpace(e.GetAttribute("name")))
                .SelectMany( el =>
                    el.SelectNodes("descendant::"+ paradoxSelector).Cast<XmlElement>()
                        .Where(e=>!string.IsNullOrWhiteSpace(e.InnerText))
                    , (el,p)=> new { ParadoxValue = p.InnerText, IntellectValue = el.GetAttribute("name") } )
                    .ToDictionary( e=>e.ParadoxValue, e => e.IntellectValue );
        }

        internal static string Interpret(string value, Interpretation interpretation)
        {
            string result;
            // A value missing from the map returns null rather than the original input, and a null
            // value makes TryGetValue throw.
            if (_maps[(int)interpretation].TryGetValue(value, out result))
                value = result;
            else
                value = null;

            return value;
        }
    }
}
