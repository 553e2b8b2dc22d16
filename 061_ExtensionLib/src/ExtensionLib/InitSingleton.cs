/*
 * Runs one-time setup, guarded by a static flag: localizes a resources type and enables a dump
 * collector. The flag is set only after both calls return, so later calls do nothing.
 */
using ExtensionLocalizer = DRAREREX.LocalizationForm.UILocalizer;

namespace ExtensionLib
{
    static class InitSingleton
    {
        private static bool _inited;

        internal static void Init()
        {
            if (!_inited)
            {
                ExtensionLocalizer.Get().LocalizeResource(typeof(obsavan.Properties.Resources));
                DebugForm.Utility.EnableDumpCollector();
                _inited = true;
            }
        }
    }
}
