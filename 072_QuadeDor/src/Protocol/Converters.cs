/*
 * Turns raw sensor integers into display strings. Each method has the shape of
 * EventIOParamsConvert's delegate for Int32, UInt16 or UInt64, returning false with a null result
 * when the value falls outside its valid range.
 */
using System;
using System.Text;
using System.Linq;

namespace Protocol
{
    internal static class Converters
    {
        internal static bool TryConvertToDallasTemperature(int digits, out string result)
        {
            switch(digits)
            {
                // Status codes are matched before the range test, so 850, though inside the range,
                // reports a sensor state rather than 85.0°C.
                case 850:
                case 0x1388: { result = "Sensor not ready"; return true; }
                case 0x7D0: { result = "Value read error"; return true; }
                case 0xBB8: { result = "Not connected"; return true; }
                case 0xFA0: { result = "ID failed"; return true; }
            }

            // Valid readings are tenths of a degree from -55.0 to 115.0; for example, 235 gives
            // "23.5°C".
            if (digits >= -550 && digits <= 1150)
            {
                result = string.Format("{0:F1}°C", digits / 10D);
                return true;
            }

            result = null;
            return false;
        }

        internal static bool TryConvertsToAlcoInBlood(UInt16 digits, out string result)
        {
            // The low 14 bits hold the amount in thousandths, capped at 9999, and the top two bits
            // hold the test type: 0x4000 + 1234 reads as 1.234 with an active test.
            UInt16 alco = (UInt16)(digits & 0x3FFF);
            if (alco > 9999)
            {
                result = null;
                return false;
            }

            UInt16 testType = (UInt16)(digits >> 14);
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0:F3} perlims. ", alco / 1000D);
            switch (testType)
            {
                case 0x00:
                    {
                        sb.Append(" (Passive test)");
                        break;
                    }
                case 0x01:
                    {
                        sb.Append(" (Active test)");
                        break;
                    }
                default:
                    {
                        sb.Append(" (*Reserved*)");
                        break;
                    }
            }

            result = sb.ToString();
            return true;
        }        

        internal static bool TryConvertToEcoMixedAxis(UInt64 digits, out string result)
        {
            // Three signed 16-bit fields come from the low 48 bits, and the top 16 bits are
            // ignored. A field of 0xFFFF reads as -1, and any field outside ±8000 fails.
            Int16 x = (Int16)(digits & 0x000000000000FFFF);
            Int16 y = (Int16)((digits & 0x00000000FFFF0000) >> 16);
            Int16 z = (Int16)((digits & 0x0000FFFF00000000) >> 32);

            if ((new Int16[] { z, y, x }).Any(v => v < -8000 || v > 8000))
            {
                result = null;
                return false;
            }

            result = string.Format("Axis X: {0}, Axis Y: {1}, Axis Z: {2}", z, y, x);
            return true;
        }
    }
}
