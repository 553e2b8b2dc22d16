using AM.GUI.Theme;

namespace AM.Extension.GUI
{
    /// <summary>
    /// used by another extension class
    /// </summary>
    public class CustomExtDialogForm : ColorizedForm
    {
    }
}
