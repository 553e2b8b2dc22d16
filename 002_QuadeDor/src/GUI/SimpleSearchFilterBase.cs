/*
 * Base for filter controls. Subclasses narrow a sequence in Filter and call onFilterOptionChanged
 * to raise FilterOptionChanged, which prompts the search form to refresh.
 */
using System;
using System.Windows.Forms;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
	abstract class SimpleSearchFilterBase<T> : UserControl where T : StorageObject
	{
		internal event EventHandler FilterOptionChanged;

		internal abstract System.Collections.Generic.IEnumerable<T> Filter(System.Collections.Generic.IEnumerable<T> current);

		protected void onFilterOptionChanged()
		{
			EventExtension.Raise(FilterOptionChanged, this);
		}

		protected SimpleSearchFilterBase()
		{

		}
	}
}
