/*
 * List view item that keeps the value in ItemValue while its first two columns show either that
 * value or a separate visible string.
 */
using System.Windows.Forms;

namespace QuadeDor.GUI
{
	internal class ListValueItem : ListViewItem
	{
		internal ListValueItem(string value) : base(value)
		{
			ItemValue = value;
			SubItems[0].Text = value;
			SubItems.Add(value);
		}

		internal ListValueItem(string value, string visibleString) : base(value)
		{
			ItemValue = value;
			SubItems[0].Text = visibleString;
			SubItems.Add(visibleString);
		}

		internal string ItemValue { get; private set; }
	}
}
