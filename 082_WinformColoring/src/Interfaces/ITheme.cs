/*
 * Declares one colouring method for each WinForms control type a theme restyles, including the
 * FastColoredTextBox editor, menus, strips, split panels and list boxes. ColoringUnknowControl
 * accepts any Control, covering types that have no method of their own. Each method takes the
 * control to restyle and returns nothing, so changes are made on the passed control.
 */
using FastColoredTextBoxNS;
using System.Windows.Forms;

namespace WinformColoring.Interfaces

{
    public interface ITheme
    {
        void ColoringForm(Form form);
        void ColoringButton(Button button);
        void ColoringComboBox(ComboBox comboBox);
        void ColoringSplitContainer(SplitContainer splitContainer);
        void ColoringLabel(Label label);
        void ColoringFastColoredTextBox(FastColoredTextBox fastColoredTextBox);
        void ColoringContextMenuStrip(ContextMenuStrip contextMenuStrip);
        void ColoringTextBox(TextBox textBox);
        void ColoringCheckBox(CheckBox checkBox);
        void ColoringMenuStrip(MenuStrip menuStrip);
        void ColoringSplitterPanel(SplitterPanel splitterPanel);
        void ColoringStatusStrip(StatusStrip statusStrip);
        void ColoringGroupBox(GroupBox groupBox);
        void ColoringDateTimePicker(DateTimePicker dateTimePicker);
        void ColoringCheckedListBox(CheckedListBox checkedListBox);
        void ColoringUnknowControl(Control control);
    }
}
