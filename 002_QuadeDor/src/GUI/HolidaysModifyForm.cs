/*
 * Edits a copy of the holiday list in a list view, adding, removing and changing dates through
 * DateSelectionForm dialogs. The copy is sorted once and loaded into the view in the same order.
 * Each edit appends to or changes both the list and the view at the same position, so list index
 * and view index keep matching. Repeated dates are marked in the view and reduced to one entry
 * when the result is taken.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using QuadeDor.StorageObjects;
using JaldeRen;

namespace QuadeDor.GUI
{
  internal partial class HolidaysModifyForm : ModifyFormBase
  {
    private CoreMain _coreMain;

    protected override Guid formGuid
    {
      get { return Utils.HOLIDAYS_MODIFY_GUID; }
    }

    protected override System.Drawing.Size defaultFormClienSize
    {
      get { return new System.Drawing.Size(250, 300); }
    }

    internal HolidaysModifyForm(CoreMain coreMain)
    {
      // Works on a clone, so the caller's object only sees the edits if it takes GetResult.
      _coreMain = coreMain.Clone() as CoreMain;
      _coreMain.HolidaysList.Sort();
      InitializeComponent();

      GUIHelper.SetListViewDoubleBuffered(mainListView);
    }

    internal override StorageObject GetResult()
    {
      // Distinct keeps first-occurrence order, so [1 Jan, 1 Jan, 5 Jan] becomes [1 Jan, 5 Jan];
      // the same list instance is then cleared and refilled.
      var coreMainHolidaysList = _coreMain.HolidaysList.Distinct().ToList();
      _coreMain.HolidaysList.Clear();
      _coreMain.HolidaysList.AddRange(coreMainHolidaysList);

      return _coreMain;
    }

    private void onRemoveHoliday(object sender, EventArgs e)
    {
      if (mainListView.SelectedItems.Count == 1)
      {
        _coreMain.HolidaysList.RemoveAt(mainListView.SelectedIndices[0]);
        mainListView.Items.RemoveAt(mainListView.SelectedIndices[0]);

        checkUniqueDates();
      }
    }

    private void checkUniqueDates()
    {
      mainListView.BeginUpdate();
      foreach (HolidayListViewItem item in mainListView.Items)
      {
        // Marks an item when its date appears more than once in the list; for [1 Jan, 1 Jan, 5
        // Jan] both 1 Jan items are marked.
        item.Update(item.Date, _coreMain.HolidaysList.Count(h => h == item.Date) > 1);
      }
      mainListView.EndUpdate();
    }

    private void onAddHoliday(object sender, EventArgs e)
    {
      var result = new DateSelectionForm(DateTime.Now, _coreMain.HolidaysList);

      if (result.ShowDialog() == DialogResult.OK)
      {
        _coreMain.HolidaysList.Add(result.Date);
        // Appended at the end without re-sorting, which matches the position where Add put the
        // date in the list.
        mainListView.Items.Add(new HolidayListViewItem(result.Date)).Selected = true;

        checkUniqueDates();
      }
    }

    private void onHolidayDateSelected(object sender, ListViewItemSelectionChangedEventArgs e)
    {
      var selected = mainListView.SelectedItems.Count > 0;
      // The context menu offers Add only when nothing is selected and Remove only when something
      // is selected.
      addHolidayMenuItem.Visible = !selected;
      removeHolidayMenuItem.Visible = selected;
    }

    private void onLoad(object sender, EventArgs e)
    {
      mainListView.Items.AddRange(_coreMain.HolidaysList.Select(h => new HolidayListViewItem(h)).ToArray());

      checkUniqueDates();
    }

    private void onItemDoubleClick(object sender, MouseEventArgs e)
    {
      var result = new DateSelectionForm((mainListView.SelectedItems[0] as HolidayListViewItem).Date, _coreMain.HolidaysList);

      if (result.ShowDialog() == DialogResult.OK)
      {
        (mainListView.SelectedItems[0] as HolidayListViewItem).Update(result.Date, false);
        _coreMain.HolidaysList[mainListView.SelectedIndices[0]] = result.Date;

        checkUniqueDates();
      }
    }

    private void onCancel(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    private void onOk(object sender, EventArgs e)
    {
      DialogResult = DialogResult.OK;
      Close();
    }
  }
}
