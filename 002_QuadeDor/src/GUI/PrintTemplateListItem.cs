/*
 * Row for a person in a print list: the name, then a state column that starts as pending.
 * MarkPrinted switches that column to printed and sets Printed.
 */
using QuadeDor.account_manager_run.Properties;
using QuadeDor.StorageObjects;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
	internal class PrintTemplateListItem : ListViewItem
	{
		internal bool Printed { get; private set; }
		internal Person Person { get; private set; }

		internal void MarkPrinted()
		{
			Printed = true;
			SubItems[1].Text = Resources.GUIPrintStatePrinted;
		}

		internal PrintTemplateListItem(Person person) : base(person.GetPersonFIO())
		{
			Person = person;
			Printed = false;
			SubItems.Add(Resources.GUIPrintStatePending);
		}
	}
}
