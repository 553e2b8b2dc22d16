/*
 * Lists the persons whose validation failed, one row each, and shows the error text of the row the
 * user selects. The constructor wraps each person and its result in a PersonValidationListItem.
 * Selecting exactly one row writes that result's messages into the rich text box below the list,
 * and Escape closes the dialog with Cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using AM.GUI.Theme;

using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
    internal partial class ModifyConflictsDialog : ColorizedForm
    {
        internal ModifyConflictsDialog() { InitializeComponent(); }
        internal ModifyConflictsDialog(List<Tuple<Person, Person.ICommonValidationResult>> badSync)
            : this()
        {
            Icon = account_manager_run.Properties.Resources.person_small_icon;
            var listItems = badSync.Select(p => new PersonValidationListItem(p.Item1, p.Item2)).ToArray();

            mainListView.BeginUpdate();
            // The icons are loaded before the rows are added, and both steps sit inside
            // BeginUpdate/EndUpdate so the list repaints once.
            mainListView.SmallImageList = new ImageList();
            mainListView.SmallImageList.ColorDepth = ColorDepth.Depth32Bit;
            mainListView.SmallImageList.ImageSize = new Size(16,16);
            PersonIconsHelper.FillImageList(mainListView.SmallImageList.Images, false);
            mainListView.Items.AddRange(listItems);
            mainListView.EndUpdate();
        }

        private void appendErrorText(params string[] texts)
        {
            foreach (var text in texts)
            {
                // Null or blank messages are skipped, so a category with no error adds no empty
                // line, and each message ends with a carriage return.
                if(!string.IsNullOrWhiteSpace(text))
                {
                    errorsRichText.AppendText(text);
                    errorsRichText.AppendText("\r");
                }
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
                Close();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        void onSelectedIndexChanged(object sender, EventArgs e)
        {
            // With no rows or several rows selected, the pane is cleared and no errors are shown.
            if(mainListView.SelectedItems.Count != 1)
            {
                errorsRichText.Clear();
                return;
            }
            var validation = (mainListView.SelectedItems[0] as PersonValidationListItem).ValidationResult;
            errorsRichText.SuspendLayout();
            appendErrorText(validation.RequiredOptionsError, validation.UniqueOptionsError, validation.OtherErrors, validation.CardsValidation.LimitsError, validation.CardsValidation.ValidationErrors); 
            errorsRichText.ResumeLayout();
        }
    }
}
