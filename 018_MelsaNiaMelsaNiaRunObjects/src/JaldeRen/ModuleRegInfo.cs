// The module's registry settings (declared nowhere in the part): written from its caller
// (MelsaNiaControllerDataHolder.SkipWaitingForUpdate), a value of the module's own sub-key of the
// core's registry key (names in RegistryKeys).
namespace JaldeRen
{
    internal static class ModuleRegInfo
    {
        /// <summary>Sub-key of the core's key that holds this module's values.</summary>
        internal const string MODULE_SUB_KEY = "MelsaNia";

        internal static string GetValue(string name, string defaultValue)
        {
            return DRAREREX.Misc.DRAREREXRegInfo.GetValue(MODULE_SUB_KEY, name, defaultValue);
        }
    }
}
