/*
 * Carries the property values delivered by a subscriber. Null is rejected, so handlers can
 * enumerate Values without checking, and the given collection reference is kept as is.
 */
using System;
using System.Collections.Generic;
using System.IO.BACnet;

namespace QuadeDor.bacnetwrapper_run.Utils.Subscribe
{
    internal class ReceivePropertiesEventArgs : EventArgs
    {
        internal ICollection<BacnetPropertyValue> Values { get; private set; }

        public ReceivePropertiesEventArgs(ICollection<BacnetPropertyValue> values)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            Values = values;
        }
    }
}
