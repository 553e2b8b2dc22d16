using System;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using DRAREREX.Misc;

namespace EditorWpf
{
    /// <summary>
    /// An item placed on the editor canvas: the editor, the selection and the thumbs reach every
    /// item through these members; FlexibleControl implements them.
    /// </summary>
    public interface IEditorItem : ICloneable
    {
        bool Selected { get; }
        void Select(bool isSelected);
        Rect GetVisualRectangle();
        Size GetMinimalSize();
        ObvetixEditor GetMainEditor();
        void Move(double dx, double dy);
        void Resize(double? width, double? height, VerticalAlignment vAlign, HorizontalAlignment hAlign);
        void SetLocation(double? x, double? y);
        void Destroy();
        XElement Serialize();
        object GetConfigObject();
        void OnInnerMouseDown(MouseButtonEventArgs e);
        void OnInnerMouseUp(MouseButtonEventArgs e, bool wasDragged);
        void Adapt(Msg message, AdaptSettings settings);
    }
}
