/*
 * Converts a boxed uint BACnet value into a percentage between two text bounds, using truncating
 * integer arithmetic.
 */
using System;

namespace QuadeDor.bacnetwrapper_run.Utils.Indicators
{
    class UnsignedIntIndicator : IIndicator
    {
        #region Public methods

        public int GetValue(object bacnetValue, string minValue, string maxValue)
        {
            if (bacnetValue.GetType() != typeof(uint))
            {
                throw new IndicatorException(Properties.Resources.InvalidType);
            }

            uint value = (uint)bacnetValue;
            uint min = BacnetStringConverter.ToUnsignedInt(minValue);
            uint max = BacnetStringConverter.ToUnsignedInt(maxValue);

            // The (long) cast makes the span subtraction signed, so swapped bounds still give a
            // positive span. For example, with min 30, max 10 and value 25: 100 × (25 − 10) / 20 =
            // 75.
            return (int)(100L * (value - Math.Min(max, min)) / Math.Abs((long)max - min));
        }

        #endregion Public methods
    }
}
