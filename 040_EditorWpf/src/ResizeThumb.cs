/*
 * Draws a white square handle with a black outline. Its drag deltas go to the main editor's
 * ResizeSelection together with the handle's own vertical and horizontal alignment, so
 * ResizeSelection can tell apart handles with different alignments. A drag that ends with nonzero
 * movement reports SomeActionEnds.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace EditorWpf
{
    public class ResizeThumb : Thumb
    {
        public ResizeThumb(IEditorItem context)
        {
            this.DataContext = context;
            DragDelta += new DragDeltaEventHandler(onDragDelta);
            DragCompleted += new DragCompletedEventHandler(onDragCompleted);
            this.Visibility = Visibility.Visible;
            this.Template = new ControlTemplate(typeof(ResizeThumb));
        }

        private void onDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if(e.HorizontalChange!=0 || e.VerticalChange != 0)
            {
                (this.DataContext as IEditorItem).GetMainEditor().SomeActionEnds();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(
                new SolidColorBrush(Colors.White),
                new Pen(new SolidColorBrush(Colors.Black), 1),
                new Rect(0, 0, ActualWidth, ActualHeight));
        }

        private void onDragDelta(object sender, DragDeltaEventArgs e)
        {
            (this.DataContext as IEditorItem).GetMainEditor().ResizeSelection(e.HorizontalChange, e.VerticalChange, this.VerticalAlignment, this.HorizontalAlignment);
            // Marked handled so the drag delta is not processed again further up the tree.
            e.Handled = true;
            
        }

    }
}
