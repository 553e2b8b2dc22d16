/*
 * Converts filter settings to and from one XML text. PackSettings writes a root element holding
 * one Filter element per filter, each with an Option child per filter option, then one Column
 * element per column name and one PredefinedColors element; TryUnpackSettings reads the same
 * layout back. Both methods rely on the shared element and attribute name constants, so writing
 * and reading must change together. Colors travel as signed ARGB integers and enums as their
 * names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;

namespace DebugForm
{
    internal static class XMLHelper
    {
        internal static String PackSettings(List<CompareFilter> filters, List<String> columns, PredefColorsConfig predefinedColors)
        {
            // <ObvetixModuleFilters>
            var root = new XElement(ROOT_NAME);

            {
                // <Filter ... />
                foreach (var curFilter in filters)
                {
                    var filterElement = new XElement(FILTER_NAME);

                    filterElement.Add(new XAttribute(ATTR_NAME, curFilter.Name));
                    // ToArgb gives a signed int, so opaque red (FF FF 00 00) is written as -65536;
                    // Color.FromArgb(int.Parse(...)) in TryUnpackSettings restores it.
                    filterElement.Add(new XAttribute(ATTR_COLOR, curFilter.Color.ToArgb()));

                    // XAttribute writes enums by name and bools as "true"/"false", which
                    // Enum.Parse and bool.Parse accept on reading. Every option field is written,
                    // so reading can demand each attribute.
                    filterElement.Add(
                        from option in curFilter.Options
                        select new XElement(OPTION_NAME,
                            new XAttribute(ATTR_SOURCE, option.Source),
                            new XAttribute(ATTR_MODE, option.Mode),
                            new XAttribute(ATTR_TEXT, option.Text),
                            new XAttribute(ATTR_TEXT_RULE, option.TextRule),
                            new XAttribute(ATTR_ENABLED, option.IsEnabled),
                            new XAttribute(ATTR_PARAM_NAME, option.ParameterName),
                            new XAttribute(ATTR_INVERT, option.Invert)
                            )
                    );

                    root.Add(filterElement);
                }
            }

            {
                // <Column ... />
                root.Add(
                    from column in columns
                    select new XElement(COLUMN_NAME, new XAttribute(ATTR_NAME, column))
                );
            }
            
            {
                // <PredefinedColors ... />
                var e = new XElement(COLORS_NAME,
                            new XAttribute(ATTR_C_INIT, predefinedColors.InitSetParamsColor.ToArgb()),
                            new XAttribute(ATTR_C_CORE_CUD, predefinedColors.CoreCrUpdDelColor.ToArgb()),
                            new XAttribute(ATTR_C_DYNAMIC, predefinedColors.CoreDynamicColor.ToArgb()),
                            new XAttribute(ATTR_C_SET_STATE, predefinedColors.CoreSetStateColor.ToArgb()),
                            new XAttribute(ATTR_C_DEFAULT, predefinedColors.DefaultColor.ToArgb())
                            );

                root.Add(e);
            }

            // XElement.ToString gives indented text with no XML declaration; XElement.Parse in
            // TryUnpackSettings accepts that form.
            return root.ToString();
        }

        /// <summary>
        /// All out parameters are assigned on every path: filters and columns start empty and error
        /// is empty on success. Any exception, such as a missing attribute (reading Value on null
        /// throws), a non-numeric color or an unknown enum name, is caught and returns false with
        /// the exception text as error; predefinedColors is then null, since it is assigned only
        /// after all five colors parse.
        /// </summary>
        internal static bool TryUnpackSettings(String source, out List<CompareFilter> filters, out List<String> columns, out PredefColorsConfig predefinedColors, out String error)
        {
            filters = new List<CompareFilter>();
            columns = new List<String>();
            predefinedColors = null;
            try
            {
                var root = XElement.Parse(source);
                // Compared as an XName with no namespace, so the same local name in any namespace
                // is also rejected.
                if (root.Name != ROOT_NAME)
                {
                    error = "Wrong root element";
                    return false;
                }
                filters.AddRange(
                    from filterElement in root.Elements(FILTER_NAME) 
                    select new CompareFilter(filterElement.Attribute(ATTR_NAME).Value,
                        Color.FromArgb(int.Parse(filterElement.Attribute(ATTR_COLOR).Value)),
                        from optionElement in filterElement.Elements(OPTION_NAME)
                        select new FilterOption(
                            optionElement.Attribute(ATTR_TEXT).Value,
                            bool.Parse(optionElement.Attribute(ATTR_ENABLED).Value),
                            (Mode)Enum.Parse(typeof(Mode), optionElement.Attribute(ATTR_MODE).Value),
                            (Source)Enum.Parse(typeof(Source), optionElement.Attribute(ATTR_SOURCE).Value),
                            (TextRuler)Enum.Parse(typeof(TextRuler), optionElement.Attribute(ATTR_TEXT_RULE).Value),
                            optionElement.Attribute(ATTR_PARAM_NAME).Value,
                            bool.Parse(optionElement.Attribute(ATTR_INVERT).Value)
                        )
                    )
                );
                columns.AddRange(from columnElement in root.Elements(COLUMN_NAME) select columnElement.Attribute(ATTR_NAME).Value);
                XElement colorsElement = root.Element(COLORS_NAME);
                // Settings text without a PredefinedColors element still loads, using the
                // parameterless PredefColorsConfig.
                if (colorsElement == null)
                {
                    predefinedColors = new PredefColorsConfig();
                }
                else
                {
                    predefinedColors = new PredefColorsConfig(
                        Color.FromArgb(int.Parse(colorsElement.Attribute(ATTR_C_INIT).Value)),
                        Color.FromArgb(int.Parse(colorsElement.Attribute(ATTR_C_CORE_CUD).Value)),
                        Color.FromArgb(int.Parse(colorsElement.Attribute(ATTR_C_DYNAMIC).Value)),
                        Color.FromArgb(int.Parse(colorsElement.Attribute(ATTR_C_SET_STATE).Value)),
                        Color.FromArgb(int.Parse(colorsElement.Attribute(ATTR_C_DEFAULT).Value))
                    );
                }
                error = String.Empty;
                return true;
            }
            catch (Exception e)
            {
                error = e.ToString();
                return false;
            }
        }

        /// <summary>
        /// These names are the stored format; renaming one makes settings written earlier fail to
        /// load or drop that section.
        /// </summary>
        private static readonly String ROOT_NAME = "ObvetixModuleFilters";
        private static readonly String FILTER_NAME = "Filter";
        private static readonly String OPTION_NAME = "Option";
        private static readonly String COLUMN_NAME = "Column";
        private static readonly String COLORS_NAME = "PredefinedColors";
        private static readonly String ATTR_C_INIT = "initSetParams";
        private static readonly String ATTR_C_CORE_CUD = "coreCUD";
        private static readonly String ATTR_C_DYNAMIC = "dynamic";
        private static readonly String ATTR_C_SET_STATE = "setState";
        private static readonly String ATTR_C_DEFAULT = "default";
        private static readonly String ATTR_NAME = "name";
        private static readonly String ATTR_ENABLED = "enabled";
        private static readonly String ATTR_MODE = "mode";
        private static readonly String ATTR_TEXT = "text";
        private static readonly String ATTR_SOURCE = "source";
        private static readonly String ATTR_TEXT_RULE = "text_rule";
        private static readonly String ATTR_COLOR = "color";
        private static readonly String ATTR_INVERT = "invert";
        private static readonly String ATTR_PARAM_NAME = "parameter_name";
    }
}
