/*
 * Keeps departments whose ExternalId contains the typed text, using an ordinal, case-sensitive
 * match; blank or whitespace-only text disables the filter. The change is reported only on Enter
 * or loss of focus, not on every keystroke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuadeDor.GUI;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
    internal partial class SimpleFilterDepExternalId : SimpleSearchFilterBase<Department>
    {
        internal SimpleFilterDepExternalId()
        {
            InitializeComponent();
        }

        internal override IEnumerable<Department> Filter(IEnumerable<Department> current)
        {
            if (!string.IsNullOrWhiteSpace(_depExternalIdText.Text))
            {
                // Where is deferred, so the box's text is read when the result is enumerated, not
                // when Filter is called.
                return current.Where(d => d.ExternalId.Contains(_depExternalIdText.Text));
            }
            return current;
        }

        private void onCoreIdTextLostFocus(object sender, EventArgs e)
        {
            this.onFilterOptionChanged();
        }

        private void onCoreNameTextKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyValue == 13) //Enter key
            {
                this.onFilterOptionChanged();
            }
        }
    }
}
