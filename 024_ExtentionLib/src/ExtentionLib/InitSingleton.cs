/*
 * Runs one-time setup of localized resource strings and the dump collector; later calls do nothing
 * once the static flag is set.
 */
#region using

using ExtentionLib.Properties;

using DRAREREX.LocalizationForm;
using DebugForm;

#endregion

namespace ExtentionLib
{
    static class InitSingleton
    {
        private static bool _inited = false;

        internal static void Init()
        {
            if (!_inited)
            {
                UILocalizer.Get().LocalizeResource(typeof(Resources));
                Utility.EnableDumpCollector();
                // The flag is set only after both calls return, so if one throws, the next Init
                // call tries the whole setup again.
                _inited = true;
            }
        }
    }
}
