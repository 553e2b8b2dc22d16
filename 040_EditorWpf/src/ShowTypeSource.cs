/*
 * Pairs each display type with its localized label for the drop-down. CameraConfig falls back to
 * the first entry, Stream, for any value not listed here.
 */
using System;
using System.Collections.Generic;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
namespace EditorWpf
{
	public class ShowTypeSource : IItemsSource
	{
		public static List<Tuple<ShowTypes, string>> Fields = new List<Tuple<ShowTypes, string>>
		{
			Tuple.Create(ShowTypes.Stream, Properties.Resources.FIELD_SHOW_TYPE_STREAM),
			Tuple.Create(ShowTypes.Archive, Properties.Resources.FIELD_SHOW_TYPE_ARCHIVE),
		};

		public ItemCollection GetValues()
		{
			ItemCollection values = new ItemCollection();
			Fields.ForEach(f => values.Add(f.Item1, f.Item2));
			return values;
		}
	}
}
