using System;
using System.Linq;
using System.Globalization;

namespace QuadeDor
{
  internal abstract class RuleOption
  {
    internal readonly int Number;
    protected RuleOption(int number)
    {
      Number = number;
    }
    /// <summary>
    /// True when this option's condition holds for the read value.
    /// </summary>
    internal abstract bool Check(RegisterValue value);

    /// <summary>
    /// Order matters: booleans first, then UInt64 before Int64 so non-negative integers always come
    /// out unsigned, then decimal before double and float. Because double parses nearly anything
    /// decimal does not, the float branch is seldom reached. Example: "5" gives UInt64 5, "-5"
    /// gives Int64 -5, "1.5" gives decimal 1.5.
    /// </summary>
    protected static bool tryParseDigitalValue(string source, out object result)
    {
      if(string.IsNullOrEmpty(source))
      {
        result = null;
        return false;
      }

      if(source == "false" || source == "False")
      {
        result = false;
        return true;
      }
      if (source == "true" || source == "True")
      {
        result = true;
        return true;
      }

      UInt64 uintRes;
      if(UInt64.TryParse(source, out uintRes))
      {
        result = uintRes;
        return true;
      }

      Int64 intRes;
      if (Int64.TryParse(source, out intRes))
      {
        result = intRes;
        return true;
      }

      decimal decimalRes;
      if (decimal.TryParse(source, NumberStyles.Any,
        CultureInfo.InvariantCulture, out decimalRes))
      {
        result = decimalRes;
        return true;
      }

      double doubleRes;
      if (double.TryParse(source, NumberStyles.Any,
        CultureInfo.InvariantCulture, out doubleRes))
      {
        result = doubleRes;
        return true;
      }

      float floatRes;
      if (float.TryParse(source, NumberStyles.Any,
        CultureInfo.InvariantCulture, out floatRes))
      {
        result = floatRes;
        return true;
      }

      result = null;
      return false;
    }
  }
}
