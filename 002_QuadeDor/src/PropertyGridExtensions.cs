using System.Reflection;
using System.Windows.Forms;

namespace QuadeDor
{
    /// <summary>
    /// The label column width of a PropertyGrid, kept with the view's GUI parameters. The grid
    /// keeps it in its internal grid view, reached by reflection; where the runtime's grid has no
    /// such members the width reads as -1 (none stored) and is not restored.
    /// </summary>
    internal static class PropertyGridExtensions
    {
        const BindingFlags ALL = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        static object gridView(PropertyGrid grid)
        {
            var field = typeof(PropertyGrid).GetField("gridView", ALL) ?? typeof(PropertyGrid).GetField("property_grid_view", ALL);
            return field == null ? null : field.GetValue(grid);
        }

        internal static int GetInternalLabelWidth(this PropertyGrid grid)
        {
            var view = gridView(grid);
            var prop = view == null ? null : view.GetType().GetProperty("InternalLabelWidth", ALL);
            return prop == null ? -1 : (int)prop.GetValue(view, null);
        }

        internal static void MoveSplitterTo(this PropertyGrid grid, int labelWidth)
        {
            var view = gridView(grid);
            var method = view == null ? null : view.GetType().GetMethod("MoveSplitterTo", ALL, null, new[] { typeof(int) }, null);
            if (method != null)
                method.Invoke(view, new object[] { labelWidth });
        }
    }
}
