/*
 * Converts a boxed float BACnet value into a rounded percentage between two text bounds, and
 * rejects every other boxed type with InvalidType.
 */
using System;

namespace QuadeDor.bacnetwrapper_run.Utils.Indicators
{
    class RealIndicator : IIndicator
    {
        #region Public methods

        public int GetValue(object bacnetValue, string minValue, string maxValue)
        {
            // The type check needs an exact match, so a boxed double or int is rejected even
            // though it could be converted. A null value throws NullReferenceException from
            // GetType.
            if (bacnetValue.GetType() != typeof(float))
            {
                throw new IndicatorException(Properties.Resources.InvalidType);
            }

            float value = (float)bacnetValue;
            float min = BacnetStringConverter.ToReal(minValue);
            float max = BacnetStringConverter.ToReal(maxValue);

            // Math.Round uses banker's rounding by default, so a raw 12.5 becomes 12 and 13.5
            // becomes 14.
            return (int)Math.Round((100 / Math.Abs(max - min)) * (value - Math.Min(max, min)));
        }

        #endregion Public methods
    }
}
