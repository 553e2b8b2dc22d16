/*
 * Drop-down editor that shows a parameter's enumeration items in a list box, preselects the item
 * matching the current or default value, and returns the chosen item's value. Choosing a different
 * item sends an Enter keystroke to the active window. GetResult then reads the selection.
 */
using AM.Extension.GUI;
using dralaria.dralaria_extlib.models;
using System;
using System.Linq;
using System.Windows.Forms;

namespace SolveTra.Params.Base.Controls
{
    class ComboBoxDroppedCustomExtControl : DroppedCustomExtControl
    {
        ListBox _listBox;

        internal ComboBoxDroppedCustomExtControl(Param param, object currentValue)
        {
            if(param == null)
            {
                throw new ArgumentNullException("param");
            }
            if (param.EnumConstraint == null)
            {
                throw new ArgumentException($"{nameof(param.EnumConstraint)} property is not set", nameof(param));
            }

            // A BindingContext of its own lets the DataSource binding fill the list before the
            // list box sits on any form.
            _listBox = new ListBox
            {
                BindingContext = new BindingContext(),
                Dock = DockStyle.Top,
                SelectionMode = SelectionMode.One,
                Margin = new Padding(0)
            };
            _listBox.DataSource = param.EnumConstraint.Items;
            // Shrinks the list box to fit when its items need less height than the default, so a
            // short list leaves no empty space below it.
            if(_listBox.PreferredHeight < _listBox.Height)
            {
                _listBox.Height = _listBox.PreferredHeight;
            }
            // Fallback order is the current value, then the constraint's default, then the
            // parameter's default. Items are compared by string form, so an int 2 and the text "2"
            // match.
            var selectedValue = (currentValue ?? param.EnumConstraint.Default ?? param.DefaultValue)?.ToString();
            var matchingItem = param.EnumConstraint.Items.FirstOrDefault(i => i.Value.ToString() == selectedValue);
            // When nothing matches, matchingItem is null and no item is selected.
            _listBox.SelectedItem = matchingItem;

            _listBox.SelectedValueChanged += listBoxSelectedValueChanged;
            Controls.Add(_listBox);
            // Caps the control's height at three pixels less than the list box's height.
            Height = Math.Min(Height, _listBox.Height - 3);
        }

        void listBoxSelectedValueChanged(object sender, EventArgs e)
        {
            SendKeys.Send("{ENTER}");
        }

        public override object GetResult()
        {
            // Returns null when no item is selected or the selection is not an EnumerationItem.
            return (_listBox.SelectedItem as EnumerationItem)?.Value;
        }

        protected override void Dispose(bool disposing)
        {
            _listBox?.Dispose();
            base.Dispose(disposing);
        }
    }
}
