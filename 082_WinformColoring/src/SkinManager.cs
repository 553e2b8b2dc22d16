using System.Resources;
using System.Windows.Forms;
using WinformColoring.Interfaces;
using WinformColoring.Themes.Light;

namespace WinformColoring
{
    /// <summary>
    /// Keeps a form in one look: setting Theme detaches the old look's handlers and colours the form
    /// and every control on it with the new one. The light look is the default.
    /// </summary>
    public class SkinManager
    {
        readonly Form _form;
        ITheme _theme;

        public SkinManager(Form form, ResourceManager resourceManager)
        {
            _form = form;
            Theme = new LightTheme(resourceManager);
        }

        public ITheme Theme
        {
            get { return _theme; }
            set
            {
                (_theme as Theme)?.UnsubscribeEvents();
                _theme = value;
                _theme.ColoringForm(_form);
                if (_form.ContextMenuStrip != null)
                    _theme.ColoringContextMenuStrip(_form.ContextMenuStrip);
                foreach (Control control in _form.Controls)
                    Coloring(control);
            }
        }

        void Coloring(Control control)
        {
            switch (control)
            {
                case FastColoredTextBoxNS.FastColoredTextBox box: _theme.ColoringFastColoredTextBox(box); break;
                case Button button: _theme.ColoringButton(button); break;
                case ComboBox comboBox: _theme.ColoringComboBox(comboBox); break;
                case SplitContainer splitContainer: _theme.ColoringSplitContainer(splitContainer); break;
                case SplitterPanel splitterPanel: _theme.ColoringSplitterPanel(splitterPanel); break;
                case Label label: _theme.ColoringLabel(label); break;
                case TextBox textBox: _theme.ColoringTextBox(textBox); break;
                case CheckBox checkBox: _theme.ColoringCheckBox(checkBox); break;
                case MenuStrip menuStrip: _theme.ColoringMenuStrip(menuStrip); break;
                case StatusStrip statusStrip: _theme.ColoringStatusStrip(statusStrip); break;
                case GroupBox groupBox: _theme.ColoringGroupBox(groupBox); break;
                case DateTimePicker dateTimePicker: _theme.ColoringDateTimePicker(dateTimePicker); break;
                case CheckedListBox checkedListBox: _theme.ColoringCheckedListBox(checkedListBox); break;
                default: _theme.ColoringUnknowControl(control); break;
            }
            if (control.ContextMenuStrip != null)
                _theme.ColoringContextMenuStrip(control.ContextMenuStrip);
            SetTheme(control, _theme);
            foreach (Control child in control.Controls)
                Coloring(child);
        }

        /// <summary>Colours what a host's own controls need beyond the common kinds; nothing here.</summary>
        protected virtual void SetTheme(Control control, object theme)
        {
        }
    }
}
