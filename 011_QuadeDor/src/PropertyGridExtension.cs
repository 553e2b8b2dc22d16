using System.Reflection;
using System.Windows.Forms;

namespace QuadeDor
{
    /// <summary>
    /// The width of a property grid's name column, which the saved window layout keeps (GUIParams):
    /// the framework exposes it only on the grid's inner view, reached here by reflection (the .NET
    /// and Mono views name it differently).
    /// </summary>
    internal static class PropertyGridExtension
    {
        private const BindingFlags Inner = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        private static object gridView(PropertyGrid grid)
        {
            var field = typeof(PropertyGrid).GetField("gridView", Inner) ?? typeof(PropertyGrid).GetField("property_grid_view", Inner);
            return field == null ? null : field.GetValue(grid);
        }

        internal static int GetInternalLabelWidth(this PropertyGrid grid)
        {
            var view = gridView(grid);
            if (view == null)
            {
                return 0;
            }
            var width = view.GetType().GetProperty("InternalLabelWidth", Inner) ?? view.GetType().GetProperty("SplitterLocation", Inner);
            return width == null ? 0 : (int)width.GetValue(view, null);
        }

        internal static void MoveSplitterTo(this PropertyGrid grid, int labelWidth)
        {
            var view = gridView(grid);
            if (view == null || labelWidth <= 0)
            {
                return;
            }
            var move = view.GetType().GetMethod("MoveSplitterTo", Inner, null, new[] { typeof(int) }, null);
            if (move != null)
            {
                move.Invoke(view, new object[] { labelWidth });
                return;
            }
            var percent = view.GetType().GetProperty("SplitterPercent", Inner);
            var control = view as Control;
            if (percent != null && control != null && control.Width > 0)
            {
                percent.SetValue(view, (double)labelWidth / control.Width, null);
            }
        }
    }
}
