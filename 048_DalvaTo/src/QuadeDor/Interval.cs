/*
 * Holds one access-mode interval in minutes from midnight, with a display color looked up once
 * from its type; ends at or past 1440 are stored as 1439.
 */
using System.Drawing;

namespace QuadeDor
{
    internal class Interval
    {
        internal int AcsType { get; private set; }
        internal int BeginMinutes { get; set; }
        internal int EndMinutes { get; set; }
        internal Color Color { get; private set; }

        internal Interval(int acsType, int beginMinutes, int endMinutes)
        {
            AcsType = acsType;
            BeginMinutes = beginMinutes;
            EndMinutes = endMinutes >= 1440 ? 1439 : endMinutes;
            Color = WrapperUtils.GetAcsColor(acsType);
        }
    }
}
