/*
 * Shows a label whose text is filled from a message's parameters. Adapt picks InitialField, or
 * CustomField when InitialField is "custom", and passes it to PreprocessString. PreprocessString
 * substitutes every distinct {param} or {param:B} placeholder through replaceParamNameByValue. The
 * public constructor builds the border and text block itself. The private constructor leaves them
 * null, so DeserializeOnCanvas and getClone create them, copy the style, call resetMinSize and
 * insert the border. Serialize writes the two field attributes that DeserializeOnCanvas reads
 * back.
 */
using DRAREREX.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace EditorWpf
{
    public class DBField:FlexibleControl
    {
        public string CustomField{get;set;}
        public string InitialField { get; set; }
        /// <summary>
        /// A placeholder is a name of letters, digits and underscores, or one of the two-character
        /// escapes \r, \n and \t, inside braces, with an optional :B or :b suffix; for example
        /// "{age:b}" captures param "age" and fmtFlag ":b".
        /// </summary>
        private static Regex FIELDS_REGEX = new Regex(@"\{(?<param>[a-zA-Z0-9_]+|\\r|\\n|\\t)(?<fmtFlag>(:[Bb]))?\}");
        private TextBlock _textBlock;
        private Border _border;
        /// <summary>
        /// Keeps at least 10 units of content plus the border on each axis, so a thickness of 1
        /// gives a minimum of 12 by 12; call it after the border's thickness is final or the
        /// minimum uses the old thickness.
        /// </summary>
        private void resetMinSize()
        {
            _mainGrid.MinHeight = 10 + _border.BorderThickness.Top + _border.BorderThickness.Bottom;
            _mainGrid.MinWidth = 10 + _border.BorderThickness.Left + _border.BorderThickness.Right;
        }
        /// <summary>
        /// Leaves _textBlock and _border null; every caller must create them and insert the border
        /// into _mainGrid before the field is shown or serialized.
        /// </summary>
        private DBField(Canvas parent, Point position, string initialField, string customField, Size? size = null) : base(parent, position, size)
        {
            InitialField = initialField;
            CustomField = customField;
        }
        public DBField(Canvas parent, Point position):base(parent, position)
        {
            InitialField = "name";
            CustomField = string.Empty;

            _textBlock = new TextBlock();
            _textBlock.Text = "name";
            _textBlock.TextAlignment = TextAlignment.Center;
            _textBlock.VerticalAlignment = VerticalAlignment.Stretch;
            _textBlock.HorizontalAlignment = HorizontalAlignment.Center;

            _border = new Border();
            _border.Background = new SolidColorBrush(Colors.Thistle);
            _border.BorderThickness = new Thickness(1);
            _border.BorderBrush = new SolidColorBrush(Colors.Black);
            _border.Margin = new Thickness(0, 0, 0, 0);
            _border.Child = _textBlock;
            resetMinSize();

            // Index 0 puts the border first in the grid's child order, so any children already in
            // _mainGrid render above it.
            _mainGrid.Children.Insert(0, _border);
        }

        protected override double DefaultWidth => 100;

        protected override double DefaultHeight => 30;

        public override object GetConfigObject()
        {
            return new DBFieldConfig(this, _textBlock, _border);
        }

        public static DBField DeserializeOnCanvas(XElement source, Canvas canvas)
        {
            var xmlProps = XmlUtils.ExtractPosAndSize(source);
            var initial_field = source.Attribute("initial_field");
            var custom_field = source.Attribute("custom_field");
            // Missing attributes fall back to "name" and an empty custom template, the same
            // defaults the public constructor sets.
            var result = new DBField(canvas, xmlProps.Item1, initial_field == null ? "name":initial_field.Value, custom_field == null ? string.Empty : custom_field.Value, xmlProps.Item2);
            result._border = new Border();
            result._textBlock = new TextBlock();
            result._border.Child = result._textBlock;
            // The saved style is applied before resetMinSize so the minimum size uses the
            // deserialized border thickness.
            XmlUtils.DeserializeLabelCommonParams(source, result._border, result._textBlock);
            result.resetMinSize();
            result._mainGrid.Children.Insert(0, result._border);
            return result;
        }

        public override XElement Serialize()
        {
            var result = base.Serialize();
            XmlUtils.SerializeLabelCommonParams(result, _border, _textBlock);
            result.SetAttributeValue("custom_field", CustomField);
            result.SetAttributeValue("initial_field", InitialField);
            return result;
        }

        /// <summary>
        /// Builds the literal placeholder, for example "{flag:B}", and replaces every occurrence of
        /// it in source. The escapes become real control characters and ignore any flag. Other
        /// names are looked up first as "rule_service_pfmt_" plus the name and then as the bare
        /// name. When neither exists the value stays empty, so the placeholder is removed.
        /// </summary>
        private static string replaceParamNameByValue(Msg message, string source, string paramName, string fmtFlags)
        {
            var template = paramName + fmtFlags;
            var templateOriginal = "{" + template + "}";
            var paramRuleServiceName = "rule_service_pfmt_" + paramName;
            string value;
            switch (paramName)
            {
                case "\\r":
                    return source.Replace(templateOriginal, "\r");
                case "\\n":
                    return source.Replace(templateOriginal, "\n");
                case "\\t":
                    return source.Replace(templateOriginal, "\t");
                default:
                    value = string.Empty;
                    if (message.ContainsParam(paramRuleServiceName))
                    {
                        value = message.GetParam(paramRuleServiceName);
                    }
                    else if (message.ContainsParam(paramName))
                    {
                        value = message.GetParam(paramName);
                    }
                    break;
            }
            // With :B or :b, an integer 0 or 1 becomes the localized no or yes text; for example
            // flag="1" gives BoolDecYes. Other numbers and non-numeric values are inserted
            // unchanged.
            if (!string.IsNullOrEmpty(fmtFlags))
            {
                if (fmtFlags == ":B" || fmtFlags == ":b")
                {
                    int boolVal;
                    if (int.TryParse(value, out boolVal))
                    {
                        if (boolVal == 0)
                        {
                            value = Properties.Resources.BoolDecNo;
                        }
                        else if (boolVal == 1)
                        {
                            value = Properties.Resources.BoolDecYes;
                        }
                    }
                }
            }
            return source.Replace(templateOriginal, value);
        }

        /// <summary>
        /// A string with no placeholder is treated as one parameter name: it is wrapped in braces
        /// so the replacement swaps the whole string for that parameter's value, and "name" becomes
        /// the value of parameter "name".
        /// </summary>
        internal static string PreprocessString(Msg message, string fmtString)
        {
            var matches = FIELDS_REGEX.Matches(fmtString);
            if (matches.Count <= 0)
            {
                return replaceParamNameByValue(message, "{" + fmtString + "}", fmtString, null);
            }
            var resultPnames = new List<Tuple<string, string>>();
            foreach (Match it in matches)
            {
                resultPnames.Add(Tuple.Create(it.Groups["param"].Value, it.Groups["fmtFlag"].Value));
            }
            // Distinct compares the tuples by value, so "{a} {a} {a:b}" does two replacements;
            // each replacement runs on the previous result, and the first covers both "{a}"
            // occurrences.
            return resultPnames.Distinct().Aggregate(fmtString, (result, pn) => replaceParamNameByValue(message, result, pn.Item1, pn.Item2));
        }

        public override void Adapt(Msg message, AdaptSettings settings)
        {
            // A blank InitialField leaves the displayed text as it was.
            if(string.IsNullOrWhiteSpace(InitialField))
            {
                return;
            }
            if(InitialField=="custom")
            {
                _textBlock.Text=PreprocessString(message, CustomField);
                return;
            }
            _textBlock.Text=PreprocessString(message, InitialField);
        }

        public override Size GetMinimalSize()
        {
            return new Size(20, 3);
        }

        /// <summary>
        /// The copy is offset by 5 on each axis and takes the rendered size. Its border and text
        /// block are rebuilt and given this field's style, then its minimum size is recomputed.
        /// </summary>
        protected override IEditorItem getClone()
        {
            DBField result = new DBField(
                _parentCanvas,
                new Point(Canvas.GetLeft(_mainGrid) + 5,
                    Canvas.GetTop(_mainGrid) + 5),
                InitialField,
                CustomField,
                new Size(_mainGrid.ActualWidth, _mainGrid.ActualHeight)
                );
            result._border = new Border();
            result._textBlock = new TextBlock();
            XmlUtils.CloneLabelCommonParams(result._border, result._textBlock, _border, _textBlock);
            result.resetMinSize();
            result._border.Child = result._textBlock;
            result._mainGrid.Children.Insert(0, result._border);
            return result;
        }
    }
}
