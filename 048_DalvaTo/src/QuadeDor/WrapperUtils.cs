/*
 * Maps access-type numbers to a display name and color, and exposes the smallest and largest known
 * number, which Parse uses as the valid range for interval types. The table is built once in the
 * static constructor before any member is used, so the bounds are ready whenever they are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace QuadeDor
{
    internal static class WrapperUtils
    {
        private static Dictionary<int, Tuple<string, Color>> _acsTypeToNameAndColor;

        /// <summary>
        /// Set from the table keys, giving 24 and 1 with the entries below; any integer between
        /// them passes the range check, so a type in that range without a key would get the
        /// fallback color.
        /// </summary>
        internal static int MaxAcsTypeDigit { get; private set; }
        internal static int MinAcsTypeDigit { get; private set; }

        static WrapperUtils()
        {
            _acsTypeToNameAndColor = new Dictionary<int, Tuple<string, Color>>
            {
                {1, Tuple.Create("Read only", Color.White)},
                {2, Tuple.Create("Card and Pass", Color.DarkOrange)},
                {3, Tuple.Create("Card", Color.Chocolate)},
                {4, Tuple.Create("Card or Pass", Color.Peru)},
                {5, Tuple.Create("FP", Color.Cyan)},
                {6, Tuple.Create("FP and Pass", Color.Turquoise)},
                {7, Tuple.Create("FP or Card", Color.MediumAquamarine)},
                {8, Tuple.Create("FP and Card", Color.LightSeaGreen)},
                {9, Tuple.Create("FP and Pass and Card", Color.Teal)},
                {10, Tuple.Create("Face or FP or Card or Pass", Color.Firebrick)},
                {11, Tuple.Create("Face and FP", Color.IndianRed)},
                {12, Tuple.Create("Face and Pass", Color.Tomato)},
                {13, Tuple.Create("Face and Card", Color.LightSalmon)},
                {14, Tuple.Create("Face", Color.PeachPuff)},
                {15, Tuple.Create("Employee no and Pass", Color.SlateBlue)},
                {16, Tuple.Create("FP or Pass", Color.MediumOrchid)},
                {17, Tuple.Create("Employee and FP", Color.Thistle)},
                {18, Tuple.Create("Employee and FP and Pass", Color.LavenderBlush)},
                {19, Tuple.Create("Face and FP and Card", Color.OliveDrab)},
                {20, Tuple.Create("Face and Pass and FP", Color.YellowGreen)},
                {21, Tuple.Create("Employee and Face", Color.PaleGreen)},
                {22, Tuple.Create("Face or Face and Card", Color.GreenYellow)},
                {23, Tuple.Create("Fingerprint or Face", Color.Plum)},
                {24, Tuple.Create("Card or Face or Pass", Color.SpringGreen)}
            };

            MaxAcsTypeDigit = _acsTypeToNameAndColor.Max(t => t.Key);
            MinAcsTypeDigit = _acsTypeToNameAndColor.Min(t => t.Key);
        }

        /// <summary>
        /// Returns the color for a known type, for example 3 gives Chocolate; any unknown type,
        /// including 0 or negatives, gives Black. Interval calls this once in its constructor.
        /// </summary>
        internal static Color GetAcsColor(int type)
        {
            Tuple<string, Color> acsParams;
            if (!_acsTypeToNameAndColor.TryGetValue(type, out acsParams))
                return Color.Black;

            return acsParams.Item2;
        }
    }
}
