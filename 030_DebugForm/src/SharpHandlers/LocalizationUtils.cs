/*
 * Builds a ResourceManager for a module. It first tries a resource assembly found through the
 * configured localization path and culture. If loading fails for any reason, it uses the executing
 * assembly instead.
 */
using DRAREREX.AppSetting;
using System;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace SharpHandlers
{
    /// <summary>
    /// Methods for loading localization.
    /// </summary>
    public static class LocalizationUtils
    {
        /// <summary>
        /// Load localization from module.
        /// </summary>
        [Obsolete("Method is obsolete. Use DRAREREX.LocalizationForm.UILocalizer.Get().GetResourceManager instead.")]
        public static ResourceManager LoadResources(string moduleName, string locNamespace = "LocalizationModule")
        {
            // For module "X" and culture "en", the path is
            // {LocalizationPath}\..\Languages\en\X.resources.dll.
            string fileName = $@"{IntellectSetting.Get().LocalizationPath}\..\Languages\{IntellectSetting.Get().Culture}\{moduleName}.resources.dll";
            Assembly src;
            try
            {
                src = Assembly.LoadFrom(fileName);
            }
            catch
            {
                src = Assembly.GetExecutingAssembly();
            }

            string requestedLocalizationResource = $"{locNamespace}.{moduleName}_run.Properties.Resources";
            // The ".resources" suffix (10 characters) is removed so the names match
            // ResourceManager base names.
            var manifestResourceNames = src.GetManifestResourceNames().Select(r => r.EndsWith(".resources") ? r.Substring(0, r.Length - 10) : r);
            if (!manifestResourceNames.Contains(requestedLocalizationResource))
            {
                // If the expected name is missing, the first resource is used, or null when there
                // are none.
                requestedLocalizationResource = manifestResourceNames.FirstOrDefault();
            }
            return new ResourceManager(requestedLocalizationResource, src);
        }
    }
}
