using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using FastColoredTextBoxNS;
using WinformColoring.FCTB;
using WinformColoring.Interfaces;

namespace WinformColoring
{
    /// <summary>
    /// Base of the looks: colours each kind of control from the colour scheme, and gives a control the
    /// host's image named "{theme name}_{control name}_{state}" (state from the control's Tag, empty
    /// when none), as in Dark_btnSendScript_Saved.
    /// </summary>
    public abstract class Theme : ITheme
    {
        protected IColorScheme _colorScheme;
        readonly ResourceManager _imageResources;

        public string Name { get; }

        protected Theme(IColorScheme colorScheme, string name, ResourceManager resourceManager)
        {
            _colorScheme = colorScheme;
            Name = name;
            _imageResources = resourceManager;
        }

        /// <summary>Detaches the handlers this look put on controls, before another look takes over.</summary>
        internal abstract void UnsubscribeEvents();

        /// <summary>The host's image for this look, control and state, or null when it has none.</summary>
        protected Image GetImage(string controlName, object state)
        {
            if (_imageResources == null || string.IsNullOrEmpty(controlName))
                return null;
            try
            {
                return _imageResources.GetObject(Name + "_" + controlName + "_" + state) as Image;
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }

        public virtual void ColoringForm(Form form)
        {
            form.BackColor = _colorScheme.MainColor;
            form.ForeColor = _colorScheme.MainFontColor;
        }

        public virtual void ColoringButton(Button button)
        {
            button.BackColor = _colorScheme.ThirdColor;
            button.ForeColor = _colorScheme.MainFontColor;
            var image = GetImage(button.Name, button.Tag);
            if (image != null)
                button.Image = image;
        }

        public virtual void ColoringComboBox(ComboBox comboBox)
        {
            comboBox.BackColor = _colorScheme.SecondaryColor;
            comboBox.ForeColor = _colorScheme.MainFontColor;
        }

        public virtual void ColoringSplitContainer(SplitContainer splitContainer)
        {
            splitContainer.BackColor = _colorScheme.ThirdColor;
        }

        public virtual void ColoringLabel(Label label)
        {
            label.ForeColor = _colorScheme.MainFontColor;
        }

        /// <summary>The editor's colours and its script colouring with this scheme's text styles.</summary>
        public virtual void ColoringFastColoredTextBox(FastColoredTextBox fastColoredTextBox)
        {
            fastColoredTextBox.BackColor = _colorScheme.SecondaryColor;
            fastColoredTextBox.ForeColor = _colorScheme.MainFontColor;
            new ScriptColoring(_colorScheme.TextStyles).InitSyntaxhighlight(fastColoredTextBox);
        }

        public virtual void ColoringContextMenuStrip(ContextMenuStrip contextMenuStrip)
        {
            ColoringToolStrip(contextMenuStrip);
        }

        public virtual void ColoringTextBox(TextBox textBox)
        {
            textBox.BackColor = _colorScheme.SecondaryColor;
            textBox.ForeColor = _colorScheme.MainFontColor;
        }

        public virtual void ColoringCheckBox(CheckBox checkBox)
        {
            checkBox.BackColor = _colorScheme.MainColor;
            checkBox.ForeColor = _colorScheme.MainFontColor;
        }

        public virtual void ColoringMenuStrip(MenuStrip menuStrip)
        {
            ColoringToolStrip(menuStrip);
        }

        public virtual void ColoringSplitterPanel(SplitterPanel splitterPanel)
        {
            splitterPanel.BackColor = _colorScheme.MainColor;
        }

        public virtual void ColoringStatusStrip(StatusStrip statusStrip)
        {
            ColoringToolStrip(statusStrip);
        }

        public virtual void ColoringGroupBox(GroupBox groupBox)
        {
            groupBox.BackColor = _colorScheme.MainColor;
            groupBox.ForeColor = _colorScheme.MainFontColor;
        }

        public virtual void ColoringDateTimePicker(DateTimePicker dateTimePicker)
        {
            dateTimePicker.CalendarMonthBackground = _colorScheme.SecondaryColor;
            dateTimePicker.CalendarForeColor = _colorScheme.MainFontColor;
        }

        public virtual void ColoringCheckedListBox(CheckedListBox checkedListBox)
        {
            checkedListBox.BackColor = _colorScheme.SecondaryColor;
            checkedListBox.ForeColor = _colorScheme.MainFontColor;
        }

        public virtual void ColoringUnknowControl(Control control)
        {
            control.BackColor = _colorScheme.MainColor;
            control.ForeColor = _colorScheme.MainFontColor;
        }

        void ColoringToolStrip(ToolStrip toolStrip)
        {
            toolStrip.BackColor = _colorScheme.ForthColor;
            toolStrip.ForeColor = _colorScheme.MainFontColor;
            ColoringItems(toolStrip.Items);
        }

        void ColoringItems(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                item.BackColor = _colorScheme.ForthColor;
                item.ForeColor = _colorScheme.MainFontColor;
                var image = GetImage(item.Name, item.Tag);
                if (image != null)
                    item.Image = image;
                var dropDown = item as ToolStripDropDownItem;
                if (dropDown != null && dropDown.HasDropDownItems)
                    ColoringItems(dropDown.DropDownItems);
            }
        }
    }
}
