/*
 * Maps the three WPF brush types the editor offers to localized labels and supplies those labels
 * to a property grid drop-down. The same list drives the lookup in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace EditorWpf
{
	public class BrushSource : IItemsSource
	{
		/// <summary>
		/// Matches the label exactly. An unknown label yields the base Brush type, which
		/// GetDecriptionByBrushType then reports as the linear label, since only exact types match
		/// there.
		/// </summary>
		public static Type GetBrushTypeByDescription(string description)
		{
			Tuple<Type, string> foundtedItem = _brushesSync.FirstOrDefault(c => c.Item2 == description);
			return foundtedItem != null ? foundtedItem.Item1 : typeof(Brush);
		}

		public static string GetDecriptionByBrushType(Type brushType)
		{
			Tuple<Type, string> foundtedItem = _brushesSync.FirstOrDefault(c => c.Item1 == brushType);
			return foundtedItem != null ? foundtedItem.Item2 : Properties.Resources.BUTTON_BRUSH_LINEAR;
		}

		private static List<Tuple<Type, string>> _brushesSync;
		static BrushSource()
		{
			_brushesSync = new List<Tuple<Type, string>>();
			_brushesSync.Add(Tuple.Create(typeof(SolidColorBrush), Properties.Resources.BUTTON_BRUSH_FILL));
			_brushesSync.Add(Tuple.Create(typeof(LinearGradientBrush), Properties.Resources.BUTTON_BRUSH_LINEAR));
			_brushesSync.Add(Tuple.Create(typeof(RadialGradientBrush), Properties.Resources.BUTTON_BRUSH_RADIAL));
		}

		/// <summary>
		/// Adds the labels in list order: fill, linear, radial.
		/// </summary>
		public ItemCollection GetValues()
		{
			ItemCollection values = new ItemCollection();
			_brushesSync.ForEach(f => values.Add(f.Item2));
			return values;
		}
	}
}
