/*
 * Runs one-time setup guarded by a static flag: it localizes the resource strings and turns on the
 * debug dump collector, and later calls do nothing.
 */
using DRAREREX.LocalizationForm;

namespace ExtensionLib
{
    internal static class InitSingleton
    {
        internal static void Init()
        {
            if (!_inited)
            {
                UILocalizer.Get().LocalizeResource(typeof(Properties.Resources));
                DebugForm.Utility.EnableDumpCollector();
                _inited = true;
            }
        }

        private static bool _inited = false;
    }
}
