/*
 * Extends a colorized property grid with a reset toolbar button and with Tab navigation between
 * grid entries. Each selection change enables or disables the button from the selected item's
 * CustomEditablePropertyDescriptor.ValueChanged flag. A click resets that property on the selected
 * object and refreshes the grid. Tab moves the selection to the next entry in a private entry list
 * read through reflection.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using AM.GUI.Theme;
using QuadeDor.GUI;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
    class TabbedPropertyGrid : ColorizedPropertyGrid
    {
        private ToolStripButton _resetButton;
        internal TabbedPropertyGrid()
      
        {
            // The base PropertyGrid's toolbar is its one ToolStrip child (index 3 on .NET; Mono
            // orders the children otherwise).
            ToolStrip toolStrip = Controls.OfType<ToolStrip>().First();
            toolStrip.Items.Add(new ToolStripSeparator());
            // Starts disabled until a selection with a changed custom value enables it.
            _resetButton = new ToolStripButton(Resources.misc_cancel);
            _resetButton.ImageAlign = ContentAlignment.TopCenter;
            _resetButton.ImageScaling = ToolStripItemImageScaling.SizeToFit;
            _resetButton.Click += onResetButtonClick;
            _resetButton.Enabled = false;
            toolStrip.Items.Add(_resetButton);
        }

        protected override void OnSelectedGridItemChanged(SelectedGridItemChangedEventArgs e)
        {
            base.OnSelectedGridItemChanged(e);
            if (SelectedGridItem != null 
                && SelectedGridItem.PropertyDescriptor != null 
                && SelectedGridItem.PropertyDescriptor is CustomEditablePropertyDescriptor)
            {
                // Selecting an item with another descriptor type, or none, leaves the button state
                // as it was.
                _resetButton.Enabled = (SelectedGridItem.PropertyDescriptor as CustomEditablePropertyDescriptor).ValueChanged;
            }
        }

        private void onResetButtonClick(object sender, EventArgs e)
        {
            if (SelectedGridItem != null && SelectedGridItem.PropertyDescriptor != null)
            {
                // Only items with a descriptor are reset; a category row with none is skipped.
                SelectedGridItem.PropertyDescriptor.ResetValue(SelectedObject);
                // Redraws so the reset value shows at once.
                Refresh();         
            }

        }

        protected override bool ProcessTabKey(bool forward)
        {
            // Controls[2] is taken as the inner grid view, whose private allGridEntries field
            // holds the entries.
            var tbl = Controls[2];
            List<GridItem> a = (tbl.GetType().GetField("allGridEntries", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tbl) as System.Collections.IEnumerable).Cast<GridItem>().ToList();
            // IndexOf gives -1 when the selection isn't in that list, so a forward Tab then
            // selects entry 0; on the last entry or with Shift+Tab the base handling runs.
            int curIndex = a.IndexOf(SelectedGridItem);
            if (forward && curIndex < a.Count - 1)
            {
                a[curIndex + 1].Select();
                return true;
            }
            else
                return base.ProcessTabKey(forward);
        }
    }
}
