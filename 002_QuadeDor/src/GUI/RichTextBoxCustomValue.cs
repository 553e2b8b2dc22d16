/*
 * Edits a text field in a themed rich text box dropped down under the grid cell, and shows a
 * shortened form of the text in the grid.
 */
using AM.GUI.Theme;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace QuadeDor.GUI
{
    class RichTextBoxCustomValue : CustomUIEditorValue
    {
        internal RichTextBoxCustomValue(PersonField personField) : base(personField)
        {
        }

        internal override void EditValue(IWindowsFormsEditorService service)
        {
            string sv = PersonFieldInstance.Value as string;

            var rtb = new RichTextBox()
            {
                Text = sv,
                BorderStyle = BorderStyle.None,
                BackColor = Settings.Default.ListBackColor,
                ForeColor = Settings.Default.ListForeColor,
            };

            service.DropDownControl(rtb);
            // The box's text is written back whenever the dropdown closes, even when it is
            // unchanged.
            PersonFieldInstance.Value = rtb.Text;
        }

        public override string ToString()
        {
            string str = PersonFieldInstance.Value as string;
            // Text longer than 10 characters is cut: "Hello world!" shows as "Hello worl...".
            return (str.Length > 10) ? str.Substring(0, 10) + ("...") : str;
        }
    }
}
