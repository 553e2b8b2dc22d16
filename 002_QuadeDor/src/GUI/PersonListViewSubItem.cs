using QuadeDor.StorageObjects;
using System.Drawing;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
	/// <summary>
	/// A person-field cell that can be blanked and greyed when the column is hidden, while still
	/// keeping the field it shows.
	/// </summary>
	internal sealed class PersonListViewSubItem : ListViewItem.ListViewSubItem
	{
		internal PersonField Field { get; private set; }

		internal readonly bool IsHidden;

		/// <summary>
		/// A hidden cell gets empty text, so its value is never drawn, but Field still holds the
		/// data.
		/// </summary>
		internal PersonListViewSubItem(ListViewItem owner, PersonField field, bool isHidden)
			: base(owner, isHidden ? string.Empty : Utils.GetDecorateFieldValue(field))
		{
			Field = field;
			IsHidden = isHidden;
			if (isHidden) BackColor = Color.LightGray;
		}

		/// <summary>
		/// Replaces the field and its text; a hidden cell keeps empty text, so its value is
		/// never drawn.
		/// </summary>
		internal void Update(PersonField updatedField)
		{
			Field = updatedField;
			Text = IsHidden ? string.Empty : Utils.GetDecorateFieldValue(updatedField);
		}
	}
}
