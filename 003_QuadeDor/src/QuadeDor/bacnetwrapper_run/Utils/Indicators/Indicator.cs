/*
 * Routes a BacnetValue to the percentage converter registered for its application tag. Each
 * converter then checks the boxed value's exact runtime type, parses the two text bounds, and
 * scales the value between them.
 */
using System.Collections.Generic;
using System.IO.BACnet;

namespace QuadeDor.bacnetwrapper_run.Utils.Indicators
{
    class Indicator
    {
        /// <summary>
        /// There is one shared converter per numeric tag. The dictionary is only read after it is
        /// initialised, so every call for the same tag uses the same instance.
        /// </summary>
        private static Dictionary<BacnetApplicationTags, IIndicator> _indicatorCollection =
    new Dictionary<BacnetApplicationTags, IIndicator>
    {
        { BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, new UnsignedIntIndicator() },
        { BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT, new SignedIntIndicator() },
        { BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, new RealIndicator() },
        { BacnetApplicationTags.BACNET_APPLICATION_TAG_DOUBLE, new DoubleIndicator() },
    };

        /// <summary>
        /// A tag that has no converter, such as boolean or string, throws UnsupportedType here. A
        /// registered tag whose Value has a different runtime type throws InvalidType inside the
        /// converter.
        /// </summary>
        public static int GetValue(BacnetValue bacnetValue, string minValue, string maxValue)
        {
            IIndicator indicatorItem = null;
            if (!_indicatorCollection.TryGetValue(bacnetValue.Tag, out indicatorItem))
            {
                throw new IndicatorException(Properties.Resources.UnsupportedType);
            }

            return indicatorItem.GetValue(bacnetValue.Value, minValue, maxValue);
        }
    }
}
