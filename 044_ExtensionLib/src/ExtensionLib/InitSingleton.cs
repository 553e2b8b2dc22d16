/*
 * Runs resource localization and dump-collector setup once; the flag is set only after both calls
 * return, so a throw retries later.
 */
using System;

namespace ExtensionLib {
    static class InitSingleton {
        private static Boolean _inited = false;
        internal static void Init() {
            if (!_inited) {
                DRAREREX.LocalizationForm.UILocalizer.Get().LocalizeResource(typeof(ExtensionLib.Properties.Resources));
                DebugForm.Utility.EnableDumpCollector();
                _inited = true;
            }
        }
    }
}
