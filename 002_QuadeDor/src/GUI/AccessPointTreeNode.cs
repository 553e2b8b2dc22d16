/*
 * Tree node for either a reader or a group of readers of one core type, with its image chosen by
 * the core type string; reader nodes can be marked as user-selected, which makes their label bold.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
    internal class AccessPointTreeNode : TreeNode
    {
        internal enum LogicTypes
        {
            ReaderTypeNode,
            ReaderNode
        }
        internal string AccessPointTypeString { get; private set; }
        internal LogicTypes LogicType { get; private set; }
        internal StorageObjects.Reader AccessPoint { get; private set; }
        private Font _baseFont;
        private bool _selectedByUser;
        internal bool SelectedByUser
        {
            get { return _selectedByUser; }
            set
            {
                // Only reader nodes take the mark, and an unchanged value returns early without
                // creating a new Font.
                if (LogicType != LogicTypes.ReaderNode || _selectedByUser == value)
                {
                    return;
                }
                _selectedByUser = value;
                NodeFont = new Font(_baseFont,
                    _selectedByUser ? FontStyle.Bold : FontStyle.Regular);
                // Reassigning Text makes the TreeView re-measure the node, so the wider bold label
                // is not clipped.
                Text = Text;
            }
        }

        /// <summary>
        /// Builds a group node for one core type; it holds no reader.
        /// </summary>
        internal AccessPointTreeNode(string text, string coreType, Font baseFont)
            : base(text)
        {
            AccessPoint = null;
            AccessPointTypeString = coreType;
            ImageKey = coreType;
            SelectedImageKey = ImageKey;
            LogicType = LogicTypes.ReaderTypeNode;
            _baseFont = baseFont;
            _selectedByUser = false;
        }

        /// <summary>
        /// Builds a reader node labelled with name and core id, e.g. "Door1 (7)".
        /// </summary>
        internal AccessPointTreeNode(StorageObjects.Reader accessPoint, Font baseFont)
            : base(string.Format("{0} ({1})", accessPoint.Name, accessPoint.CoreId))
        {
            AccessPoint = accessPoint;
            AccessPointTypeString = accessPoint.CoreType;
            ImageKey = accessPoint == null ? "default" : accessPoint.CoreType;
            SelectedImageKey = ImageKey;
            LogicType = LogicTypes.ReaderNode;
            _baseFont = baseFont;
            _selectedByUser = false;
        }
    }
}
