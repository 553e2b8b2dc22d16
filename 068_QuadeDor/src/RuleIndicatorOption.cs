/*
 * Builds an indicator option from one "IND" parameter row and tests whether a variable's number
 * lies within its value range. The row also holds a scale range and an RGB colour. TryCreateOption
 * accepts a row only when its "use" field is exactly "1" and both ranges are in order. Check
 * stores the scale bounds and colour on the object but never reads them. It converts the value
 * through Convert.ToDecimal and treats any conversion failure as no match.
 */
using System;
using DRAREREX.Misc;

namespace QuadeDor
{
    internal class RuleIndicatorOption : RuleOption
    {
        internal int ValueMin { get; private set; }
        internal int ValueMax { get; private set; }
        internal int ScaleMin { get; private set; }
        internal int ScaleMax { get; private set; }
        internal byte ColorRed { get; private set; }
        internal byte ColorGreen { get; private set; }
        internal byte ColorBlue { get; private set; }

        private RuleIndicatorOption(int number, int vMin, int vMax, int sMin, int sMax, byte r, byte g, byte b)
            : base(number)
        {
            ValueMin = vMin;
            ValueMax = vMax;
            ScaleMin = sMin;
            ScaleMax = sMax;
            ColorRed = r;
            ColorGreen = g;
            ColorBlue = b;
        }

        internal static bool TryCreateOption(Msg prms, int i, out RuleIndicatorOption dest)
        {
            dest = null;

            var isUsed = Utils.GetFmtStr(prms, i, "use", "IND");
            // Any value other than the literal "1", including null or "true", leaves the row
            // unused.
            if (isUsed != "1")
            {
                return false;
            }

            var vMin = Utils.GetFmtInt(prms, i, "min", "IND");
            var vMax = Utils.GetFmtInt(prms, i, "max", "IND");
            var scaleMin = Utils.GetFmtInt(prms, i, "scl_min", "IND");
            var scaleMax = Utils.GetFmtInt(prms, i, "scl_max", "IND");
            // If either range is reversed, the whole row is rejected; equal ends are allowed.
            if (vMin > vMax || scaleMin > scaleMax)
            {
                return false;
            }

            dest = new RuleIndicatorOption(Utils.GetFmtInt(prms, i, "num", "IND"), vMin, vMax, scaleMin, scaleMax,
                (byte)Utils.GetFmtInt(prms, i, "clr_r", "IND"),
                (byte)Utils.GetFmtInt(prms, i, "clr_g", "IND"),
                (byte)Utils.GetFmtInt(prms, i, "clr_b", "IND"));

            return true;
        }
        
        internal override bool Check(SNMPVariable variable)
        {
            // The try turns an exception from Convert.ToDecimal, such as a value out of decimal's
            // range, into a false result instead of letting it escape.
            try
            {
                decimal resultValue;
                switch (variable.Type)
                {
                    case SNMPFrame.Integer:
                    case SNMPFrame.Counter32:
                    case SNMPFrame.Gauge32:
                    case SNMPFrame.Opaque:
                    case SNMPFrame.Counter64:
                        // Convert.ToDecimal accepts the boxed value whatever its numeric type,
                        // unlike the exact unboxing casts the digit option uses.
                        resultValue = Convert.ToDecimal(variable.Value);
                        break;
                    default:
                        return false;
                }
                // Both bounds are inclusive, as in the digit option.
                return resultValue >= ValueMin && resultValue <= ValueMax;
            }
            catch
            {
                return false;
            }            
        }
    }
}
