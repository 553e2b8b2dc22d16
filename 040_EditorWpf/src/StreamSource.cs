/*
 * Offers stream 0, shown with the default label, followed by streams 1 to 4, shown as plain
 * digits.
 */
using System.Linq;

using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace EditorWpf
{
	public class StreamSource : IItemsSource
	{
		public ItemCollection GetValues()
		{
			ItemCollection values = new ItemCollection();
			values.Add(0, Properties.Resources.VIDEO_STREAM_DEFAULT);
			Enumerable.Range(1, 4).ToList().ForEach(e => values.Add(e, e.ToString()));
			return values;
		}
	}
}
