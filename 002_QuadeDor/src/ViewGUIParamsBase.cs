/*
 * Reads and writes a view's GUI settings as XML, with a ViewGUISettings root that carries width
 * and height attributes and holds GUIControl children. tryParse builds the client size and a list
 * of parsed controls. It drops any child whose type attribute is missing or unmatched, or whose
 * own parser fails. pack writes the same shape back, taking view_type from the runtime type, and
 * ToString returns that XML text. TryGetViewType reads only the root's name and view_type, without
 * touching the controls.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;

namespace QuadeDor
{
    class ViewGUIParamsBase
    {
        /// <summary>
        /// The constructor copies the caller's sequence into a new list, so later changes to that
        /// sequence do not reach it.
        /// </summary>
        private List<ParamsControl> _controls;

        internal Size ClientSize
        {
            get;
            private set;
        }

        internal IEnumerable<ParamsControl> Controls
        {
            get
            {
                return _controls;
            }
        }

        internal ViewGUIParamsBase(Size size, IEnumerable<ParamsControl> controls)
        {
            ClientSize = size;
            _controls = new List<ParamsControl>(controls);
        }

        internal static bool TryGetViewType(XElement root, out string viewTypeString)
        {
            XAttribute viewTypeAttribute = root.Attribute("view_type");

            // Returns false with an empty string when the root is not ViewGUISettings, has no
            // view_type attribute, or that value is blank or whitespace.
            if (root.Name != "ViewGUISettings" || viewTypeAttribute == null || string.IsNullOrWhiteSpace(viewTypeAttribute.Value))
            {
                viewTypeString = string.Empty;
                return false;
            }

            viewTypeString = viewTypeAttribute.Value;

            return true;
        }

        /// <summary>
        /// Returns the parsed root element as well as the result. On any failure the result is
        /// null, and root is null unless the XML itself parsed.
        /// </summary>
        protected static bool tryParse(string source, out ViewGUIParamsBase result, out XElement root)
        {
            result = null;
            root = null;
            if (string.IsNullOrWhiteSpace(source))
            {
                return false;
            }

            try
            {
                root = XElement.Parse(source);
            }
            catch
            {
                // Malformed XML of any kind gives false instead of throwing.
                return false;
            }

            XAttribute widthAttribute = root.Attribute("width");
            XAttribute heightAttribute = root.Attribute("height");

            int width;
            int height;

            // Both attributes must exist and parse as integers, but zero or negative values are
            // not rejected. For example, width="800" height="abc" fails.
            if (widthAttribute == null
                || heightAttribute == null

                || !int.TryParse(widthAttribute.Value, out width)
                || !int.TryParse(heightAttribute.Value, out height))
            {
                return false;
            }

            // The descriptors are the standard person fields followed by the storage's custom
            // ones, and only the variable-columns list view parser receives them.
            List<CustomFieldDescriptor> cfds = new List<CustomFieldDescriptor>(CoreUtils.GetStdPersonFieldDescriptors());
            cfds.AddRange(CoreSingleton.Get().Storage.CustomPersonFieldDescriptors);

            List<XElement> controls = root.Elements("GUIControl").ToList();
            List<ParamsControl> pcs = new List<ParamsControl>();

            foreach (XElement child in controls)
            {
                XAttribute typeAttribute = child.Attribute("type");
                if (typeAttribute != null && !string.IsNullOrWhiteSpace(typeAttribute.Value))
                {
                    ParamsControl parsedPc;
                    // Type names must match exactly. An unmatched name falls through the switch,
                    // and that child is skipped without failing the whole parse.
                    switch (typeAttribute.Value)
                    {
                        case "QuadeDor.ParamsSplitConatainer":
                            if (ParamsSplitConatainer.TryParse(child, out parsedPc))
                            {
                                pcs.Add(parsedPc);
                            }
                            break;
                        case "QuadeDor.ParamsPropertyGrid":
                            if (ParamsPropertyGrid.TryParse(child, out parsedPc))
                            {
                                pcs.Add(parsedPc);
                            }
                            break;
                        case "QuadeDor.ParamsListView":
                            if (ParamsListView.TryParse(child, out parsedPc))
                            {
                                pcs.Add(parsedPc);
                            }
                            break;
                        case "QuadeDor.ParamsFixedColumnsListView":
                            if (ParamsFixedColumnsListView.TryParse(child, out parsedPc))
                            {
                                pcs.Add(parsedPc);
                            }
                            break;
                        case "QuadeDor.ParamsVariableColumnsListView":
                            if (ParamsVariableColumnsListView.TryParse(child, cfds, out parsedPc))
                            {
                                pcs.Add(parsedPc);
                            }
                            break;
                        case "QuadeDor.ParamsSimpleVisibilityControl":
                            if (ParamsSimpleVisibilityControl.TryParse(child, out parsedPc))
                            {
                                pcs.Add(parsedPc);
                            }
                            break;
                    }
                }
            }

            // Reaching this point returns true even if no control parsed, which leaves Controls
            // empty.
            result = new ViewGUIParamsBase(new Size(width, height), pcs);

            return true;
        }

        /// <summary>
        /// The public entry point, which discards the root element.
        /// </summary>
        internal static bool TryParse(string source, out ViewGUIParamsBase result)
        {
            XElement root;
            return tryParse(source, out result, out root);
        }

        protected virtual XElement pack()
        {
            // view_type is the runtime type's full name, so a derived instance records its own
            // type, and TryGetViewType can read it back.
            return new XElement("ViewGUISettings"
                , new XAttribute("view_type", this.GetType().ToString())
                , new XAttribute("width", ClientSize.Width)
                , new XAttribute("height", ClientSize.Height)
                , _controls.Select(c => c.Pack())
            );
        }

        public override string ToString()
        {
            return this.pack().ToString();
        }
    }
}
