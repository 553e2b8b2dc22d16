/*
 * Exposes the properties of the PERSON unit in a JSON device description as host-editable
 * parameters. Params is built once, on first access. getParams reads the file, finds PERSON with
 * the depth-first search in get, localizes enumeration names that start with '$', and indexes
 * properties by Id. CreateShortStringValue shows a stored value as its enumeration item's name.
 * GetExtensionDropDownControl picks a list, spin or text editor from the parameter's constraint
 * and type.
 */
using AM.Extension.GUI;
using AM.Extension.Infrastructure;
using dralaria.dralaria_extlib.localizer;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DRAREREX.AppSetting;
using dralaria.dralaria_extlib.models;
using Newtonsoft.Json;

namespace dralaria.dralaria_extlib
{
    /// <summary>
    /// Defines the <see cref="EntrypointParams" />
    /// </summary>
    public class EntrypointParams : IDroppedParamExtension, IParamExtension
    {
        IDictionary<string, Param> _params;
        /// <summary>
        /// Built lazily and then cached. An empty result from a missing file is cached too, so the
        /// file is not read again.
        /// </summary>
        internal IDictionary<string, Param> Params => _params ?? (_params = new Dictionary<string, Param>(getParams()));

        #region Implements IDroppedParamExtension

        /// <summary>
        /// Gets the ExtensionName
        /// </summary>
        public string ExtensionName => @"Dralaria";

        /// <summary>
        /// Gets the SuitableParamNames
        /// </summary>
        public HashSet<string> SuitableParamNames
        {
            get
            {
                // Builds a new set on every call, so changing it leaves Params untouched.
                return new HashSet<string>(Params.Keys);
            }
        }

        /// <summary>
        /// The CreateShortStringValue
        /// </summary>
        /// <param name="paramName">The paramName <see cref="string"/></param>
        /// <param name="paramCurrentValue">The paramCurrentValue <see cref="object"/></param>
        /// <returns>The <see cref="string"/></returns>
        public string CreateShortStringValue(string paramName, object paramCurrentValue)
        {
            Param param;
            // The raw value's text is the default display, and null shows as empty.
            var result = paramCurrentValue?.ToString() ?? string.Empty;
            if (Params.TryGetValue(paramName, out param) && param.EnumConstraint != null)
            {
                // First looks for the item whose value's string form equals the current text, then
                // for the item equal to the parameter default. Example: with items {1:"Low",
                // 2:"High"}, value 2 shows "High". Value 5 shows the default's item name, or "5"
                // if no item matches.
                var item = param.EnumConstraint?.Items.FirstOrDefault(p => p.Value.ToString() == result) ?? param.EnumConstraint?.Items.FirstOrDefault(p => Equals(p.Value, param.DefaultValue));
                result = item?.Name ?? result;
            }

            return result;
        }

        /// <summary>
        /// The GetExtensionDropDownControl
        /// </summary>
        /// <param name="paramName">The paramName <see cref="string"/></param>
        /// <param name="paramCurrentValue">The paramCurrentValue <see cref="object"/></param>
        /// <param name="closeDelegate">The closeDelegate <see cref="OnDropDownActionCompleted"/></param>
        /// <param name="coreConnector">The coreConnector <see cref="ICoreConnector"/></param>
        /// <returns>The <see cref="DroppedCustomExtControl"/></returns>
        public DroppedCustomExtControl GetExtensionDropDownControl(string paramName, object paramCurrentValue,
            OnDropDownActionCompleted closeDelegate, ICoreConnector coreConnector)
        {
            Param param;
            if(Params.TryGetValue(paramName, out param))
            {
                // The enumeration check comes before the type check, so an enumerated int32
                // parameter gets the list editor, not the spin box.
                if (param.EnumConstraint != null)
                {
                    return new SolveTra.Params.Base.Controls.ComboBoxDroppedCustomExtControl(param, paramCurrentValue);
                }
                else if(param.Type == "int32")
                {
                    return new SolveTra.Params.Base.Controls.SpinCustomExtControl(param, paramCurrentValue);
                }
            }
            // For an unknown name, TryGetValue leaves param null, so a new empty Param is passed
            // because TextCustomExtControl throws on null. Unknown names and non-enumerated,
            // non-int32 parameters all get the text editor.
            return new SolveTra.Params.Base.Controls.TextCustomExtControl(param ?? new Param(), paramCurrentValue);

        }
        #endregion
        /// <summary>
        /// The get
        /// </summary>
        /// <param name="u">The u <see cref="Unit"/></param>
        /// <param name="internalType">The internalType <see cref="string"/></param>
        /// <returns>The <see cref="Unit"/></returns>
        private static Unit get(Unit u, String internalType)
        {
            // Depth-first pre-order search: the unit itself first, then each child subtree in
            // array order. The first match wins, and null means no unit in the tree matches.
            if (u.InternalType == internalType)
            {
                return u;
            }
            foreach (var g in u.Units)
            {
                if (get(g, internalType) is Unit result)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// The getParams
        /// </summary>
        /// <returns>The <see cref="IDictionary{String, Param}"/></returns>
        private IDictionary<String, Param> getParams()
        {
            var dist = new Dictionary<String, Param>();
            // The device file and the resource files are both looked up under the host root's
            // Modules64 folder.
            var location = Path.Combine(IntellectRoot.Root, "Modules64");
            string data;
            try
            {
                // Any read failure, such as a missing file, returns an empty parameter set instead
                // of throwing.
                data = File.ReadAllText(Path.Combine(location, "iv", "dralaria.person.axcnfg")) ?? string.Empty;
            }
            catch (Exception)
            {
                return dist;
            }
            var meta = JsonConvert.DeserializeObject<MetaDevice>(data);
            // Uses the first resource file that exists, trying the full culture name, then the
            // two-letter language, then "en"; for de-AT it tries de-AT, de, en. If none exists,
            // Load gets null and the localizer returns keys unchanged.
            var localizer = ResourceStringLocalizer.Load(new string[] { CultureInfo.CurrentCulture.Name, CultureInfo.CurrentCulture.TwoLetterISOLanguageName, "en" }.Select(c => Path.Combine(location, c, "dralaria.person.resx")).FirstOrDefault(File.Exists));

            // Only the first unit whose InternalType is PERSON is used, and without one no
            // parameters are offered.
            var root = get(meta.Root, "PERSON");
            if (root == null)
            {
                return dist;
            }

            foreach(var p in root.Properties)
            {
                // A name starting with '$' is a resource key: "$Male" becomes the translation of
                // "Male", or "Male" if there is none. An empty name gives '\0' from FirstOrDefault
                // and is left alone.
                var list = p.EnumConstraint?.Items.Where(i => i.Name.FirstOrDefault() == '$') ?? Enumerable.Empty<EnumerationItem>();
                foreach(var i in list)
                {
                    i.Name = localizer[i.Name.Substring(1)];
                }
                // A later property with the same Id overwrites an earlier one.
                dist[p.Id] = p;
            }

            return dist;
        }
    }

}
