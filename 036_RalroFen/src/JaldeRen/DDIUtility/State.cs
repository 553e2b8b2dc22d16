/*
 * Describes an XML-serialized state whose ImgName packs an icon name and optional color as
 * "icon$R:G:B" or "icon$R:G:B:A". IconName and StateColor are computed views over ImgName, parsed
 * with one shared regex and excluded from serialization, so only ImgName carries the data.
 */
using System.Drawing;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace JaldeRen.DDIUtility {
    public class State {
        public string StateName;
        public string ImgName;
        public string StateDescription;

        public bool IsStateFlashing;

        [XmlIgnore]
        public string IconName {
            get {
                var match = _imgRegex.Match(ImgName);
                if(!match.Success) {
                    return ImgName;
                }
                return match.Groups["icon"].Value;
            }
            // Rebuilds ImgName from the new icon and the current color, so the color survives;
            // alpha is written only below 255, e.g. opaque red with icon "door" gives
            // "door$255:0:0".
            set {
                var col = StateColor;
                ImgName = col == null
                    ? value
                    : col.Value.A != 255
                        ? $"{value}${col.Value.R}:{col.Value.G}:{col.Value.B}:{col.Value.A}"
                        : $"{value}${col.Value.R}:{col.Value.G}:{col.Value.B}";
            }
        }

        [XmlIgnore]
        public Color? StateColor {
            get {
                var match = _imgRegex.Match(ImgName);
                if(!match.Success) {
                    return null;
                }

                // An absent alpha group means the color is opaque, alpha 255.
                return Color.FromArgb(
                    match.Groups["a"].Captures.Count > 0 ? int.Parse(match.Groups["a"].Value) : 255,
                    int.Parse(match.Groups["r"].Value),
                    int.Parse(match.Groups["g"].Value),
                    int.Parse(match.Groups["b"].Value)
                );
            }
            // Setting null drops the color suffix, leaving only the icon name.
            set {
                ImgName = value == null
                    ? IconName
                    : value.Value.A != 255
                        ? $"{IconName}${value.Value.R}:{value.Value.G}:{value.Value.B}:{value.Value.A}"
                        : $"{IconName}${value.Value.R}:{value.Value.G}:{value.Value.B}";
            }
        }

        public override string ToString() {
            return $"{StateName} ({StateDescription})";
        }

        /// <summary>
        /// The icon part allows only letters, digits and underscores; any other ImgName fails to
        /// match and is read as a bare icon with no color.
        /// </summary>
        private static readonly Regex _imgRegex = new Regex("^(?<icon>[_a-zA-Z0-9]+)\\$(?<r>\\d{1,3}):(?<g>\\d{1,3}):(?<b>\\d{1,3})(:(?<a>\\d{1,3}))?$");
    }
}
