/*
 * Supplies localized strings from file-based resource files and lets the program switch between
 * the cultures found on disk. A single shared instance is built on first request; during setup it
 * lists the available cultures and selects the one named in the registry. Changing culture runs an
 * overridable hook and then raises CultureChangedEvent with the new culture.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Globalization;
using System.IO;

namespace Rennovio.Cams.Core
{
    public delegate void CultureChangedHandler(object sender, CultureEventArgs e);

    public class CultureEventArgs : EventArgs
    {
        public CultureInfo      ci;
        public bool             initialCall;

        public CultureEventArgs(CultureInfo ci)
        {
            this.ci = ci;
        }

        public CultureEventArgs(CultureInfo ci, bool initialCall)
        {
            this.ci = ci;
            this.initialCall = initialCall;
        }
    }

    public class Cams3ResourceManager
    {
        protected Cams3ResourceManager()
        {
            Init();
        }

        /// <summary>
        /// Takes the lock on every call, so concurrent first calls create only one instance; the
        /// same static lock also guards SetCurrentCulture.
        /// </summary>
        public static Cams3ResourceManager Instance()
        {
            lock (syncObj)
            {
                if (instance == null)
                {
                    instance = new Cams3ResourceManager();
                }
            }
            return instance;
        }

        public event CultureChangedHandler          CultureChangedEvent;

        protected static object                     syncObj = new Object();
        protected static Cams3ResourceManager       instance = null;

        protected ResourceManager                   resourceManager;
        protected CultureInfo                       currentCulture  = CultureInfo.CurrentCulture;
        protected List<CultureInfo>                 supportedCultures;
        protected int                               currentCultureIndex;
        protected string                            resourcePath;
        protected string                            resourceName    = "MessagesResource";

        protected void Init()
        {
            // Reads from the Resources folder under the registry bin directory, using files named
            // MessagesResource.resources and MessagesResource.culture.resources.
            string binDir = RegistryInfo.GetBinDirectory();
            resourcePath = binDir + "\\Resources";
            string culture = RegistryInfo.GetSelectedCulture();
            resourceManager = ResourceManager.CreateFileBasedResourceManager(resourceName, resourcePath, null);
            supportedCultures = new List<CultureInfo>();
            // en-AU is always the first entry, so it has index 0 and stays listed even when no
            // file matches it.
            supportedCultures.Add(new CultureInfo("en-AU"));
            // find all the culture resources that start with "MessagesResource." in this path
            FindSupportedLocals(resourcePath, resourceName);
            // If the registry culture matches no listed name, the current culture stays the
            // constructing thread's CultureInfo.CurrentCulture and CurrentCultureIndex stays 0.
            for (int i = 0; i < supportedCultures.Count; ++i)
            {
                if (supportedCultures[i].Name.Equals(culture))
                {
                    // Runs during construction, before anyone can subscribe, so no
                    // CultureChangedEvent handler sees this first selection.
                    SetCurrentCulture(supportedCultures[i], false);
                    break;
                }
            }
        }

        /// <summary>
        /// Takes the culture name from the second-to-last dot-separated part of each matching path;
        /// for MessagesResource.de-DE.resources that is de-DE. Names that CultureInfo rejects are
        /// skipped, and names already listed are not added twice.
        /// </summary>
        protected void FindSupportedLocals(string path, string name)
        {
            char[] splitChars = {'.'};
            string[] files = System.IO.Directory.GetFiles(path, name + ".*.resources");
            for (int i = 0; i < files.Length; ++i)
            {
                string[] splits = files[i].Split(splitChars);
                if (splits.Length >= 2)
                {
                    string language = splits[splits.Length-2];
                    try
                    {
                        bool exists = false;
                        for (int j = 0; j < supportedCultures.Count; ++j)
                        {
                            if (supportedCultures[j].Name.Equals(language))
                            {
                                exists = true;
                                break;
                            }
                        }
                        if (!exists)
                        {
                            supportedCultures.Add(new CultureInfo(language));
                        }
                    }
                    catch
                    {
                        // do nothing
                    }
                }
            }
        }

        public object GetObject(string name)
        {
            return resourceManager.GetObject(name, currentCulture);
        }

        public string GetString(string name)
        {
            return resourceManager.GetString(name, currentCulture);
        }

        /// <summary>
        /// Looks up the key Enum_ followed by the enum's name, so PermissionEnum.Exit reads
        /// Enum_Exit; a missing or empty entry yields Resource Not Found! instead of null.
        /// </summary>
        public string EnumToConstName(Enum enumObj)
        {
            string str = GetString("Enum_" + enumObj.ToString());
            if (!String.IsNullOrEmpty(str))
            {
                return str;
            }
            return "Resource Not Found!";
        }

        public List<CultureInfo> SupportedCultures
        {
            get
            {
                return supportedCultures;
            }
        }

        public CultureInfo CurrentCulture
        {
            get
            {
                return currentCulture;
            }
            set
            {
                SetCurrentCulture(value, false);
            }
        }

        public int CurrentCultureIndex
        {
            get
            {
                return currentCultureIndex;
            }
        }

        /// <summary>
        /// Returns false when ci is not listed, a check that uses Equals so a new instance with an
        /// equal name passes, or when ci is the same object as the current culture, because !=
        /// compares references here. On a change it stores the passed object, records its index,
        /// calls CultureChanged and raises the event while still holding the shared lock.
        /// </summary>
        public bool SetCurrentCulture(CultureInfo ci, bool initialCall)
        {
            if (!supportedCultures.Contains(ci))
            {
                return false;
            }

            lock (syncObj)
            {
                if (ci != currentCulture)
                {
                    currentCulture = ci;
                    currentCultureIndex = supportedCultures.IndexOf(ci);
                    CultureChanged();
                    if (CultureChangedEvent != null)
                    {
                        CultureChangedEvent(this, new CultureEventArgs(ci, initialCall));
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Empty hook for subclasses, called before the event is raised.
        /// </summary>
        protected virtual void CultureChanged()
        {
            return;
        }
    }
}
