/*
 * Sorts ListView items by one column's text, taking the column and direction from the base
 * sorter's SortingColumnIndex and SortingOrder. The extension method sets those from a column
 * choice and calls Sort, which re-compares items through Compare.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
	internal sealed class TextListViewSorter : CustomListViewSorter
	{
		internal delegate int CompareDelegate(string left, string right);

		private readonly IReadOnlyDictionary<int, CompareDelegate> _comparisonDelegatesSync;

		internal TextListViewSorter(Dictionary<Int32, CompareDelegate> comparersSync)
		{
			_comparisonDelegatesSync = comparersSync;
		}

		public override int Compare(object x, object y)
		{
			var leftLVI = x as ListViewItem;
			var rightLVI = y as ListViewItem;
			if (null == leftLVI || null == rightLVI)
				return 0;

			CompareDelegate comparer;
			// Columns with no registered delegate use the inherited defaultStringComparer.
			if (!_comparisonDelegatesSync.TryGetValue(SortingColumnIndex, out comparer))
				comparer = defaultStringComparer.Compare;

			var left = leftLVI.SubItems[SortingColumnIndex].Text;
			var right = rightLVI.SubItems[SortingColumnIndex].Text;

			// Two blank cells compare equal; a single blank cell still reaches the comparer.
			if (string.IsNullOrWhiteSpace(left) && string.IsNullOrWhiteSpace(right))
				return 0;

			try
			{
				var result = comparer(left, right);

				// Descending negates the result, so 3 becomes -3; any other order makes every pair
				// equal.
				switch (SortingOrder)
				{
					case SortOrder.Ascending: return result;
					case SortOrder.Descending: return -result;
					default: return 0;
				}
			}
			catch
			{
				// A comparer that throws makes the pair compare equal.
				return 0;
			}
		}
	}

	public static class ListViewExtensions
	{
		internal static void ChangeSortByColumnIndex(this ListView listView, CustomListViewSorter sorter, int columnIndex)
		{
			// A new column starts ascending; the same column flips, with None becoming Descending.
			if (sorter.SortingColumnIndex != columnIndex)
			{
				sorter.SortingColumnIndex = columnIndex;
				sorter.SortingOrder = SortOrder.Ascending;
			}
			else
				sorter.SortingOrder = sorter.SortingOrder == SortOrder.Descending
					? SortOrder.Ascending
					: SortOrder.Descending;

			listView.Sort();
		}
	}
}
