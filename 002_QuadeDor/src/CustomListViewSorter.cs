/*
 * Abstract IComparer for list view sorting. Callers change the sort column index and order, which
 * start at column 0 ascending. Subclasses get a shared case-insensitive string comparer.
 */
using System.Windows.Forms;
using QuadeDor.StorageObjects;

namespace QuadeDor
{
	abstract class CustomListViewSorter : System.Collections.IComparer
	{
		protected readonly System.Collections.CaseInsensitiveComparer defaultStringComparer;

		internal SortOrder SortingOrder { get; set; }
		internal int SortingColumnIndex { get; set; }

		protected CustomListViewSorter()
		{
			SortingColumnIndex = 0;
			SortingOrder = SortOrder.Ascending;
			defaultStringComparer = new System.Collections.CaseInsensitiveComparer();
		}

		public abstract int Compare(object x, object y);
	}
}
