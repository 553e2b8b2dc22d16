/*
 * Lets the user pick one date on a month calendar, with the other dates already in use shown in
 * bold. The chosen value is kept in Date as the selection changes, and the caller reads it after
 * checking that the dialog ended with OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
  internal partial class DateSelectionForm : AM.GUI.Theme.ColorizedForm
  {
    private List<DateTime> _existedDates;

    internal DateTime Date { get; private set; }

    internal DateSelectionForm(DateTime date, IEnumerable<DateTime> existedDates)
    {
      InitializeComponent();

      _existedDates = new List<DateTime>(existedDates);
      // Removes one occurrence of the starting date so that date is not bolded as if another entry
      // already used it.
      _existedDates.Remove(date);

      Date = date;
    }

    private void onLoad(object sender, EventArgs e)
    {
      monthCalendar.SetDate(Date);
      monthCalendar.BoldedDates = _existedDates.ToArray();
    }

    private void onDateChanged(object sender, DateRangeEventArgs e)
    {
      Date = monthCalendar.SelectionStart;
    }

    private void onCancel(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      if (keyData == Keys.Escape)
      {
        DialogResult = DialogResult.Cancel;
        Close();
        return true;
      }
      return base.ProcessCmdKey(ref msg, keyData);
    }

    private void onOk(object sender, EventArgs e)
    {
      DialogResult = DialogResult.OK;
      Close();
    }
  }
}
