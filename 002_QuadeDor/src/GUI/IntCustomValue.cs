/*
 * Edits an integer person field with a numeric spinner in a dropdown. The spinner is limited to an
 * optional range that defaults to the full int range.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace QuadeDor.GUI
{
    class IntCustomValue : CustomUIEditorValue
    {
        private int _minValue;
        private int _maxValue;

        internal IntCustomValue(PersonField personField,
            int minValue = int.MinValue, int maxValue = int.MaxValue) : base(personField)
        {
            _minValue = minValue;
            _maxValue = maxValue;
        }

        internal override void EditValue(IWindowsFormsEditorService service)
        {
            // The field value must be a boxed int.
            int iv = (int)PersonFieldInstance.Value;
            // Minimum and Maximum are assigned before Value in the initializer. NumericUpDown
            // rejects a Value outside its range, so the current value must lie between min and
            // max.
            var ctrl = new NumericUpDown()
            {
                BorderStyle = BorderStyle.None,
                Dock = DockStyle.Fill,
                Minimum = _minValue,
                Maximum = _maxValue,
                Value = iv,
            };

            service.DropDownControl(ctrl);
            // The decimal result is cast back to int; the range keeps it within int.
            PersonFieldInstance.Value = (int)ctrl.Value;
        }
    }
}
