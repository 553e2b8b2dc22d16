/*
 * Provides a transparent thumb over an editor item that forwards mouse presses to the item and
 * turns drags into moves of the whole selection through the main editor. _dragged records whether
 * any drag delta actually moved the selection between mouse down and up, and the item receives it
 * in OnInnerMouseUp. A finished drag with nonzero movement reports SomeActionEnds. A selected item
 * gets a dashed black-and-white outline.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace EditorWpf
{
    public class MoveThumb : Thumb
    {
        /// <summary>
        /// Reset on each mouse down and on mouse up, and set only when MoveSelection reports a
        /// move.
        /// </summary>
        private bool _dragged;

        public MoveThumb(IEditorItem context)
        {
            _dragged = false;
            this.DataContext = context;

            DragDelta += new DragDeltaEventHandler(onDragDelta);
            DragCompleted += new DragCompletedEventHandler(onDragCompleted);
            this.Background = new SolidColorBrush(Colors.Transparent);
            this.Visibility = Visibility.Visible;
            // An empty template removes the default thumb visuals, so OnRender alone draws the
            // control.
            this.Template = new ControlTemplate(typeof(MoveThumb));
        }

        private void onDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (e.HorizontalChange != 0 || e.VerticalChange != 0)
            {
                (this.DataContext as IEditorItem).GetMainEditor().SomeActionEnds();
            }
        }



        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            (this.DataContext as IEditorItem).OnInnerMouseUp(e, _dragged);
            _dragged = false;
        }
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            _dragged = false;
            (this.DataContext as IEditorItem).OnInnerMouseDown(e);
        }

        private static Pen _dashedPenBlack;
        private static Pen _dashedPenWhite;
        /// <summary>
        /// Both pens use 3-on, 4-off dashes; the white pen's offset of 3 shifts its dashes along
        /// the black ones so the two colours interleave.
        /// </summary>
        static MoveThumb()
        {
            _dashedPenBlack = new Pen(new SolidColorBrush(Colors.Black), 1);
            _dashedPenBlack.DashStyle = new DashStyle(new double[] { 3, 4 }, 0);

            _dashedPenWhite = new Pen(new SolidColorBrush(Colors.White), 1);
            _dashedPenWhite.DashStyle = new DashStyle(new double[] { 3, 4 }, 3);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if ((this.DataContext as IEditorItem).Selected)
            {
                drawingContext.DrawRectangle(new SolidColorBrush(Colors.Transparent), _dashedPenBlack, new Rect(0, 0, ActualWidth, ActualHeight));
                drawingContext.DrawRectangle(new SolidColorBrush(Colors.Transparent), _dashedPenWhite, new Rect(0, 0, ActualWidth, ActualHeight));
            }
            else
            {
                // The transparent fill keeps the thumb hit-testable even when nothing is outlined.
                drawingContext.DrawRectangle(new SolidColorBrush(Colors.Transparent), null, new Rect(0, 0, ActualWidth, ActualHeight));
            }
        }

        private void onDragDelta(object sender, DragDeltaEventArgs e)
        {
            IEditorItem item = (this.DataContext as IEditorItem);
            // Only a selected item starts a move, and the whole selection moves together.
            if((item.Selected)&&item.GetMainEditor().MoveSelection(e.HorizontalChange, e.VerticalChange, true))
            {
                _dragged = true;
            }
        }
    }
}
