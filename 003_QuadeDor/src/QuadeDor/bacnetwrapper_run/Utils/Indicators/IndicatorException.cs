/*
 * Exception that carries a resource message, thrown by the indicator converters when a tag or
 * value type is rejected.
 */
using System;

namespace QuadeDor.bacnetwrapper_run.Utils.Indicators
{
    class IndicatorException : Exception
    {
        public IndicatorException(string message) : base(message)
        {
        }
    }
}
