/*
 * Edits a boolean person field through a two-item list dropped down under the grid cell, where the
 * first item means true and the second false. The choice is written back to the field once the
 * dropdown closes.
 */
using QuadeDor.account_manager_run.Properties;
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace QuadeDor.GUI
{
    class BoolCustomValue : CustomUIEditorValue
    {
        internal BoolCustomValue(PersonField personField) : base(personField)
        { }

        internal override void EditValue(IWindowsFormsEditorService service)
        {
            // The field value must be a boxed bool, or the cast throws.
            bool bv = (bool)PersonFieldInstance.Value;

            var ctrl = new ListBox()
            {
                BorderStyle = BorderStyle.None,
                Dock = DockStyle.Fill,
            };

            ctrl.Items.Add(Resources.GUICustomValueBoolTrue);
            ctrl.Items.Add(Resources.GUICustomValueBoolFalse);

            ctrl.SelectedIndex = bv ? 0 : 1;
            // The handler is attached after the initial SelectedIndex is set, so presetting the
            // selection does not fire it and end the dropdown at once.
            ctrl.SelectedValueChanged += onListBoxSelectedValueChanged;

            // Blocks until the dropdown closes; only then is the selected index read back.
            service.DropDownControl(ctrl);

            PersonFieldInstance.Value = ctrl.SelectedIndex == 0;
        }

        private void onListBoxSelectedValueChanged(object sender, EventArgs e)
        {
            // Sends Enter as soon as the selection changes, so one click on an item ends the
            // dropdown without a second action.
            SendKeys.Send("{ENTER}");
        }

        public override string ToString()
        {
            if ((bool)PersonFieldInstance.Value == false)
                return Resources.GUICustomValueBoolFalse;
            return Resources.GUICustomValueBoolTrue;
        }
    }
}
