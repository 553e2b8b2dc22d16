using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace EditorWpf
{
    /// <summary>
    /// Reading and writing of the template items' XML attributes: placement, colours, thickness and
    /// the common look of text items (SimpleLabel, DBField).
    /// </summary>
    internal static class XmlUtils
    {
        /// <summary>
        /// Numbers are written invariantly (FlexibleControl's "F2", SetAttributeValue); layouts saved
        /// earlier with the current culture's decimal separator are read back too.
        /// </summary>
        internal static double ParseDouble(string value)
        {
            double result;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out result))
            {
                return result;
            }
            return double.Parse(value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>The item's left/top and width/height, as FlexibleControl.Serialize writes them.</summary>
        internal static Tuple<Point, Size> ExtractPosAndSize(XElement source)
        {
            var position = new Point(ParseDouble(source.Attribute("left").Value), ParseDouble(source.Attribute("top").Value));
            var size = new Size(ParseDouble(source.Attribute("width").Value), ParseDouble(source.Attribute("height").Value));
            return Tuple.Create(position, size);
        }

        /// <summary>A colour written as Color.ToString ("#AARRGGBB"); a missing attribute is black.</summary>
        internal static Color GetColorFromXmlByParam(XElement source, string name)
        {
            var attr = source.Attribute(name);
            if (attr == null || string.IsNullOrWhiteSpace(attr.Value))
            {
                return Colors.Black;
            }
            return (Color)ColorConverter.ConvertFromString(attr.Value);
        }

        /// <summary>A thickness written as Thickness.ToString ("1,1,1,1"); a missing attribute is 1.</summary>
        internal static Thickness GetThicknessFromXmlByParam(XElement source, string name)
        {
            var attr = source.Attribute(name);
            if (attr == null || string.IsNullOrWhiteSpace(attr.Value))
            {
                return new Thickness(1);
            }
            return (Thickness)new ThicknessConverter().ConvertFromInvariantString(attr.Value);
        }

        internal static void SerializeLabelCommonParams(XElement target, Border border, TextBlock textBlock)
        {
            target.SetAttributeValue("Text", textBlock.Text);
            target.SetAttributeValue("Background", (border.Background as SolidColorBrush).Color.ToString());
            target.SetAttributeValue("BorderBrush", (border.BorderBrush as SolidColorBrush).Color.ToString());
            target.SetAttributeValue("BorderThickness", new ThicknessConverter().ConvertToInvariantString(border.BorderThickness));
            target.SetAttributeValue("Foreground", (textBlock.Foreground as SolidColorBrush).Color.ToString());
            target.SetAttributeValue("FontFamily", textBlock.FontFamily.Source);
            target.SetAttributeValue("FontSize", textBlock.FontSize);
            target.SetAttributeValue("FontStretch", textBlock.FontStretch.ToOpenTypeStretch());
            target.SetAttributeValue("FontStyle", textBlock.FontStyle);
            target.SetAttributeValue("FontWeight", textBlock.FontWeight.ToOpenTypeWeight());
            target.SetAttributeValue("LineHeight", textBlock.LineHeight);
            target.SetAttributeValue("TextAlignment", (int)textBlock.TextAlignment);
            target.SetAttributeValue("HorizontalAlignment", (int)textBlock.HorizontalAlignment);
            target.SetAttributeValue("VerticalAlignment", (int)textBlock.VerticalAlignment);
            target.SetAttributeValue("TextWrapping", (int)textBlock.TextWrapping);
            var rotation = textBlock.LayoutTransform as RotateTransform;
            target.SetAttributeValue("RotationAngle", rotation == null ? 0.0 : rotation.Angle);
            target.SetAttributeValue("TextUnderline", hasDecoration(textBlock, TextDecorationLocation.Underline) ? "1" : "0");
            target.SetAttributeValue("TextStrikeout", hasDecoration(textBlock, TextDecorationLocation.Strikethrough) ? "1" : "0");
        }

        /// <summary>
        /// Applies what SerializeLabelCommonParams wrote; an attribute that is missing keeps the
        /// element's own value.
        /// </summary>
        internal static void DeserializeLabelCommonParams(XElement source, Border border, TextBlock textBlock)
        {
            Func<string, string> get = name => source.Attribute(name) == null ? null : source.Attribute(name).Value;
            if (get("Text") != null) textBlock.Text = get("Text");
            border.Background = new SolidColorBrush(get("Background") == null ? Colors.LightGray : GetColorFromXmlByParam(source, "Background"));
            border.BorderBrush = new SolidColorBrush(GetColorFromXmlByParam(source, "BorderBrush"));
            border.BorderThickness = GetThicknessFromXmlByParam(source, "BorderThickness");
            textBlock.Foreground = new SolidColorBrush(GetColorFromXmlByParam(source, "Foreground"));
            if (get("FontFamily") != null) textBlock.FontFamily = new FontFamily(get("FontFamily"));
            if (get("FontSize") != null) textBlock.FontSize = ParseDouble(get("FontSize"));
            if (get("FontStretch") != null) textBlock.FontStretch = FontStretch.FromOpenTypeStretch(int.Parse(get("FontStretch")));
            if (get("FontStyle") != null) textBlock.FontStyle = new[] { FontStyles.Italic, FontStyles.Normal, FontStyles.Oblique }.FirstOrDefault(s => s.ToString() == get("FontStyle"));
            if (get("FontWeight") != null) textBlock.FontWeight = FontWeight.FromOpenTypeWeight(int.Parse(get("FontWeight")));
            if (get("LineHeight") != null) textBlock.LineHeight = ParseDouble(get("LineHeight"));
            if (get("TextAlignment") != null) textBlock.TextAlignment = (TextAlignment)int.Parse(get("TextAlignment"));
            if (get("HorizontalAlignment") != null) textBlock.HorizontalAlignment = (HorizontalAlignment)int.Parse(get("HorizontalAlignment"));
            if (get("VerticalAlignment") != null) textBlock.VerticalAlignment = (VerticalAlignment)int.Parse(get("VerticalAlignment"));
            if (get("TextWrapping") != null) textBlock.TextWrapping = (TextWrapping)int.Parse(get("TextWrapping"));
            double angle = get("RotationAngle") == null ? 0 : ParseDouble(get("RotationAngle"));
            textBlock.LayoutTransform = angle == 0 ? new RotateTransform() : new RotateTransform(angle);
            var decorations = new TextDecorationCollection();
            if (get("TextUnderline") == "1") decorations.Add(TextDecorations.Underline);
            if (get("TextStrikeout") == "1") decorations.Add(TextDecorations.Strikethrough);
            textBlock.TextDecorations = decorations;
        }

        /// <summary>Copies the look (and text) of one text item onto another's elements.</summary>
        internal static void CloneLabelCommonParams(Border targetBorder, TextBlock targetText, Border sourceBorder, TextBlock sourceText)
        {
            var holder = new XElement("clone");
            SerializeLabelCommonParams(holder, sourceBorder, sourceText);
            DeserializeLabelCommonParams(holder, targetBorder, targetText);
        }

        private static bool hasDecoration(TextBlock textBlock, TextDecorationLocation location)
        {
            return textBlock.TextDecorations != null && textBlock.TextDecorations.Any(td => td.Location == location);
        }
    }
}
