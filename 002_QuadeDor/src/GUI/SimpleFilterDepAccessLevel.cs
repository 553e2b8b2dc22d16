/*
 * Filters departments by access level through a drop-down whose index 0 is the "any" entry,
 * followed by the two fixed levels and then every level from storage. Filter keeps only
 * departments whose AccessLevels contain the selected level. Picking an item directly, or through
 * the search dialog, raises SelectedValueChanged, which reports the change through
 * onFilterOptionChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuadeDor.GUI;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
    internal partial class SimpleFilterDepAccessLevel : SimpleSearchFilterBase<Department>
    {
        internal SimpleFilterDepAccessLevel ()
        {
            InitializeComponent();
            _depLevelCombo.Items.Add(account_manager_run.Properties.Resources.GUIDepSearchALAny);
            _depLevelCombo.Items.Add(AccessLevel.Everywhere);
            _depLevelCombo.Items.Add(AccessLevel.Nowhere);
            _depLevelCombo.Items.AddRange(CoreSingleton.Get().Storage.AccessLevels.ToArray());
            // Index 0 is the "any" entry, so a new filter passes every department until a level is
            // chosen.
            _depLevelCombo.SelectedIndex = 0;
        }

        internal override IEnumerable<Department> Filter(IEnumerable<Department> current)
        {
            if (_depLevelCombo.SelectedIndex != 0)
            {
                AccessLevel level = _depLevelCombo.SelectedItem as AccessLevel;
                return current.Where(d => d.AccessLevels.Contains(level));
            }
            return current;
        }

        private void onDepLevelComboSelectedValueChanged(object sender, EventArgs e)
        {
            this.onFilterOptionChanged();
        }

        private void onDepLevelSearchButtonClick(object sender, EventArgs e)
        {
            AccessLevel foundLevel;
            ObjListSearchFormBase<AccessLevel> form = ObjListSearchFormBase<AccessLevel>.CreateAccessLevelSearchForm();
            if (form.DoSearch(out foundLevel))
            {
                // Assigning SelectedItem raises SelectedValueChanged, so the handler above reports
                // the new choice.
                _depLevelCombo.SelectedItem = foundLevel;
            }
        }
    }
}
