/*
 * Defines two enums: SigmaType with two values, and Finger for the ten fingers.
 */
namespace QuadeDor.RalsalioLite_run
{
    public enum SigmaType
    {
        MORPHOWAVE,
        MASIGMA
    }

    public enum Finger
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no named finger.
        /// </summary>
        LeftLittle = 1,
        LeftRing = 2,
        LeftMiddle = 3,
        LeftIndex = 4,
        LeftThumb = 5,
        RightThumb = 6,
        RightIndex = 7,
        RightMiddle = 8,
        RightRing = 9,
        RightLittle = 10
    }
}
