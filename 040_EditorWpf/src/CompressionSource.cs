/*
 * Lists the compression choices as value and localized label pairs. CameraConfig holds stored
 * values to this list, and its first entry, -1, is the fallback.
 */
using System;
using System.Collections.Generic;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace EditorWpf
{
	public class CompressionSource : IItemsSource
	{
		public static List<Tuple<int, string>> Fields = new List<Tuple<int, string>>
		{
			Tuple.Create(-1, Properties.Resources.FIELD_COMPRESSION_NATIVE),
			Tuple.Create(0, Properties.Resources.FIELD_COMPRESSION_0),
			Tuple.Create(1, Properties.Resources.FIELD_COMPRESSION_1),
			Tuple.Create(2, Properties.Resources.FIELD_COMPRESSION_2),
			Tuple.Create(3, Properties.Resources.FIELD_COMPRESSION_3),
			Tuple.Create(4, Properties.Resources.FIELD_COMPRESSION_4),
			Tuple.Create(5, Properties.Resources.FIELD_COMPRESSION_5)
		};

		public ItemCollection GetValues()
		{
			ItemCollection values = new ItemCollection();
			// Adds each entry with its integer as the value and the resource string as the shown
			// label.
			Fields.ForEach(f => values.Add(f.Item1, f.Item2));
			return values;
		}
	}
}
