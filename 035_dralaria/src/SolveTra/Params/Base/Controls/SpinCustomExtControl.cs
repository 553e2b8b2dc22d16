/*
 * Drop-down editor for whole-number parameters. It is a NumericUpDown bounded by the parameter's
 * range constraint, or by the full int range when there is none, and it returns its value as an
 * int.
 */
using AM.Extension.GUI;
using dralaria.dralaria_extlib.models;
using System;
using System.Windows.Forms;

namespace SolveTra.Params.Base.Controls
{
    class SpinCustomExtControl : DroppedCustomExtControl
    {
        NumericUpDown _numeric;

        internal SpinCustomExtControl(Param param, object currentValue)
        {
            if (param == null)
            {
                throw new ArgumentNullException("param");
            }

            _numeric = new NumericUpDown
            {
                Dock = DockStyle.Top,
                DecimalPlaces = 0,
                Minimum = param.RangeConstraint?.Min ?? int.MinValue,
                Maximum = param.RangeConstraint?.Max ?? int.MaxValue,
                Value =  (currentValue as int?) ?? param.RangeConstraint?.Default ?? Convert.ToInt32(param.DefaultValue)
            };

            Controls.Add(_numeric);
            Height = _numeric.Height;
        }

        public override object GetResult()
        {
            return Convert.ToInt32(_numeric.Value);
        }

        protected override void Dispose(bool disposing)
        {
            _numeric?.Dispose();
            base.Dispose(disposing);
        }
    }
}
