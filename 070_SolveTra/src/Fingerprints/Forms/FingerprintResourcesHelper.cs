/*
 * Pairs fingerprint capture settings (capture modes, quality levels and finger types) with display
 * text from the Resources class, wrapping each pair as a BoxItem. The lists are static read-only
 * fields, so they are built once, when the class is first used, and then shared by every caller.
 * Each list keeps the order of its array, so an entry's position is fixed by the order written
 * here.
 */
using SolveTra.Params.Base;
using System.Collections.ObjectModel;
using System.Windows.Forms;

using SolveTra.Base.Forms;
using SolveTra.Properties;
using SolveTra.Fingerprints.Intellect;

namespace SolveTra.Fingerprints.Forms
{
    /// <summary>
    /// All three lists are created during the type's static initialization, which is when each
    /// Resources string is read. A UI culture change made after that point is not reflected in the
    /// labels.
    /// </summary>
    static class FingerprintResourcesHelper
    {
        /// <summary>
        /// Holds nine capture modes, from one finger through ten fingers, both palms and a rolled
        /// finger. ReadOnlyCollection stops callers from adding, removing or replacing entries, so
        /// any new FingerprintIntellectCaptureMode value has no entry until one is written here.
        /// </summary>
        internal static readonly ReadOnlyCollection<BoxItem<FingerprintIntellectCaptureMode>> IntellectCaptureModeList = new ReadOnlyCollection<BoxItem<FingerprintIntellectCaptureMode>>(new []
        {
            new BoxItem<FingerprintIntellectCaptureMode>(FingerprintIntellectCaptureMode.OneFinger, Resources.FingerprintIntellectCaptureMode_OneFinger),
            new BoxItem<FingerprintIntellectCaptureMode>(FingerprintIntellectCaptureMode.TwoFingers, Resources.FingerprintIntellectCaptureMode_TwoFingers),
            new BoxItem<FingerprintIntellectCaptureMode>(FingerprintIntellectCaptureMode.TwoThumbFingers, Resources.FingerprintIntellectCaptureMode_TwoThumbFingers),
            new BoxItem<FingerprintIntellectCaptureMode>(FingerprintIntellectCaptureMode.LeftFourFingers, Resources.FingerprintIntellectCaptureMode_LeftFourFingers),
            new BoxItem<FingerprintIntellectCaptureMode>(FingerprintIntellectCaptureMode.RightFourFingers, Resources.FingerprintIntellectCaptureMode_RightFourFingers),
            new BoxItem<FingerprintIntellectCaptureMode>(FingerprintIntellectCaptureMode.TenFingers, Resources.FingerprintIntellectCaptureMode_TenFingers),
            new BoxItem<FingerprintIntellectCaptureMode>(FingerprintIntellectCaptureMode.LeftPalm, Resources.FingerprintIntellectCaptureMode_LeftPalm),
            new BoxItem<FingerprintIntellectCaptureMode>(FingerprintIntellectCaptureMode.RightPalm, Resources.FingerprintIntellectCaptureMode_RightPalm),
            new BoxItem<FingerprintIntellectCaptureMode>(FingerprintIntellectCaptureMode.OneRollFinger, Resources.FingerprintIntellectCaptureMode_OneRollFinger)
        });

        /// <summary>
        /// Holds four quality levels in rising steps of 20, from 20 to 80. The int is each entry's
        /// value and the resource string is its label, so a value between steps, such as 50, has no
        /// matching entry.
        /// </summary>
        internal static readonly ReadOnlyCollection<BoxItem<int>> QualityList = new ReadOnlyCollection<BoxItem<int>>(new []
        {
            new BoxItem<int>(20, Resources.All_Quality20),
            new BoxItem<int>(40, Resources.All_Quality40),
            new BoxItem<int>(60, Resources.All_Quality60),
            new BoxItem<int>(80, global::SolveTra.Properties.Resources.All_Quality80)
        });

        /// <summary>
        /// Holds eleven entries: Undefined first, then the five left-hand fingers from thumb to
        /// little finger, then the five right-hand fingers in the same order.
        /// </summary>
        internal static readonly ReadOnlyCollection<BoxItem<FingerprintIntellectFingerTypes>> FingerTypeList = new ReadOnlyCollection<BoxItem<FingerprintIntellectFingerTypes>>(new []
        {
            new BoxItem<FingerprintIntellectFingerTypes>(FingerprintIntellectFingerTypes.Undefined, Resources.FingerprintIntellectFingerTypes_Undefined),
            new BoxItem<FingerprintIntellectFingerTypes>(FingerprintIntellectFingerTypes.LeftThumb, Resources.FingerprintIntellectFingerTypes_LeftThumb),
            new BoxItem<FingerprintIntellectFingerTypes>(FingerprintIntellectFingerTypes.LeftIndexFinger, Resources.FingerprintIntellectFingerTypes_LeftIndexFinger),
            new BoxItem<FingerprintIntellectFingerTypes>(FingerprintIntellectFingerTypes.LeftMiddleFinger, Resources.FingerprintIntellectFingerTypes_LeftMiddleFinger),
            new BoxItem<FingerprintIntellectFingerTypes>(FingerprintIntellectFingerTypes.LeftRingFinder, Resources.FingerprintIntellectFingerTypes_LeftRingFinder),
            new BoxItem<FingerprintIntellectFingerTypes>(FingerprintIntellectFingerTypes.LeftLittleFinger, Resources.FingerprintIntellectFingerTypes_LefytLittleFinger),
            new BoxItem<FingerprintIntellectFingerTypes>(FingerprintIntellectFingerTypes.RightThumb, Resources.FingerprintIntellectFingerTypes_RightThumb),
            new BoxItem<FingerprintIntellectFingerTypes>(FingerprintIntellectFingerTypes.RightIndexFinger, Resources.FingerprintIntellectFingerTypes_RightIndexFinger),
            new BoxItem<FingerprintIntellectFingerTypes>(FingerprintIntellectFingerTypes.RightMiddleFinger, Resources.FingerprintIntellectFingerTypes_RightMiddleFinger),
            new BoxItem<FingerprintIntellectFingerTypes>(FingerprintIntellectFingerTypes.RightRingFinder, Resources.FingerprintIntellectFingerTypes_RightRingFinder),
            new BoxItem<FingerprintIntellectFingerTypes>(FingerprintIntellectFingerTypes.RightLittleFinger, Resources.FingerprintIntellectFingerTypes_RightLittleFinger)
        });
    }
}
