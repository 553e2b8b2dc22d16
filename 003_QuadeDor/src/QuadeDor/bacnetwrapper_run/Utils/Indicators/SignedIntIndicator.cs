/*
 * Converts a boxed int BACnet value into a percentage between two text bounds, using integer
 * arithmetic rather than rounding.
 */
using System;

namespace QuadeDor.bacnetwrapper_run.Utils.Indicators
{
    class SignedIntIndicator : IIndicator
    {
        #region Public methods

        public int GetValue(object bacnetValue, string minValue, string maxValue)
        {
            if (bacnetValue.GetType() != typeof(int))
            {
                throw new IndicatorException(Properties.Resources.InvalidType);
            }

            int value = (int)bacnetValue;
            int min = BacnetStringConverter.ToSignedInt(minValue);
            int max = BacnetStringConverter.ToSignedInt(maxValue);

            // The 100L makes the multiplication and division run in long. Division truncates: with
            // value -5, min -10 and max 10 the result is 100 × 5 / 20 = 25, and a value two thirds
            // of the way along gives 66, not 67.
            return (int)(100L * (value - Math.Min(max, min)) / Math.Abs(max - min));
        }

        #endregion Public methods
    }
}
