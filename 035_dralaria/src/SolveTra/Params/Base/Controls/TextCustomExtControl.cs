/*
 * Fallback drop-down editor: a one-line text box filled with the current value's text, else the
 * parameter default's text, else empty. It returns whatever text was typed.
 */
using AM.Extension.GUI;
using dralaria.dralaria_extlib.models;
using System;
using System.Windows.Forms;

namespace SolveTra.Params.Base.Controls
{
    class TextCustomExtControl : DroppedCustomExtControl
    {
        TextBox _textBox;

        internal TextCustomExtControl(Param param, object currentValue)
        {
            if(param == null)
            {
                throw new ArgumentNullException("param");
            }

            _textBox = new TextBox
            {
                Dock = DockStyle.Top,
                Text = currentValue?.ToString() ?? param?.DefaultValue?.ToString() ?? string.Empty
            };

            Controls.Add(_textBox);
            // The control takes the text box's height, so the drop-down is exactly one line tall.
            Height = _textBox.Height;
        }

        public override object GetResult()
        {
            return _textBox.Text;
        }

        protected override void Dispose(bool disposing)
        {
            _textBox?.Dispose();
            base.Dispose(disposing);
        }
    }
}
