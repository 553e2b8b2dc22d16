/*
 * Helpers that collect the selected items of a ListView and add or remove a column depending on a
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuadeDor
{
    public static class ListViewExtensions
    {
		internal static List<T> GetSelectedItems<T>(this ListView listView, Func<T, bool> predicate = null)
			where T : ListViewItem
		{
			List<T> result = new List<T>();
			// The foreach loop casts each selected item to T, so a selected item of another type
			// throws InvalidCastException; a null predicate keeps every item.
			foreach (T item in listView.SelectedItems)
				if (predicate == null || predicate(item))
					result.Add(item);
			return result;
		}

		/// <summary>
		/// A column that is absent is appended at the end, and calling this again with the same
		/// flag changes nothing.
		/// </summary>
		internal static void SetColumnPresence(this ListView listView, ColumnHeader column, bool isPresent)
		{
			if (column == null)
				return;
			if (isPresent && !listView.Columns.Contains(column))
				listView.Columns.Add(column);
			else if (!isPresent && listView.Columns.Contains(column))
				listView.Columns.Remove(column);
		}
    }
}
