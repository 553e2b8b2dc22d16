/*
 * Converts a boxed double BACnet value into a whole-number percentage of the range between two
 * bounds given as text, and throws IndicatorException for any other boxed type.
 */
using System;

namespace QuadeDor.bacnetwrapper_run.Utils.Indicators
{
    class DoubleIndicator : IIndicator
    {
        #region Public methods

        public int GetValue(object bacnetValue, string minValue, string maxValue)
        {
            if (bacnetValue.GetType() != typeof(double))
            {
                throw new IndicatorException(Properties.Resources.InvalidType);
            }

            double value = (double)bacnetValue;
            double min = BacnetStringConverter.ToReal(minValue);
            double max = BacnetStringConverter.ToReal(maxValue);

            // The bounds can come in either order. For example, with min "50", max "0" and value
            // 20, the span is 50 and the lower bound is 0, so 100/50 × 20 gives 40. Values outside
            // the bounds are not clamped, so they give results below 0 or above 100.
            return (int)Math.Round((100 / Math.Abs(max - min)) * (value - Math.Min(max, min)));
        }

        #endregion Public methods
    }
}
