/*
 * Keeps GUI layout state for the session and turns control layouts into XML and back. A single
 * helper, created lazily, holds two concurrent maps. One maps a view Guid to that view's saved
 * parameters; the other maps an integer dependency type to the descriptors shown as columns. Its
 * setters can also push the same data to RegistryGUIHelper for persistence. Each ParamsControl
 * subclass snapshots one WinForms control: its name and size, plus a splitter distance, label
 * width, list view mode, column widths or descriptors, or visibility. It packs that into a
 * GUIControl element, parses it back through a static TryParse, and applies it to a live control
 * matched by name and type through Setup. ViewGUIParamsSearchCtrl adds search tab settings and
 * rows of expression controls on top of the base view parameters.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using QuadeDor.GUI;

namespace QuadeDor
{
    /// <summary>
    /// Process-wide cache; every instance member works on the two maps, and Clear empties both
    /// together.
    /// </summary>
    internal class VolatileGUIParametersHelper
    {
        /// <summary>
        /// Created on the first call to Get and returned again on every later call.
        /// </summary>
        static VolatileGUIParametersHelper _instance;

        /// <summary>
        /// Entries are replaced whole by SetViewGUIParameters and looked up by exact Guid, so a
        /// view has at most one entry.
        /// </summary>
        ConcurrentDictionary<Guid, ViewGUIParamsBase> _viewGuidToParams;
        /// <summary>
        /// Each list is a private copy made when it is set, so later changes to the caller's
        /// sequence don't reach it.
        /// </summary>
        ConcurrentDictionary<int, List<CustomFieldDescriptor>> _depTypeToVisibleDescriptors;

        VolatileGUIParametersHelper()
        {
            _viewGuidToParams = new ConcurrentDictionary<Guid, ViewGUIParamsBase>();
            _depTypeToVisibleDescriptors = new ConcurrentDictionary<int, List<CustomFieldDescriptor>>();
        }

        internal static VolatileGUIParametersHelper Get()
        {
            if (_instance == null)
                _instance = new VolatileGUIParametersHelper();
            return _instance;
        }

        /// <summary>
        /// Drops cached data only; nothing is written to the registry, so values saved earlier
        /// through RegistryGUIHelper stay there.
        /// </summary>
        internal void Clear()
        {
            _viewGuidToParams.Clear();
            _depTypeToVisibleDescriptors.Clear();
        }

        /// <summary>
        /// Overwrites any earlier list for the same depType with a copy, then saves the DBName
        /// values to the registry right away. The registry call gets a lazy projection over the
        /// caller's sequence, not over the cached copy.
        /// </summary>
        internal void SetDepTypeVisibleDescriptors(int depType, IEnumerable<CustomFieldDescriptor> visibleDescriptors)
        {
            _depTypeToVisibleDescriptors[depType] = new List<CustomFieldDescriptor>(visibleDescriptors);
            RegistryGUIHelper.Get().SaveDepTypeColumns(depType, visibleDescriptors.Select(d => d.DBName));
        }

        /// <summary>
        /// Returns the cached list itself, not a copy, when depType is known; otherwise returns
        /// false with a null out value.
        /// </summary>
        internal bool TryGetDepTypeVisibleDescriptors(int depType, out IEnumerable<CustomFieldDescriptor> visibleDescriptors)
        {
            List<CustomFieldDescriptor> v;
            var res = _depTypeToVisibleDescriptors.TryGetValue(depType, out v);
            visibleDescriptors = res ? v : null;
            return res;
        }

        /// <summary>
        /// The cache always takes the new value, null included. The registry is written only when
        /// registryUpdate is true, so by default the change stays in memory only.
        /// </summary>
        internal void SetViewGUIParameters(Guid viewGuid, ViewGUIParamsBase guiParameters, bool registryUpdate = false)
        {
            _viewGuidToParams[viewGuid] = guiParameters;
            if (registryUpdate)
                RegistryGUIHelper.Get().SetViewParameters(viewGuid, guiParameters);
        }

        /// <summary>
        /// Succeeds only when an entry exists and is of type T. For example, asking for
        /// ViewGUIParamsSearchCtrl on a Guid that holds another ViewGUIParamsBase subtype gives
        /// false and null, just as a missing Guid does.
        /// </summary>
        internal bool TryGetViewGUIParameters<T>(Guid viewGuid, out T guiParameters) where T : ViewGUIParamsBase
        {
            ViewGUIParamsBase result;
            if (!_viewGuidToParams.TryGetValue(viewGuid, out result))
            {
                guiParameters = null;
                return false;
            }
            guiParameters = result as T;
            return guiParameters != null;
        }

        /// <summary>
        /// Pairs every cached search-control view with its Guid; the list is built at call time, so
        /// later cache changes don't show in it.
        /// </summary>
        internal List<Tuple<Guid, ViewGUIParamsSearchCtrl>> GetSerachViews()
        {
            return _viewGuidToParams.Where(v => v.Value is ViewGUIParamsSearchCtrl)
                .Select(kvp => Tuple.Create(kvp.Key, kvp.Value as ViewGUIParamsSearchCtrl))
                .ToList();
        }

        /// <summary>
        /// Clears the view's registry entry, by writing null, only when an entry was really removed
        /// from the cache; an unknown Guid changes nothing.
        /// </summary>
        internal void RemoveView(Guid viewGuid)
        {
            ViewGUIParamsBase params_;
            if (_viewGuidToParams.ContainsKey(viewGuid)
                && _viewGuidToParams.TryRemove(viewGuid, out params_))
            {
                RegistryGUIHelper.Get().SetViewParameters(viewGuid, null);
            }
        }

        /// <summary>
        /// Writes every cached depType column list to the registry again as a materialized DBName
        /// list; view parameters aren't written here.
        /// </summary>
        internal void UpdateRegistry()
        {
            var core = CoreSingleton.Get();
            foreach (var kvp in _depTypeToVisibleDescriptors)
            {
                RegistryGUIHelper.Get().SaveDepTypeColumns(kvp.Key, kvp.Value.Select(d => d.DBName).ToList());
            }
        }
    }
    
    /// <summary>
    /// Base of the saved control layouts. It records the control's Name, which is the lookup key
    /// when applying, and its Size, and provides the shared XML helpers the subclasses parse with.
    /// </summary>
    abstract class ParamsControl
    {
        internal string Name { get; private set; }
        internal Size Size { get; private set; }
        
        /// <summary>
        /// Used by the subclasses' TryParse methods to rebuild a layout from XML values.
        /// </summary>
        protected ParamsControl(string name, Size size)
        {
            Name = name;
            Size = size;
        }

        /// <summary>
        /// Snapshot constructor that copies Name and Size from a live control.
        /// </summary>
        internal ParamsControl(Control control)
        {
            Name = control.Name;
            Size = control.Size;
        }

        /// <summary>
        /// The type attribute holds the runtime type's full name, so a subclass calling base.Pack
        /// gets its own type name here; subclasses then add their own attributes or children to
        /// this element.
        /// </summary>
        internal virtual XElement Pack()
        {
            return new XElement("GUIControl",
                new XAttribute("type", GetType().ToString()),
                new XAttribute("name", Name),
                new XAttribute("width", Size.Width),
                new XAttribute("height", Size.Height));
        }

        /// <summary>
        /// Gives false, with result 0, when the attribute is missing or not an integer; for example
        /// width="12px" fails.
        /// </summary>
        protected static bool tryUnpackIntAttr(XElement source, string attrName, out int result)
        {
            result = 0;
            var attribte = source.Attribute(attrName);
            return attribte != null && int.TryParse(attribte.Value, out result);
        }

        /// <summary>
        /// A whitespace-only value such as "  " counts as missing; on failure result is
        /// string.Empty.
        /// </summary>
        protected static bool tryUnpackNotEmptyStringAttr(XElement source, string attrName, out string result)
        {
            var attribte = source.Attribute(attrName);
            if (attribte != null && !string.IsNullOrWhiteSpace(attribte.Value))
            {
                result = attribte.Value;
                return true;
            }    
            else
            {
                result = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Uses the non-short-circuit &amp; so each helper runs and every out parameter is assigned
        /// even after an earlier failure. The result is true only when name is non-blank and both
        /// sizes parse.
        /// </summary>
        protected static bool tryParseBaseOptions(XElement source, out string name, out int width, out int height)
        {
            return tryUnpackNotEmptyStringAttr(source, "name", out name)
                & tryUnpackIntAttr(source, "width", out width)
                & tryUnpackIntAttr(source, "height", out height);
        }

        /// <summary>
        /// Matches on control Name and runtime type T together. If several saved entries qualify,
        /// the first in the sequence wins; a same-named entry of an unrelated type is ignored, but
        /// subclasses of T do match.
        /// </summary>
        protected static bool tryFindParamsControl<T>(Control winformControl, IEnumerable<ParamsControl> paramControls, out T result) where T : ParamsControl
        {
            ParamsControl parCtrl = paramControls.FirstOrDefault(
                c => c.Name == winformControl.Name
                && c is T);
            result = parCtrl as T;
            return result != null;
        }
    }

    /// <summary>
    /// Saved layout of a SplitContainer: its size plus SplitterDistance, stored as the distance
    /// attribute.
    /// </summary>
    sealed class ParamsSplitConatainer : ParamsControl
    {
        internal int Distance { get; private set; }

        private ParamsSplitConatainer(string name, Size size, int distance)
            :base(name, size)
        {
            Distance = distance;
        }

        internal ParamsSplitConatainer(SplitContainer splitter)
            :base(splitter)
        {
            Distance = splitter.SplitterDistance;
        }

        internal override XElement Pack()
        {
            var result = base.Pack();
            result.Add(new XAttribute("distance", Distance));
            return result;
        }

        /// <summary>
        /// Needs all of name, width, height and distance; any missing or unparsable one gives false
        /// and null.
        /// </summary>
        internal static bool TryParse(XElement source, out ParamsControl result)
        {
            result = null;
            string name;
            int width, height, distance;
            if (tryParseBaseOptions(source, out  name, out  width, out  height)
                && tryUnpackIntAttr(source, "distance", out distance))
            {
                result = new ParamsSplitConatainer(name, new Size(width, height), distance);
            }
            return result != null;
        }

        /// <summary>
        /// Applies the saved size and distance only when a matching entry is found. The
        /// SplitterMoved handler is also attached only in that case, so a splitter without saved
        /// layout gets no handler from here.
        /// </summary>
        internal static void Setup(SplitContainer splitter, IEnumerable<ParamsControl> paramControls, SplitterEventHandler seh = null)
        {
            ParamsSplitConatainer treeListSplitParams;
            if (tryFindParamsControl(splitter, paramControls, out treeListSplitParams))
            {
                // Size is restored first, so the saved distance is applied within the restored
                // dimensions rather than the current ones.
                splitter.Size = treeListSplitParams.Size;
                splitter.SplitterDistance = treeListSplitParams.Distance;
                if (seh != null)
                    splitter.SplitterMoved += seh;
            }
        }
    }

    /// <summary>
    /// Saved layout of a PropertyGrid: its size and label column width. The width is written under
    /// the attribute name distance, the same name TryParse reads back.
    /// </summary>
    sealed class ParamsPropertyGrid : ParamsControl
    {
        internal int LabelWidth { get; private set; }

        private ParamsPropertyGrid(string name, Size size, int labelWidth)
            : base(name, size)
        {
            LabelWidth = labelWidth;
        }

        internal ParamsPropertyGrid(PropertyGrid propGrid)
            : base(propGrid)
        {
            LabelWidth = propGrid.GetInternalLabelWidth();
        }

        internal override XElement Pack()
        {
            var result = base.Pack();
            result.Add(new XAttribute("distance", LabelWidth));
            return result;
        }

        internal static bool TryParse(XElement source, out ParamsControl result)
        {
            result = null;
            string name;
            int width, height, distance;
            if (tryParseBaseOptions(source, out  name, out  width, out  height)
                && tryUnpackIntAttr(source, "distance", out distance))
            {
                result = new ParamsPropertyGrid(name, new Size(width, height), distance);
            }
            return result != null;
        }

        /// <summary>
        /// A saved LabelWidth of -1 restores only the size and leaves the splitter where it is.
        /// </summary>
        internal static void Setup(PropertyGrid propGrid, IEnumerable<ParamsControl> paramControls)
        {
            ParamsPropertyGrid propGridParams;
            if (tryFindParamsControl(propGrid, paramControls, out propGridParams))
            {
                propGrid.Size = propGridParams.Size;
                if (propGridParams.LabelWidth != -1)
                    propGrid.MoveSplitterTo(propGridParams.LabelWidth);
            }
        }
    }

    /// <summary>
    /// Saved View mode of a ListView; it isn't sealed because the two column-aware list view
    /// layouts extend it.
    /// </summary>
    class ParamsListView : ParamsControl
    {
        internal View View { get; private set; }

        protected ParamsListView(string name, Size size, View view)
            : base(name, size)
        {
            View = view;
        }

        internal ParamsListView(ListView listView)
            : base(listView)
        {
            View = listView.View;
        }

        internal override XElement Pack()
        {
            var result = base.Pack();
            // Stored as the enum member name, for example Details, which Enum.TryParse reads back.
            result.Add(new XAttribute("view", View.ToString()));
            return result;
        }

        /// <summary>
        /// Adds the view attribute to the base checks, with &amp; so every part runs. When the
        /// attribute is missing, Enum.TryParse gets null and fails, leaving view at its default.
        /// </summary>
        protected static bool tryParseBaseOptions(XElement source, out string name, out int width, out int height, out View view)
        {
            var viewAttr = source.Attribute("view");
            return tryParseBaseOptions(source, out  name, out  width, out  height)
                & viewAttr != null
                & Enum.TryParse(viewAttr != null ? viewAttr.Value : null, out view);
        }

        internal static bool TryParse(XElement source, out ParamsControl result)
        {
            string name;
            int width, height;
            View view;
            result = tryParseBaseOptions(source, out name, out width, out height, out view)
                ? new ParamsListView(name, new Size(width, height), view) 
                : null;  
            return result != null;
        }

        /// <summary>
        /// Restores only the View mode. The type test accepts subclasses, so a saved fixed- or
        /// variable-column entry with the same name also matches here, and only its View is used.
        /// </summary>
        internal static void Setup(ListView listView, IEnumerable<ParamsControl> paramControls)
        {
            ParamsListView plv = null;
            if (tryFindParamsControl(listView, paramControls, out plv))
                listView.View = plv.View;
        }
    }

    /// <summary>
    /// List view layout that also keeps each column's width in column order.
    /// </summary>
    sealed class ParamsFixedColumnsListView : ParamsListView
    {
        private List<int> _columnsWidth;
        internal IEnumerable<int> ColumnsWidth { get { return _columnsWidth; } }

        private ParamsFixedColumnsListView(string name, Size size, View view, params int[] columnsWidth)
            : base(name, size, view)
        {
            _columnsWidth = new List<int>(columnsWidth);
        }

        /// <summary>
        /// Widths are read in the order of listView.Columns, the same order Setup applies them in.
        /// </summary>
        internal ParamsFixedColumnsListView(ListView listView)
            : base(listView)
        {
            _columnsWidth = new List<int>();
            foreach (ColumnHeader c in listView.Columns)
                _columnsWidth.Add(c.Width);
        }

        /// <summary>
        /// Adds a Columns child with one column element per width; for example, widths 120 and 80
        /// give two column elements with width 120 and width 80.
        /// </summary>
        internal override XElement Pack()
        {
            var result = base.Pack();
            result.Add(new XElement("Columns",
                _columnsWidth.Select(
                    c => new XElement("column",
                        new XAttribute("width", c)))));
            return result;
        }

        /// <summary>
        /// Widths are applied by position, so the list view needs at least as many columns as were
        /// saved. The ColumnWidthChanged handler is attached whether or not saved data was found,
        /// and only after the widths are set, so the restore doesn't reach it.
        /// </summary>
        internal static void Setup(ListView listView, IEnumerable<ParamsControl> paramControls, ColumnWidthChangedEventHandler cwceh)
        {
            ParamsFixedColumnsListView plv;
            if (tryFindParamsControl(listView, paramControls, out plv))
            {
                listView.View = plv.View;
                var columnsWidth = plv.ColumnsWidth.ToList();
                for (int i = 0; i < columnsWidth.Count; ++i)
                    listView.Columns[i].Width = columnsWidth[i];
            }
            if (cwceh != null)
                listView.ColumnWidthChanged += cwceh;
        }

        /// <summary>
        /// Only the base fields and the view are required; the Columns block is optional. A column
        /// element without a valid integer width is skipped, so later widths move up: saved 100,
        /// "x", 60 becomes [100, 60], applied to columns 0 and 1.
        /// </summary>
        internal static bool TryParse(XElement source, out ParamsControl result)
        {
            result = null;
            string name;
            int width, height;
            View view;
            if (tryParseBaseOptions(source, out name, out width, out height, out view))
            {
                List<int> columnsWidth = new List<int>();
                var colmnsElement = source.Element("Columns");
                if (colmnsElement != null)
                    foreach (XElement column in colmnsElement.Elements("column"))
                    {
                        var widthAttr = column.Attribute("width");
                        int columnWidth;
                        if (widthAttr != null && int.TryParse(widthAttr.Value, out columnWidth))
                            columnsWidth.Add(columnWidth);
                    }
                result = new ParamsFixedColumnsListView(name, new Size(width, height), view, columnsWidth.ToArray());
            }
            return result != null;
        }
    }

    /// <summary>
    /// List view layout that keeps, in order, which descriptors are shown as columns.
    /// </summary>
    sealed class ParamsVariableColumnsListView : ParamsListView
    {
        private List<CustomFieldDescriptor> _visibleDescriptors;
        internal IEnumerable<CustomFieldDescriptor> VisibleDescriptors { get { return _visibleDescriptors; } }

        private ParamsVariableColumnsListView(string name, Size size, View view, params CustomFieldDescriptor[] customFieldDescriptors)
            : base(name, size, view)
        {
            _visibleDescriptors = new List<CustomFieldDescriptor>(customFieldDescriptors);
        }

        /// <summary>
        /// Snapshots the descriptors passed in, not the list view's current columns.
        /// </summary>
        internal ParamsVariableColumnsListView(ListView listView, IEnumerable<CustomFieldDescriptor> customFieldDescriptors)
            : base(listView)
        {
            _visibleDescriptors = new List<CustomFieldDescriptor>(customFieldDescriptors);
        }

        internal override XElement Pack()
        {
            var result = base.Pack();
            result.Add(new XElement("Columns",
                _visibleDescriptors.Select(
                    c => new XElement("column",
                        new XAttribute("db_name", c)))));
            return result;
        }

        /// <summary>
        /// Matches each non-blank db_name value against the DBName of the supplied descriptors.
        /// Values with no match are dropped, and a value matching several descriptors takes the
        /// first. The saved order is kept: saved A, X, B with only A and B known gives [A, B].
        /// </summary>
        internal static bool TryParse(XElement source, IEnumerable<CustomFieldDescriptor> descriptors, out ParamsControl result)
        {
            result = null;
            string name;
            int width, height;
            View view;
            if (tryParseBaseOptions(source, out name, out width, out height, out view))
            {
                List<CustomFieldDescriptor> customFieldDescriptors = new List<CustomFieldDescriptor>();
                var colmnsElement = source.Element("Columns");
                if (colmnsElement != null)
                    foreach (XElement column in colmnsElement.Elements("column"))
                    {
                        var widthAttr = column.Attribute("db_name");
                        if (widthAttr != null && !string.IsNullOrWhiteSpace(widthAttr.Value))
                        {
                            var columnDescriptor 
                                = descriptors.FirstOrDefault(d => d.DBName == widthAttr.Value);
                            if (columnDescriptor != null)
                                customFieldDescriptors.Add(columnDescriptor);
                        }
                            
                    }
                result = new ParamsVariableColumnsListView(name, new Size(width, height), view, customFieldDescriptors.ToArray());
            }
            return result != null;
        }
    }

    /// <summary>
    /// Saved layout that records whether a control is visible, plus the common name and size.
    /// </summary>
    sealed class ParamsSimpleVisibilityControl : ParamsControl
    {
        internal bool Visible { get; private set; }
        

        private ParamsSimpleVisibilityControl(string name, Size size, bool visible)
            : base(name, size)
        {
            Visible = visible;
        }

        internal ParamsSimpleVisibilityControl(Control control)
            : base(control)
        {
            // Control.Visible reads false while any parent is hidden, so a snapshot taken under a
            // hidden parent records false.
            Visible = control.Visible;
        }

        internal override XElement Pack()
        {
            var result = base.Pack();
            // The bool is written as true or false, which bool.TryParse reads back.
            result.Add(new XAttribute("visible", Visible));
            return result;
        }

        /// <summary>
        /// Applies only the saved visibility; the saved size isn't used. The handler is attached
        /// whether or not an entry was found, and after the restore, so the restore itself doesn't
        /// reach it.
        /// </summary>
        internal static void Setup(Control control, IEnumerable<ParamsControl> paramControls, EventHandler handler)
        {
            ParamsSimpleVisibilityControl panelParams;
            if (tryFindParamsControl(control, paramControls, out panelParams))
                control.Visible = panelParams.Visible;

            if (handler != null)
                control.VisibleChanged += handler;
        }

        /// <summary>
        /// Fails unless the base fields parse and visible holds a valid boolean.
        /// </summary>
        internal static bool TryParse(XElement source, out ParamsControl result)
        {
            result = null;
            string name;
            int width, height;
            if (tryParseBaseOptions(source, out  name, out  width, out  height))
            {
                XAttribute visibleAttr = source.Attribute("visible");
                bool visible;
                if (visibleAttr != null && bool.TryParse(visibleAttr.Value, out visible))
                    result = new ParamsSimpleVisibilityControl(name, new Size(width, height), visible);
            }
            return result != null;
        }
    }

    /// <summary>
    /// View parameters for a search control: the base size and controls plus a tab name, a result
    /// limit, a related person view Guid and rows of expression controls.
    /// </summary>
    sealed class ViewGUIParamsSearchCtrl : ViewGUIParamsBase
    {
        internal Guid PersonViewGuid { get; private set; }

        internal string SearchTabName { get; private set; }
        internal int SearchLimit { get; set; }

        /// <summary>
        /// The outer list holds rows and each inner list holds the filters of one row; they are
        /// saved as ExpressionRaw and SearchFilter elements.
        /// </summary>
        internal List<List<ExpressionControl>> Expressions { get; set; }

        internal ViewGUIParamsSearchCtrl
            ( Size size
            , IEnumerable<ParamsControl> controls
            , Guid personViewGuid
            , string searchTabName
            , int searchLimit
            , IEnumerable<List<ExpressionControl>> searchExpressions)
            : base(size, controls)
        {
            SearchTabName = searchTabName;
            SearchLimit = searchLimit;
            PersonViewGuid = personViewGuid;
            // Only the outer list is copied; the inner row lists are still the caller's objects.
            Expressions 
                = new List<List<ExpressionControl>>(searchExpressions);
        }

        /// <summary>
        /// Used by parsing: it reuses the size and controls already read by the base parser.
        /// </summary>
        ViewGUIParamsSearchCtrl(ViewGUIParamsBase baseInstance
            , Guid personViewGuid
            , string searchTabName
            , int searchLimit
            , IEnumerable<List<ExpressionControl>> searchExpressions)
            : base(baseInstance.ClientSize, baseInstance.Controls)
        {
            SearchTabName = searchTabName;
            SearchLimit = searchLimit;
            PersonViewGuid = personViewGuid;
            Expressions 
                = new List<List<ExpressionControl>>(searchExpressions);
        }

        /// <summary>
        /// Returns false only when SearchData is missing; an empty SearchData gives true with no
        /// rows. Filters that ExpressionControl.TryExtractFromXml rejects are skipped, and a row
        /// left with none is dropped, so row indexes after parsing can differ from the saved ones.
        /// </summary>
        private static bool tryUnpackSearchExpressions(XElement rootElement
            , out List<List<ExpressionControl>> expressions)
        {
            expressions = new List<List<ExpressionControl>>();
            XElement dataElement = rootElement.Element("SearchData");
            if (dataElement == null)
                return false;
            foreach (var row in dataElement.Elements("ExpressionRaw"))
            {
                List<ExpressionControl> rowOfControls = new List<ExpressionControl>();
                foreach (var filter in row.Elements("SearchFilter"))
                {
                    ExpressionControl result;
                    if (ExpressionControl.TryExtractFromXml(filter, out result))
                        rowOfControls.Add(result);

                }
                if (rowOfControls.Count > 0)
                    expressions.Add(rowOfControls);
            }
            return true;
        }

        // в source - записанное в строку содержимое XML-параметров для ViewGUIParamsSearchCtrl
        private static bool tryParse(string source, out ViewGUIParamsSearchCtrl result, out XElement root)
        {
            // The base parser supplies root, and then every search attribute is required. A blank
            // name, a search_limit that isn't an integer, a bad Guid or a missing SearchData fails
            // the whole parse with null, even when the base part was valid.
            ViewGUIParamsBase parentParams;
            if (ViewGUIParamsBase.tryParse(source, out parentParams, out root))
            {
                List<List<ExpressionControl>> expressions;
                XAttribute nameAttr = root.Attribute("name");
                XAttribute searchLimitAttr = root.Attribute("search_limit");
                XAttribute personViewGuidAttr = root.Attribute("person_view_guid");
                int searchLimit;
                Guid personViewGuid;
                if (searchLimitAttr != null
                    && personViewGuidAttr != null
                    && nameAttr != null
                    && nameAttr.Value != null
                    && !string.IsNullOrWhiteSpace(nameAttr.Value)
                    && Guid.TryParse(personViewGuidAttr.Value, out personViewGuid)
                    && int.TryParse(searchLimitAttr.Value, out searchLimit)
                    && tryUnpackSearchExpressions(root, out  expressions))
                {
                    result = new ViewGUIParamsSearchCtrl(parentParams
                        , personViewGuid
                        , nameAttr.Value
                        , searchLimit
                        , expressions);
                    return true;
                }
            }
            result = null;
            return false;
        }

        internal static bool TryParse(string source, out ViewGUIParamsSearchCtrl result)
        {
            // Wrapper that discards the XML root the private parser also returns.
            XElement root;
            return tryParse(source, out result, out root);
        }

        /// <summary>
        /// Adds the attributes and the SearchData tree that tryParse reads back; the Guid is
        /// written in its default string form, which Guid.TryParse accepts.
        /// </summary>
        protected override XElement pack()
        {
            XElement result = base.pack();
            result.Add(new XAttribute("name", SearchTabName));
            result.Add(new XAttribute("search_limit", SearchLimit));
            result.Add(new XAttribute("person_view_guid", PersonViewGuid));
            result.Add(new XElement("SearchData",
                    Expressions.Select(row => new XElement("ExpressionRaw",
                        row.Select(e => e.PackToXElement())))));
            return result;
        }
    }

}
