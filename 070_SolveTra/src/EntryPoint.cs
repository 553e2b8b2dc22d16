/*
 * Base class for a person extension. Each public member except SuitableReaders calls initialize
 * before handing off to the hooks that subclasses supply. Initialization localizes the Resources
 * type once per process, through a static flag that all subclasses share.
 */
namespace SolveTra;

using AM.Extension.Infrastructure;
using DRAREREX.LocalizationForm;
using System.Collections.Generic;
using SolveTra.Properties;


public abstract class EntryPoint : IPersonExtension
{
    /// <summary>
    /// Static, so every subclass and instance shares one flag, and only the first initialize call
    /// does the localization work.
    /// </summary>
    private static bool _isInitialized = false;

    public bool OnlyForExistedUsers
    {
        get
        {
            return false;
        }
    }

    public string VisibleName
    {
        get
        {
            initialize();
            return getVisibleName();
        }
    }

    public HashSet<string> SuitableReaders
    {
        get
        {
            return this.GetSuitableReaders();
        }
    }

    public System.Drawing.Image ExtensionImage
    {
        get
        {
            initialize();
            return getExtensionImage();
        }
    }

    public virtual bool IsNotifySessionStatus(string readerType) { return true; }

    /// <summary>
    /// updatedParams is passed by ref, so processExtension may replace the caller's dictionary as
    /// well as fill it.
    /// </summary>
    public bool ProcessExtension(IExtensionData extentionData, ref Dictionary<string, object> updatedParams)
    {
        initialize();
        return processExtension(extentionData, ref updatedParams);
    }


    protected abstract HashSet<string> GetSuitableReaders();
    protected abstract bool processExtension(IExtensionData extentionData, ref Dictionary<string, object> updatedParams);
    protected abstract System.Drawing.Image getExtensionImage();

    protected virtual void initialize()
    {
        //localize extension

        if (!_isInitialized)
        {
            // The flag is set before the localizer runs, so an exception from LocalizeResource
            // means localization is not attempted again.
            _isInitialized = true;

            UILocalizer.Get().LocalizeResource(typeof(Resources));
        }
    }

    /// <summary>
    /// Returned as the visible name when a subclass does not override it.
    /// </summary>
    protected virtual string getVisibleName() { return "1.0.0.0"; }
}
