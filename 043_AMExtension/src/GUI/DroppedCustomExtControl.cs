using System.Windows.Forms;

namespace AM.Extension.GUI
{
    /// <summary>
    /// used by another extension class
    /// </summary>
    public class DroppedCustomExtControl : UserControl
    {
    }
}
