/*
 * Property-grid value editor that only paints. It draws a star beside a value that is required but
 * invalid, or otherwise beside a changed value, each in its own color taken from settings.
 */
using AM.GUI.Theme;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Отображает звёздочку у обязательного незаполненного или у изменённого значения.
    /// </summary>
    internal class DefaultUIEditor : UITypeEditor
    {
        /// <summary>
        /// These flags are snapshots taken at construction; the editable descriptor builds a new
        /// editor each time one is requested.
        /// </summary>
        private bool _valueChanged;
        private bool _valueRequired;
        private bool _valueValid;

        private static readonly Font STAR_FONT =
            new Font(FontFamily.GenericSansSerif, 10f, FontStyle.Bold);
        /// <summary>
        /// The static brushes read their colors from settings only once, so later color changes in
        /// settings do not reach them.
        /// </summary>
        private static readonly Brush CHANGED_STAR_BRUSH =
            new SolidBrush(Settings.Default.StarChangedColor);
        private static readonly Brush REQUIRED_STAR_BRUSH =
            new SolidBrush(Settings.Default.StarRequiredColor);

        public DefaultUIEditor(bool changed, bool required, bool valid)
        {
            _valueChanged = changed;
            _valueRequired = required;
            _valueValid = valid;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            // Returning true is needed for the grid to call PaintValue.
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            // The required-but-invalid case wins: a value that is changed and also required and
            // invalid gets the required color.
            if (_valueRequired && !_valueValid)
                e.Graphics.DrawString(" * ", STAR_FONT, REQUIRED_STAR_BRUSH, e.Bounds);
            else if (_valueChanged)
                e.Graphics.DrawString(" * ", STAR_FONT, CHANGED_STAR_BRUSH, e.Bounds);
        }
    }
}
