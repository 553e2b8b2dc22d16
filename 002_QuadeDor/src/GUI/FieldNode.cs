using System.Windows.Forms;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Для управления отображением полей в диалогах настройки
    /// </summary>
    class FieldNode : TreeNode
    {
        /// <summary>
        /// Описатель столбцов
        /// </summary>
        internal CustomFieldDescriptor FieldDescriptor { get; private set; }
        /// <summary>
        /// Базовое поле
        /// </summary>
        internal string CoreField { get; private set; }
        
        /// <summary>
        /// Node for a built-in field. FieldDescriptor stays null, which tells it apart from custom
        /// descriptor nodes.
        /// </summary>
        internal FieldNode(string coreField, string title) : base(title) 
        { 
            FieldDescriptor = null; 
            CoreField = coreField;
        }

        /// <summary>
        /// Node for a custom descriptor, with CoreField left empty. fieldDescriptor must not be
        /// null, because its Title is read for the node text.
        /// </summary>
        internal FieldNode(CustomFieldDescriptor fieldDescriptor) : base(fieldDescriptor.Title)
        {
            FieldDescriptor = fieldDescriptor;
            CoreField = string.Empty;
        }
    }
}
