using AM.GUI.Theme;

namespace AM.Extension.GUI
{
    /// <summary>
    /// used by another extension class
    /// </summary>
    public abstract class CustomExtDialogForm : ColorizedForm
    {
        public abstract object GetResult();
    }
}
