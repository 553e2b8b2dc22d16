/*
 * Feeds camera names to the grid; Source must be assigned before use.
 */
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
namespace EditorWpf
{
	internal class CameraSource : IItemsSource
	{
		internal static IdNameSource Source;

		public ItemCollection GetValues() { return Source.GetValues(); }
	}
}
