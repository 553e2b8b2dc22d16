/*
 * Keeps a selection of editor items and exposes its bounding box (top, left, width, height) in two
 * ways: as CLR properties and as WPF dependency properties that bindings can write. The CLR
 * getters recompute the box from the items' visual rectangles on every read. The dependency
 * properties hold a copy of the box; Move, Resize and AlignSelection refresh that copy after
 * changing items. Their change callbacks turn a value written from outside into an offset or size
 * difference applied to the items. Move and Resize keep items on the canvas and snap to the
 * editor's grid when its spacing is 5 or more. Resize computes every item's new rectangle before
 * changing any, so either all items change or none do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace EditorWpf
{
    /// <summary>
    /// Выделение набора элементов
    /// </summary>
    internal class ItemsSelection : DependencyObject
    {
        /// <summary>
        /// Each of the four properties defaults to 0.0, and its callback moves or resizes the items
        /// by the difference between the new value and the items' current bounds; when the written
        /// value already matches the items, that difference is zero.
        /// </summary>
        public static DependencyProperty SelectionTopProperty = DependencyProperty.Register("SelectionTop", typeof(double), typeof(ItemsSelection),
            new UIPropertyMetadata(0.0, new PropertyChangedCallback(selectionTopChanged)));
        public static DependencyProperty SelectionLeftProperty = DependencyProperty.Register("SelectionLeft", typeof(double), typeof(ItemsSelection),
            new UIPropertyMetadata(0.0, new PropertyChangedCallback(selectionLeftChanged)));
        public static DependencyProperty SelectionWidthProperty = DependencyProperty.Register("SelectionWidth", typeof(double), typeof(ItemsSelection),
            new UIPropertyMetadata(0.0, new PropertyChangedCallback(selectionWidthChanged)));
        public static DependencyProperty SelectionHeightProperty = DependencyProperty.Register("SelectionHeight", typeof(double), typeof(ItemsSelection),
            new UIPropertyMetadata(0.0, new PropertyChangedCallback(selectionHeightChanged)));

        /// <summary>
        /// Private copy of the constructor's sequence, so later changes to the caller's collection
        /// do not alter the selection.
        /// </summary>
        List<IEditorItem> _items;
        /// <summary>
        /// Owning editor: source of canvas size, grid spacing, show mode and MoveSelection.
        /// </summary>
        ObvetixEditor _editor;

        /// <summary>
        /// Needs at least one item, because LINQ Min and Max throw InvalidOperationException on an
        /// empty sequence. The fields are assigned before SetValue because SetValue fires the
        /// change callbacks, which read them. Example: rectangles (10,20)-(60,70) and
        /// (40,5)-(90,30) give top 5, left 10, width 90-10=80 and height 70-5=65.
        /// </summary>
        internal ItemsSelection(ObvetixEditor editor, IEnumerable<IEditorItem> items)
        {
            _items = new List<IEditorItem>(items);
            _editor = editor;

            SetValue(ItemsSelection.SelectionTopProperty, _items.Min(item => item.GetVisualRectangle().Top));
            SetValue(ItemsSelection.SelectionLeftProperty, _items.Min(item => item.GetVisualRectangle().Left));
            SetValue(ItemsSelection.SelectionWidthProperty, _items.Max(item => item.GetVisualRectangle().Right)-_items.Min(item=>item.GetVisualRectangle().Left));
            SetValue(ItemsSelection.SelectionHeightProperty, _items.Max(item => item.GetVisualRectangle().Bottom)-_items.Min(item=>item.GetVisualRectangle().Top));
        }

        /// <summary>
        /// Возвращает true если в наборе один элемент
        /// </summary>
        internal bool IsSingle
        {
            get
            {
                return _items.Count == 1;
            }
        }

        /// <summary>
        /// Настройки элемента редактора
        /// </summary>
        internal object Settings
        {
            get
            {
                // First throws on an empty list; with several items only the first item's settings
                // object is returned.
                return _items.First().GetConfigObject();
            }
        }

        /// <summary>
        /// Координата Y выделения
        /// </summary>
        public double SelectionTop
        {
            get
            {
                // Computed from the items on every read, not read back from the dependency
                // property value.
                return (from item in _items select item.GetVisualRectangle()).Min(r => r.Top);
            }
            set
            {
                var oldMinTop = (from item in _items select item.GetVisualRectangle()).Min(r => r.Top);
                // The setter does not move items itself; it passes the editor the vertical offset
                // from the current top, e.g. value 120 with current top 100 gives an offset of 20.
                _editor.MoveSelection(0, value - oldMinTop, false);
            }
        }

        /// <summary>
        /// Максимальное положение Y выделения
        /// </summary>
        internal double SelectionMaxTop
        {
            get
            {
                double oldMinTop = (from item in _items select item.GetVisualRectangle()).Min(r => r.Top);
                double oldMaxBottom = (from item in _items select item.GetVisualRectangle()).Max(r => r.Bottom);
                // Largest top at which the whole box still fits the canvas: canvas height 600 with
                // items spanning 100 to 250 gives 600-150=450.
                return _editor.CanvasSize.Height-(oldMaxBottom-oldMinTop);
            }
        }

        /// <summary>
        /// Координата X выделения
        /// </summary>
        public double SelectionLeft
        {
            get
            {
                return (from item in _items select item.GetVisualRectangle()).Min(r => r.Left);
            }
            set
            {
                var oldMinTop = (from item in _items select item.GetVisualRectangle()).Min(r => r.Left);
                // Horizontal counterpart of the SelectionTop setter: only the X offset from the
                // current leftmost edge is sent to the editor.
                _editor.MoveSelection(value - oldMinTop, 0, false);
            }
        }

        /// <summary>
        /// Максимальное положение X выделения
        /// </summary>
        internal double SelectionMaxLeft
        {
            get
            {
                double oldMinTop = (from item in _items select item.GetVisualRectangle()).Min(r => r.Left);
                double oldMaxRight = (from item in _items select item.GetVisualRectangle()).Max(r => r.Right);
                // Largest left at which the box still fits horizontally: canvas width minus the
                // box width.
                return _editor.CanvasSize.Width-(oldMaxRight-oldMinTop);
            }
        }

        /// <summary>
        /// координата Y - размер выделения
        /// </summary>
        public double SelectionHeight
        {
            get
            {
                // Lowest bottom among the items minus the highest top.
                return _items.Max(item => item.GetVisualRectangle().Bottom)-SelectionTop;
            }
            set
            {
                // The same difference is added to every item's height rather than scaled. So the
                // whole change is rejected, with nothing resized, if any single item would drop
                // below its minimal height.
                var dv = value - SelectionHeight;
                foreach (var b in _items)
                {
                    var min = b.GetMinimalSize();
                    if (b.GetVisualRectangle().Height + dv < min.Height)
                    {
                        return;
                    }
                }
                // Width is passed as null, with Bottom/Center alignment, when each item gets its
                // new height.
                _items.ForEach(item => item.Resize(null, item.GetVisualRectangle().Height+dv, VerticalAlignment.Bottom, HorizontalAlignment.Center));
            }
        }

        /// <summary>
        /// Максимальное значение высоты выделения
        /// </summary>
        internal double SelectionMaxHeight
        {
            get
            {
                var minTop = (from item in _items select item.GetVisualRectangle()).Min(r => r.Top);
                // Room from the selection's top down to the canvas bottom.
                return _editor.CanvasSize.Height - minTop;
            }
        }
        /// <summary>
        /// координата X - размер выделения
        /// </summary>
        public double SelectionWidth
        {
            get
            {
                return _items.Max(item => item.GetVisualRectangle().Right)-SelectionLeft;
            }
            set
            {
                // Same all-or-nothing minimal-size check as the SelectionHeight setter, applied to
                // widths.
                var dh = value - SelectionWidth;
                foreach (var b in _items)
                {
                    var min = b.GetMinimalSize();
                    if (b.GetVisualRectangle().Width + dh < min.Width)
                    {
                        return;
                    }
                }

                _items.ForEach(item => item.Resize(item.GetVisualRectangle().Width+dh, null, VerticalAlignment.Center, HorizontalAlignment.Right));
            }
        }
        /// <summary>
        /// Максимальное значение ширины выделения
        /// </summary>
        internal double SelectionMaxWidth
        {
            get
            {
                var minleft = ( from item in _items select item.GetVisualRectangle()).Min(r => r.Left);
                // Room from the selection's leftmost edge to the canvas's right side.
                return _editor.CanvasSize.Width - minleft;
            }
        }
        /// <summary>
        /// Минимально допустимые параметры выделения
        /// </summary>
        internal Size MinimalSize
        {
            get
            {
                // Because size changes are added equally to every item, the box can shrink only by
                // the smallest slack. Example: slacks of 30 and 10 with width 200 give a minimal
                // width of 190.
                var dw = _items.Min(item => item.GetVisualRectangle().Width - item.GetMinimalSize().Width);
                var dh = _items.Min(item => item.GetVisualRectangle().Height - item.GetMinimalSize().Height);
                return new Size(SelectionWidth - dw, SelectionHeight - dh);
            }
        }
        /// <summary>
        /// Обработки событий dependency properites
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void selectionTopChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on every change of the property, whether from SetValue here or from a binding.
            // The difference from the items' current top is forwarded to the editor as a vertical
            // move.
            var o = sender as ItemsSelection;
            if (o != null)
            {
                var oldMinTop = (from item in o._items select item.GetVisualRectangle()).Min(r => r.Top);
                o._editor.MoveSelection(0, (double)e.NewValue - oldMinTop, false);
            }
        }

        private static void selectionLeftChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Horizontal counterpart: the difference from the current leftmost edge becomes an X
            // move.
            var o = sender as ItemsSelection;
            if (o != null)
            {
                var oldMinLeft = (from item in o._items select item.GetVisualRectangle()).Min(r => r.Left);
                o._editor.MoveSelection((double)e.NewValue - oldMinLeft, 0, false);
            }
        }

        private static void selectionWidthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The difference is added to each item's width directly, without the minimal-size
            // check the SelectionWidth setter makes.
            var o = sender as ItemsSelection;
            if (o != null)
            {
                var dh = (double)e.NewValue-o.SelectionWidth;
                o._items.ForEach(item => item.Resize(item.GetVisualRectangle().Width+dh, null, VerticalAlignment.Center, HorizontalAlignment.Right));
            }
        }
        private static void selectionHeightChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Height counterpart of the width callback, using Bottom/Center alignment.
            var o = sender as ItemsSelection;
            if (o != null)
            {
                var dv = (double)e.NewValue-o.SelectionHeight;
                o._items.ForEach(item => item.Resize(null, item.GetVisualRectangle().Height+dv, VerticalAlignment.Bottom, HorizontalAlignment.Center));
            }
        }
        /// <summary>
        /// Snaps the far edge (start plus length) down to a grid line and returns the length that
        /// gives. Spacing below 5, or an edge already on a line, returns the length unchanged.
        /// Example: spacing 10, start 12, length 45 puts the edge at 57; it is floored to 50,
        /// giving length 38.
        /// </summary>
        private double checkGridLines(double topOrLeft, double newDimention)
        {
            if (_editor.GridLines < 5 || (topOrLeft + newDimention) % _editor.GridLines == 0)
                return newDimention;
            return Math.Abs(((int)((topOrLeft + newDimention) / _editor.GridLines)) * _editor.GridLines - topOrLeft);
        }
        /// <summary>
        /// Computes one item's rectangle after dragging an edge by dh/dv, without touching the
        /// item. Top and Left move the near edge and keep the far edge fixed. Bottom and Right move
        /// the far edge. Each case keeps the item at or above its minimal size, inside the canvas,
        /// and on the grid.
        /// </summary>
        private Rect calcResizedRect(IEditorItem item, double dh, double dv, VerticalAlignment vAlign, HorizontalAlignment hAlign)
        {
            var rect = item.GetVisualRectangle();
            var minSize = item.GetMinimalSize();

            double newDim;
            double left = rect.Left;
            double top = rect.Top;
            double width = rect.Width;
            double height = rect.Height;

            switch (vAlign)
            {
                case VerticalAlignment.Top:
                    // A positive dv moves the top down and shrinks the item; it is capped at the
                    // height above the minimum, so the height never drops below it.
                    newDim = Math.Min(dv, rect.Height - minSize.Height);
                    var newTop = rect.Top + newDim;
                    var newHeight = rect.Height - newDim;
                    // Above the canvas the top is pinned to 0 and the height extends to the
                    // unchanged bottom.
                    if (newTop < 0)
                    {
                        newTop = 0;
                        newHeight = rect.Height + rect.Top;
                    }
                    // The top is floored to a grid line and the height recomputed to keep the
                    // bottom fixed. Example: spacing 10, top 35, height 50, dv -8 gives top 27;
                    // flooring gives top 20 and height 50+15=65, with the bottom still at 85.
                    if(_editor.GridLines>=5 && newTop%_editor.GridLines!=0)
                    {
                        newTop = ((int)(newTop / _editor.GridLines)) * _editor.GridLines;
                        newHeight = rect.Height + (rect.Top - newTop);
                    }

                    top = newTop;
                    height = newHeight;

                    break;
                case VerticalAlignment.Bottom:
                    // Negating dv means a positive dv grows the item downward. The shrink side is
                    // capped by the minimal height.
                    newDim = Math.Min(-dv, rect.Height - minSize.Height);
                    var newHeight2 = rect.Height - newDim;
                    // A bottom past the canvas is cut back to the canvas height before grid
                    // snapping.
                    if (rect.Top + rect.Height - newDim > _editor.CanvasSize.Height)
                    {
                        newHeight2 = _editor.CanvasSize.Height - rect.Top;
                    }
                    height = checkGridLines(rect.Top, newHeight2);

                    break;
            } 

            switch (hAlign)
            {
                case HorizontalAlignment.Left:
                    // Same as the Top case on the X axis: a positive dh moves the left edge right,
                    // and the right edge stays fixed.
                    newDim = Math.Min(dh, rect.Width - minSize.Width);
                    var newLeft = rect.Left + newDim;
                    var newWidth = rect.Width - newDim;
                    if (newLeft < 0)
                    {
                        newLeft = 0;
                        newWidth = rect.Width + rect.Left;
                    }
                    if (_editor.GridLines >= 5 && newLeft % _editor.GridLines != 0)
                    {
                        newLeft = ((int)(newLeft / _editor.GridLines)) * _editor.GridLines;
                        newWidth = rect.Width + (rect.Left - newLeft);
                    }
                    left = newLeft;
                    width = newWidth;
                    break;
                case HorizontalAlignment.Right:
                    // Same as the Bottom case on the X axis: a positive dh widens the item to the
                    // right, limited by the canvas width and then snapped by checkGridLines.
                    newDim = Math.Min(-dh, rect.Width - minSize.Width);
                    var newWidth2 = rect.Width - newDim;
                    if (rect.Left + rect.Width - newDim > _editor.CanvasSize.Width)
                    {
                        newWidth2 = _editor.CanvasSize.Width - rect.Left;
                    }
                    width = checkGridLines(rect.Left, newWidth2);
                    break;
            }
            
            // Any other alignment leaves that axis as it was.
            return new Rect(left, top, width, height);
        }
        /// <summary>
        /// Builds the new rectangle of every item. Through maxDh/maxDv it reports the smallest
        /// absolute width and height change any item actually got, keeping the sign each had on
        /// entry.
        /// </summary>
        private List<Tuple<IEditorItem, Rect>> getResizeRects(IEnumerable<IEditorItem> items,
            double dh, double dv, VerticalAlignment vAlign, HorizontalAlignment hAlign, ref double maxDh, ref double maxDv)
        {
            List<Tuple<IEditorItem, Rect>> res = new List<Tuple<IEditorItem, Rect>>();
            foreach (var item in items)
            {
                var newRect = calcResizedRect(item, dh, dv, vAlign, hAlign);
                var oldRect = item.GetVisualRectangle();
                // A single unchanged item makes the whole list null, so the caller applies
                // nothing.
                if (oldRect.Equals(newRect)) // то есть мы ничего не сделали или так или уже дошли до минимальных значений,
                    return null;
                res.Add(Tuple.Create(item,  newRect));
                    // Sign times smallest magnitude: entry value -20 with a width change of 8
                    // becomes -8. A value of 0 counts as positive.
                    maxDh = (maxDh < 0 ?-1:1)*Math.Min(Math.Abs(oldRect.Width - newRect.Width),Math.Abs(maxDh));
                maxDv = (maxDv < 0 ?-1:1)*Math.Min(Math.Abs(oldRect.Height - newRect.Height), Math.Abs(maxDv));
            }
            return res;
        }
        internal bool Resize(double canvasWidth, double canvasHeight, double dh, double dv, VerticalAlignment vAlign, HorizontalAlignment hAlign)
        {
            // In show mode nothing is resized.
            if (_editor.IsShowMode)
                return false;
            double maxDh = dh, maxDv = dv;
            var rects = getResizeRects(_items, dh, dv, vAlign, hAlign, ref maxDh, ref maxDv);
            if (rects == null)
                return false;
            // Limits on some items (minimal size, canvas edge, grid) left their change smaller
            // than requested. Computing again with the smallest change found makes every item
            // change by the same amount. Example: dh 20 where one item can grow only 8 gives a
            // second pass with 8.
            if (maxDh != dh || maxDv != dv)
            {
                rects = getResizeRects(_items, maxDh, maxDv, vAlign, hAlign, ref maxDh, ref maxDv);
            }

            if (rects == null)
                return false;
            foreach (var row in rects)
            {
                // Items change only here, after both passes have shown that every item can change.
                row.Item1.SetLocation(row.Item2.Left, row.Item2.Top);
                row.Item1.Resize(row.Item2.Width, row.Item2.Height, vAlign, hAlign);
            }
            
            // The dependency properties are set to the bounds of the computed rectangles, so their
            // callbacks see the items already there.
            SetValue(ItemsSelection.SelectionLeftProperty, rects.Min(s => s.Item2.Left));
            SetValue(ItemsSelection.SelectionTopProperty, rects.Min(s => s.Item2.Top));
            SetValue(ItemsSelection.SelectionWidthProperty, rects.Max(s => s.Item2.Right) - rects.Min(s => s.Item2.Left));
            SetValue(ItemsSelection.SelectionHeightProperty, rects.Max(s => s.Item2.Bottom) - rects.Min(s => s.Item2.Top));
            return true;
        }

        /// <summary>
        /// Двигает элементы выделения
        /// </summary>
        /// <param name="canvasWidth"></param>
        /// <param name="canvasHeight"></param>
        /// <param name="dh"></param>
        /// <param name="dv"></param>
        internal bool Move(double canvasWidth, double canvasHeight, double dh, double dv, bool dragFalg = false)
        {
            // In show mode nothing moves.
            if (_editor.IsShowMode)
                return false;
            var rects = (from item in _items select item.GetVisualRectangle()).ToList();
            var minLeft = rects.Min(r => r.Left);
            var minTop = rects.Min(r => r.Top);
            var newMinLeft = minLeft + dh;
            // The requested offset is clamped so the box never starts left of or above 0.
            if(newMinLeft<=0)
            {
                newMinLeft = 0;
            }
            var newMinTop = minTop + dv;
            if(newMinTop<=0)
            {
                newMinTop = 0;
            }
            var maxRight = rects.Max(r => r.Right);
            var maxBottom = rects.Max(r => r.Bottom);
            // If the right edge would pass the canvas, the offset is reduced so that edge lands
            // exactly on the canvas width; this replaces the result of the 0 clamp.
            if(dh+maxRight > canvasWidth)
            {
                newMinLeft = minLeft + canvasWidth - maxRight;
            }
            if(dv + maxBottom > canvasHeight)
            {
                newMinTop = minTop + canvasHeight - maxBottom;
            }
            // Spacing below 5 turns snapping off, the same threshold checkGridLines and
            // calcResizedRect use.
            if (_editor.GridLines >= 5)
            {
                // если включен режим привязки к сетке то приводим min left и min top к концам линий сетки
                if (newMinLeft % _editor.GridLines != 0)
                {
                    // When dh is positive and dragFalg is false, the next grid line is taken
                    // instead of the previous one. Example: spacing 10, left 23, dh 4 gives 27;
                    // that becomes 30, or 20 while dragging.
                    var plus = dragFalg || dh<=0 ? 0 : 1;
                    newMinLeft = ((int)(newMinLeft / _editor.GridLines + plus)) * _editor.GridLines;
                }

                if (newMinTop % _editor.GridLines != 0)
                {
                    // Same rule for the top edge, keyed on dv.
                    var plus = dragFalg || dv <= 0 ? 0 : 1;
                    newMinTop = ((int)(newMinTop / _editor.GridLines + plus)) * _editor.GridLines;
                }
            }

            var dX = newMinLeft - minLeft;
            var dY = newMinTop - minTop;
            // True only when the clamped and snapped offset is non-zero. Only the property of the
            // axis that moved is updated.
            if (dX != 0 || dY != 0)
            {
                _items.ForEach(item => item.Move(dX, dY));
                if (dX != 0)
                    SetValue(ItemsSelection.SelectionLeftProperty, newMinLeft);
                if(dY != 0)
                    SetValue(ItemsSelection.SelectionTopProperty, newMinTop);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Выравнивает элементы относилельно опорного элемента
        /// </summary>
        /// <param name="baseItem"></param>
        /// <param name="direction"></param>
        internal void AlignSelection(IEditorItem baseItem, AlignmentDirection direction)
        {
            // Moves or resizes every item except baseItem to match it along one edge, centre line
            // or size. Positions stay inside the canvas, and sizes never drop below an item's
            // minimal size.
            var baseRect = baseItem.GetVisualRectangle();
           
            foreach (var item in _items)
            {
                // The reference item keeps its place and size.
                if (item != baseItem)
                {
                    var rect = item.GetVisualRectangle();
                    var minSize = item.GetMinimalSize();
                    double? newLeft = null, newTop = null, newWidth = null, newHeight = null;
                    switch (direction)
                    {
                        case AlignmentDirection.Left:
                            newLeft = baseItem.GetVisualRectangle().Left;

                            // Lefts are matched, but an item that would then pass the canvas's
                            // right side is shifted back inside.
                            if (newLeft + rect.Width > _editor.CanvasSize.Width)
                            {
                                newLeft = _editor.CanvasSize.Width - rect.Width;
                            }
                            break;
                        case AlignmentDirection.Right:
                            var newR = baseItem.GetVisualRectangle().Right;
                            // Rights are matched, and the left is clamped at 0.
                            newLeft = Math.Max(0, newR - rect.Width);
                            break;
                        case AlignmentDirection.Top:
                            var newTop2 = baseItem.GetVisualRectangle().Top;
                            newTop = newTop2;
                            if(newTop + rect.Height > _editor.CanvasSize.Height)
                            {
                                newTop = _editor.CanvasSize.Height - rect.Height;
                            }
                            break;
                        case AlignmentDirection.Bottom:
                            var newB = baseItem.GetVisualRectangle().Bottom;
                            newTop = Math.Max(0, newB-rect.Height);
                            break;
                        case AlignmentDirection.Vertical:
                            // The item is centred on the base's vertical centre line, e.g. base
                            // 100..200 and item width 40 give left 130, then clamped to the
                            // canvas.
                            var middle = baseRect.Left + baseRect.Width / 2;
                            var dHalfWidth = rect.Width / 2;
                            newLeft = middle - dHalfWidth;
                            if (newLeft+rect.Width>_editor.CanvasSize.Width)
                            {
                                newLeft = _editor.CanvasSize.Width - rect.Width;
                            }
                            else if ((newLeft)<0)
                            {
                                newLeft = 0;
                            }
                            break;
                        case AlignmentDirection.Horizontal:
                            // Same as Vertical for the horizontal centre line: the item's centre
                            // is placed at the base's mid-height.
                            var centerHeight = baseRect.Top + baseRect.Height / 2;
                            var mHeightHalf = rect.Height / 2;
                            newTop = centerHeight - mHeightHalf;
                            if (newTop + rect.Height > _editor.CanvasSize.Height)
                            {
                                newTop = _editor.CanvasSize.Height - rect.Height;
                            }
                            else if (newTop < 0)
                            {
                                newTop = 0;
                            }
                            break;
                        case AlignmentDirection.Width:
                            // Takes the base width, but not below the item's own minimum. If the
                            // widened item would pass the canvas, it is moved left.
                            newWidth = Math.Max(baseRect.Width, minSize.Width);
                            if(rect.Left+newWidth>_editor.CanvasSize.Width)
                            {
                                newLeft = _editor.CanvasSize.Width - newWidth;
                            }
                            break;
                        case AlignmentDirection.Height:
                            // Height counterpart of Width: the base height, not below the item's
                            // minimum, moved up if it would pass the canvas bottom.
                            newHeight = Math.Max(baseRect.Height, minSize.Height);
                            if (rect.Top + newHeight > _editor.CanvasSize.Height)
                            {
                                newTop = _editor.CanvasSize.Height - newHeight;
                            }
                            
                            break;
                        case AlignmentDirection.Size:
                            // Width and Height combined; each axis is clamped and moved on its
                            // own.
                            newWidth = Math.Max(baseRect.Width, minSize.Width);
                            if (rect.Left + newWidth > _editor.CanvasSize.Width)
                            {
                                newLeft = _editor.CanvasSize.Width - newWidth;
                            }
                            newHeight = Math.Max(baseRect.Height, minSize.Height);
                            if (rect.Top + newHeight > _editor.CanvasSize.Height)
                            {
                                newTop = _editor.CanvasSize.Height - newHeight;
                            }
                           break;

                    }
                    // Only the axes the chosen direction set are non-null; the others are passed
                    // as null.
                    if(newLeft!= null || newTop != null)
                    {
                        item.SetLocation(newLeft, newTop);
                    }
                    if(newWidth != null || newHeight!=null)
                    {
                        // New sizes use Bottom/Right alignment.
                        item.Resize(newWidth, newHeight, VerticalAlignment.Bottom, HorizontalAlignment.Right);
                    }
                }
            }
            // The dependency properties are refreshed from the recomputed CLR getters after all
            // items have changed.
            SetValue(ItemsSelection.SelectionWidthProperty, SelectionWidth);
            SetValue(ItemsSelection.SelectionHeightProperty, SelectionHeight);
            SetValue(ItemsSelection.SelectionLeftProperty, SelectionLeft);
            SetValue(ItemsSelection.SelectionTopProperty, SelectionTop);
        }
    }
}
