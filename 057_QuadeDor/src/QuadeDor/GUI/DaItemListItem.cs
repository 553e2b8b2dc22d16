/*
 * Shows one DA browse element as a list row: the base receives its item ID, and two extra columns
 * show the rule's name parameter, empty when no rule, and a plus or minus monitoring mark.
 */
namespace QuadeDor.GUI
{
    using AxxOpcRcw;
    using System.Windows.Forms;

    internal class DaItemListItem : ElementListItem
    {
        internal IBrowseElementDa Element { get; private set; }

        internal DaItemListItem(IBrowseElementDa element, ItemDa existedItem) : base(element.ItemID, existedItem)
        {
            this.Element = element;
            // Add order fixes the columns: rule name lands at index 1 and the mark at index 2, the
            // indexes SetRule and SetMonitoring overwrite.
            this.SubItems.Add(this.Rule == null ? string.Empty : this.Rule.DrarerexParams.GetParam("name"));
            this.SubItems.Add(this.Monitoring ? "+" : "-");
        }

        internal void SetRule(DaRule rule)
        {
            this.Rule = rule;
            this.SubItems[1].Text = this.Rule == null ? string.Empty : this.Rule.DrarerexParams.GetParam("name");
        }

        internal void SetMonitoring(bool value)
        {
            this.Monitoring = value;
            this.SubItems[2].Text = this.Monitoring ? "+" : "-";
        }
    }
}
