using System.Windows.Forms;

namespace AM.Extension.GUI
{
    /// <summary>
    /// used by another extension class
    /// </summary>
    public abstract class DroppedCustomExtControl : UserControl
    {
        /// <summary>
        /// The value chosen in the drop-down, read by the host once the close delegate is called.
        /// </summary>
        public abstract object GetResult();
    }
}
