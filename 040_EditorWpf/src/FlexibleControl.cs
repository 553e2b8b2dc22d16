/*
 * An abstract designer item that lives on a Canvas. It builds a Grid positioned through
 * Canvas.Left/Top and, unless the owning editor is in show mode, adds a move thumb, eight resize
 * thumbs and a context menu for remove, copy and alignment. Mouse presses from the grid or from
 * inner elements go through processMouseDown, which consults the editor's selection and calls
 * Select to raise the grid's z-order and show or hide the resize thumbs. Position is held both in
 * the Canvas attached properties and in the Top/Left dependency properties, and the change
 * callbacks copy dependency values onto the grid. Subclasses supply the default size, the config
 * object, the minimal size, cloning and Adapt.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;

using EditorWpf.Properties;
using DRAREREX.Misc;


namespace EditorWpf
{
    /// <summary>
    /// Represents a item in the designer that you can resize/move by using the thumbs.
    /// </summary>
    public  abstract class FlexibleControl : DependencyObject, IEditorItem, ICloneable
    {
        /// <summary>
        /// Canvas that hosts the item's grid. It is also used to clamp the drop position and to
        /// walk up to the editor, so it must be set before any call to GetMainEditor.
        /// </summary>
        protected Canvas _parentCanvas;

        /// <summary>
        /// Visual root of the item. Its Canvas.Left/Top are the item's position and its
        /// Width/Height are the item's size.
        /// </summary>
        protected Grid _mainGrid;
        protected MoveThumb _moveThumb;
        /// <summary>
        /// Holds the eight edge and corner handles once addThumbs runs. It stays empty in show
        /// mode, so Select then has no handles to toggle.
        /// </summary>
        protected List<Thumb> _resizeThumbList = new List<Thumb>();

        /// <summary>
        /// Alignment submenu. It is shown only while the editor reports more than one selected
        /// item.
        /// </summary>
        private MenuItem _alignMenuItem;

        private bool _isSelected;
        /// <summary>
        /// Z-index captured right after the grid joins the canvas; Select restores it when the item
        /// is deselected.
        /// </summary>
        private int _initialLayer;
        /// <summary>
        /// Side length of each square resize handle, in device-independent units.
        /// </summary>
        private double RESIZE_RECT_SIZE = 5;

        public abstract object GetConfigObject();
        /// <summary>
        /// Writing this property through SetValue moves the grid through topChanged, so the
        /// dependency value and Canvas.Top stay equal when code goes through SetValue.
        /// </summary>
        public static DependencyProperty TopProperty =
            DependencyProperty.Register("Top", typeof(double), typeof(FlexibleControl),
            new UIPropertyMetadata(0.0, new PropertyChangedCallback(topChanged)));

        public static DependencyProperty LeftProperty =
            DependencyProperty.Register("Left", typeof(double), typeof(FlexibleControl),
            new UIPropertyMetadata(0.0, new PropertyChangedCallback(leftChanged)));

        /// <summary>
        /// Reads and writes Canvas.Top on the grid directly and bypasses TopProperty, so after a
        /// write here GetValue(TopProperty) can hold an older value.
        /// </summary>
        public double Top
        {
            get => Canvas.GetTop(_mainGrid);
            set => Canvas.SetTop(_mainGrid, value);
        }

        public double Left
        {
            get => Canvas.GetLeft(_mainGrid);
            set => Canvas.SetLeft(_mainGrid, value);
        }

        /// <summary>
        /// Runs only for FlexibleControl instances. It copies the new dependency value onto the
        /// grid's Canvas.Top.
        /// </summary>
        private static void topChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var c = sender as FlexibleControl;
            if (c != null)
                Canvas.SetTop(c._mainGrid, (double)e.NewValue);
        }

        private static void leftChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var c = sender as FlexibleControl;
            if (c != null)
                Canvas.SetLeft(c._mainGrid, (double)e.NewValue);
        }

        internal Grid ItemGrid => _mainGrid;

        protected abstract double DefaultWidth {get;}
        protected abstract double DefaultHeight {get;}

        /// <summary>
        /// Creates the thumbs and adds them to the grid.
        /// </summary>
        protected void addThumbs()
        {
            // The move thumb stretches over the whole grid, so any press that misses a resize
            // handle starts a move.
            _moveThumb = new MoveThumb(this);
            _moveThumb.Cursor = Cursors.SizeAll;
            _moveThumb.HorizontalAlignment = HorizontalAlignment.Stretch;
            _moveThumb.VerticalAlignment = VerticalAlignment.Stretch;
            _moveThumb.Margin = new Thickness(1, 1, 0, 0);
            _moveThumb.Visibility = Visibility.Visible;

            // Each handle is a 5 by 5 square pinned by its alignments to an edge midpoint or a
            // corner, and its cursor shows the direction it drags.
            var recTop = new ResizeThumb(this);
            recTop.Height = RESIZE_RECT_SIZE;
            recTop.Width = RESIZE_RECT_SIZE;
            recTop.Cursor = Cursors.SizeNS;
            recTop.Margin = new Thickness(0, 1, 0, 0);
            recTop.HorizontalAlignment = HorizontalAlignment.Center;
            recTop.VerticalAlignment = VerticalAlignment.Top;
            _resizeThumbList.Add(recTop);

            var recBottom = new ResizeThumb(this);
            recBottom.Height = RESIZE_RECT_SIZE;
            recBottom.Width = RESIZE_RECT_SIZE;
            recBottom.Cursor = Cursors.SizeNS;
            recBottom.HorizontalAlignment = HorizontalAlignment.Center;
            recBottom.VerticalAlignment = VerticalAlignment.Bottom;
            _resizeThumbList.Add(recBottom);

            var recLeft = new ResizeThumb(this);
            recLeft.Height = RESIZE_RECT_SIZE;
            recLeft.Width = RESIZE_RECT_SIZE;
            recLeft.Cursor = Cursors.SizeWE;
            recLeft.Margin = new Thickness(1, 0, 0, 0);
            recLeft.HorizontalAlignment = HorizontalAlignment.Left;
            recLeft.VerticalAlignment = VerticalAlignment.Center;
            _resizeThumbList.Add(recLeft);

            var recRight = new ResizeThumb(this);
            recRight.Height = RESIZE_RECT_SIZE;
            recRight.Width = RESIZE_RECT_SIZE;
            recRight.Cursor = Cursors.SizeWE;
            recRight.HorizontalAlignment = HorizontalAlignment.Right;
            recRight.VerticalAlignment = VerticalAlignment.Center;
            _resizeThumbList.Add(recRight);

            var recTopLeft = new ResizeThumb(this);
            recTopLeft.Height = RESIZE_RECT_SIZE;
            recTopLeft.Width = RESIZE_RECT_SIZE;
            recTopLeft.Cursor = Cursors.SizeNWSE;
            recTopLeft.Margin = new Thickness(1, 1, 0, 0);
            recTopLeft.HorizontalAlignment = HorizontalAlignment.Left;
            recTopLeft.VerticalAlignment = VerticalAlignment.Top;
            _resizeThumbList.Add(recTopLeft);

            var recTopRights = new ResizeThumb(this);
            recTopRights.Height = RESIZE_RECT_SIZE;
            recTopRights.Width = RESIZE_RECT_SIZE;
            recTopRights.Cursor = Cursors.SizeNESW;
            recTopRights.Margin = new Thickness(0, 1, 0, 0);
            recTopRights.HorizontalAlignment = HorizontalAlignment.Right;
            recTopRights.VerticalAlignment = VerticalAlignment.Top;
            _resizeThumbList.Add(recTopRights);

            var recBottomLeft = new ResizeThumb(this);
            recBottomLeft.Height = RESIZE_RECT_SIZE;
            recBottomLeft.Width = RESIZE_RECT_SIZE;
            recBottomLeft.Cursor = Cursors.SizeNESW;
            recBottomLeft.Margin = new Thickness(1, 0, 0, 0);
            recBottomLeft.HorizontalAlignment = HorizontalAlignment.Left;
            recBottomLeft.VerticalAlignment = VerticalAlignment.Bottom;
            _resizeThumbList.Add(recBottomLeft);

            var recBottomRight = new ResizeThumb(this);
            recBottomRight.Height = RESIZE_RECT_SIZE;
            recBottomRight.Width = RESIZE_RECT_SIZE;
            recBottomRight.Cursor = Cursors.SizeNWSE;
            recBottomRight.HorizontalAlignment = HorizontalAlignment.Right;
            recBottomRight.VerticalAlignment = VerticalAlignment.Bottom;
            _resizeThumbList.Add(recBottomRight);

            // The move thumb is added first. Later children of the same Grid draw above it, so the
            // resize handles stay on top and receive clicks at the edges.
            _mainGrid.Children.Add(_moveThumb);

            _resizeThumbList.ForEach(t => { _mainGrid.Children.Add(t); });
        }

        /// <summary>
        /// Without Shift: pressing an unselected item makes it the only selection, while pressing
        /// an item that is already part of a selection keeps the whole group, so a drag can move
        /// all of them. For example, with three items selected, pressing one of them leaves all
        /// three selected; pressing a fourth leaves only the fourth. OnInnerMouseUp later collapses
        /// the group if no drag happened.
        /// </summary>
        protected void processMouseDown()
        {
            // In show mode items are not selectable at all.
            if (GetMainEditor().IsShowMode)
            {
                return;
            }

            // The test is equality, so Shift combined with Ctrl or Alt falls through to single
            // selection. Shift toggles this item's state without touching the others.
            if (Keyboard.Modifiers == ModifierKeys.Shift) // multiple selection
            {
                Select(!_isSelected);
                GetMainEditor().SelectionChanged();
            }
            else
            {
                if (!_isSelected || GetMainEditor().GetSelectedItems().Count == 0)
                {
                    // Dselect other controls
                    GetMainEditor().DeselectOthers(this);
                }

                if (!_isSelected)
                {
                    Select(true);
                    GetMainEditor().SelectionChanged();
                }
            }            
        }

        /// <summary>
        /// Places the top-left corner exactly at the given point without clamping, and keeps the
        /// dependency properties in step with the canvas values.
        /// </summary>
        protected void setLocationForce(Point position)
        {
            Canvas.SetTop(_mainGrid, position.Y);
            Canvas.SetLeft(_mainGrid, position.X);
            SetValue(TopProperty, position.Y);
            SetValue(LeftProperty, position.X);
        }

        /// <summary>
        /// Centres a default-size box on the point and then clamps it into the canvas. Example:
        /// default 100 by 50, canvas 400 by 300, point (380, 10) gives x = 330 and y = -15; y
        /// becomes 0, and 330 + 100 &gt; 400 moves x to 300. Because the right and bottom checks
        /// run last, a canvas smaller than the default size yields a negative coordinate.
        /// </summary>
        protected void setLocationByPoint(Point position)
        {
            double x, y;
            double halfWidth = DefaultWidth / 2;
            double halfHeight = DefaultHeight / 2;

            x = position.X - halfWidth;
            y = position.Y - halfHeight;
            
            if(y < 0)
            {
                y = 0;
            }
            if(x < 0)
            {
                x = 0;
            }

            if (x + DefaultWidth > _parentCanvas.ActualWidth)
            {
                x = _parentCanvas.ActualWidth - DefaultWidth;
            }
            if (y + DefaultHeight > _parentCanvas.ActualHeight)
            {
                y = _parentCanvas.ActualHeight - DefaultHeight;
            }

            Canvas.SetTop(_mainGrid, y);
            Canvas.SetLeft(_mainGrid, x);
            SetValue(TopProperty, y);
            SetValue(LeftProperty, x);
        }

        private void setBaseParams(Canvas canvas)
        {
        }

        protected FlexibleControl(Canvas canvas)
        {
            setBaseParams(canvas);
        }

        /// <summary>
        /// Instantiates the FlexibleControl and
        /// adds it to the canvas at the position.
        /// </summary>
        /// <param name="canvas">the parent canvas</param>
        /// <param name="position">the position in the canvas</param>
        /// <param name="size">the size of the control, or null for the default size</param>
        public FlexibleControl(Canvas canvas, Point position, Size? size = null)
        {        
            // DefaultWidth and DefaultHeight are abstract and are read in this base constructor,
            // which runs before any derived constructor body, so overrides must not depend on
            // fields that a subclass constructor sets.
            _parentCanvas = canvas;
            _isSelected = false;

            _mainGrid = new Grid();
            _mainGrid.MouseDown += onMainGridMouseDown;
            _mainGrid.Width = size == null ? DefaultWidth : size.Value.Width;
            _mainGrid.Height = size == null ? DefaultHeight : size.Value.Height;

            // The grid joins the canvas before its z-index is read and before setLocationByPoint
            // reads the canvas size.
            _parentCanvas.Children.Add(_mainGrid);

            _initialLayer = Canvas.GetZIndex(_mainGrid);

            // WPF layout lets MinWidth and MinHeight win over Width and Height. A smaller value
            // set through Resize therefore still renders at 10, although GetVisualRectangle
            // reports the smaller number.
            _mainGrid.MinHeight = 10;
            _mainGrid.MinWidth = 10;

            // Without an explicit size the point is treated as the drop centre and the box is
            // clamped. With a size, for example when a saved item is restored, the point is the
            // exact top-left corner.
            if (size == null)
            {
                setLocationByPoint(position);
            }
            else
            {
                setLocationForce(position);
            }

            if (!GetMainEditor().IsShowMode)
            {
                addThumbs();
            }

            _mainGrid.VerticalAlignment = VerticalAlignment.Top;
            _mainGrid.HorizontalAlignment = HorizontalAlignment.Left;

            // The menu items are built in every mode but attached to the grid only outside show
            // mode.
            MenuItem miRemove = new MenuItem
            {
                Header = Resources.ITEM_MENU_REMOVE
            };
            miRemove.Click += onRemove;

            MenuItem miCopy = new MenuItem
            {
                Header = Resources.ITEM_MENU_COPY
            };
            miCopy.Click += onCopy;

            _alignMenuItem = new MenuItem
            {
                Header = Resources.ITEM_MENU_ALIGN
            };

            MenuItem miAlignLeft = new MenuItem
            {
                Header = Resources.ITEM_MENU_ALIGN_LEFT
            };
            // Each alignment entry passes this item to the editor as the reference, together with
            // the direction to align on.
            miAlignLeft.Click += (s,e) => GetMainEditor().AlignSelection(this, AlignmentDirection.Left);

            MenuItem miAlignRight = new MenuItem
            {
                Header = Resources.ITEM_MENU_ALIGN_RIGHT
            };
            miAlignRight.Click += (s, e) => GetMainEditor().AlignSelection(this, AlignmentDirection.Right);

            MenuItem miAlignTop = new MenuItem
            {
                Header = Resources.ITEM_MENU_ALIGN_TOP
            };
            miAlignTop.Click += (s, e) => GetMainEditor().AlignSelection(this, AlignmentDirection.Top);

            MenuItem miAlignBottom = new MenuItem
            {
                Header = Resources.ITEM_MENU_ALIGN_BOTTOM
            };
            miAlignBottom.Click += (s, e) => GetMainEditor().AlignSelection(this, AlignmentDirection.Bottom);

            MenuItem miAlignVcenter = new MenuItem
            {
                Header = Resources.ITEM_MENU_ALIGN_VERTICAL
            };
            miAlignVcenter.Click += (s, e) => GetMainEditor().AlignSelection(this, AlignmentDirection.Vertical);

            MenuItem miAlignHcenter = new MenuItem
            {
                Header = Resources.ITEM_MENU_ALIGN_HORIZONTAL
            };
            miAlignHcenter.Click += (s, e) => GetMainEditor().AlignSelection(this, AlignmentDirection.Horizontal);

            // Width
            MenuItem miAlignWidth = new MenuItem
            {
                Header = Resources.ITEM_MENU_ALIGN_WIDTH
            };
            miAlignWidth.Click += (s, e) => GetMainEditor().AlignSelection(this, AlignmentDirection.Width);

            MenuItem miAlignHeight = new MenuItem
            {
                Header = Resources.ITEM_MENU_ALIGN_HEIGHT
            };
            miAlignHeight.Click += (s, e) => GetMainEditor().AlignSelection(this, AlignmentDirection.Height);

            MenuItem miAlignSize = new MenuItem
            {
                Header = Resources.ITEM_MENU_ALIGN_WIDTH_HEIGHT
            };
            miAlignSize.Click += (s, e) => GetMainEditor().AlignSelection(this, AlignmentDirection.Size);

            _alignMenuItem.Items.Add(miAlignLeft);
            _alignMenuItem.Items.Add(miAlignRight);
            _alignMenuItem.Items.Add(miAlignTop);
            _alignMenuItem.Items.Add(miAlignBottom);
            _alignMenuItem.Items.Add(miAlignVcenter);
            _alignMenuItem.Items.Add(miAlignHcenter);

            // A separator divides the position alignments from the size alignments.
            _alignMenuItem.Items.Add(new Separator());
            _alignMenuItem.Items.Add(miAlignWidth);
            _alignMenuItem.Items.Add(miAlignHeight);
            _alignMenuItem.Items.Add(miAlignSize);

            if (!GetMainEditor().IsShowMode)
            {
                _mainGrid.ContextMenu = new ContextMenu();
                _mainGrid.ContextMenu.Items.Add(miRemove);
                _mainGrid.ContextMenu.Items.Add(miCopy);
                _mainGrid.ContextMenu.Items.Add(_alignMenuItem);
                // Visibility is recomputed on every opening because the selection may have changed
                // since the item was last selected or deselected.
                _mainGrid.ContextMenuOpening += (s, e) => _alignMenuItem.Visibility = GetMainEditor().GetSelectedItems().Count > 1 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void onMainGridMouseDown(object sender, MouseButtonEventArgs e)
        {
            processMouseDown();
        }

        private void onRemove(object sender, RoutedEventArgs e)
        {
            GetMainEditor().RemoveSelectedItems();
        }

        protected virtual void onCopy(object sender, RoutedEventArgs e)
        {
            GetMainEditor().OnBeginCopy();
        }

        /// <summary>
        /// Does nothing when the state is unchanged. A selected item gets z-index Int32.MaxValue so
        /// it draws above its siblings, and deselecting returns it to the layer it had at creation.
        /// The handles and the move thumb's look follow _isSelected.
        /// </summary>
        public void Select(bool isSelected)
        {
            if (_isSelected != isSelected)
            {
                Canvas.SetZIndex(_mainGrid, isSelected ? Int32.MaxValue : _initialLayer);
                _resizeThumbList.ForEach(t => { t.Visibility = isSelected ? Visibility.Visible : Visibility.Collapsed;});
                _isSelected = isSelected;
                _moveThumb.InvalidateVisual();
                _alignMenuItem.Visibility = GetMainEditor().GetSelectedItems().Count > 1 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool Selected => _isSelected;

        /// <summary>
        /// Entry point for child elements that handle the press themselves, so clicks on inner
        /// content select the item the same way a click on the grid does.
        /// </summary>
        public void OnInnerMouseDown(MouseButtonEventArgs e)
        {
            processMouseDown();
        }

        /// <summary>
        /// Uses the requested Width and Height rather than the rendered size, so the rectangle
        /// shows the values last set through the constructor or Resize.
        /// </summary>
        public Rect GetVisualRectangle()
        {
            return new Rect(
                Canvas.GetLeft(_mainGrid), 
                Canvas.GetTop(_mainGrid), 
                _mainGrid.Width, 
                _mainGrid.Height);
        }

        //------------------------------------------------------
        //
        //  IEditorItem
        //
        //------------------------------------------------------

        #region IEditorItem implementation

        public ObvetixEditor GetMainEditor()
        {
            // The canvas must sit directly inside a ScrollViewer whose parent is the
            // ObvetixEditor. If the canvas parent is not a ScrollViewer, the as-cast yields null
            // and reading Parent throws a NullReferenceException.
            return (_parentCanvas.Parent as ScrollViewer).Parent as ObvetixEditor;
        }

        /// <summary>
        /// Offsets the canvas position and then copies the results into the dependency properties.
        /// Example: Left 20 with dx 5 becomes 25 in both places, and the callback writes the same
        /// 25 again.
        /// </summary>
        public void Move(double dx, double dy)
        {
            Canvas.SetLeft(_mainGrid, Canvas.GetLeft(_mainGrid) + dx);
            Canvas.SetTop(_mainGrid, Canvas.GetTop(_mainGrid) + dy);
            SetValue(LeftProperty, Canvas.GetLeft(_mainGrid));
            SetValue(TopProperty, Canvas.GetTop(_mainGrid));
        }

        /// <summary>
        /// A plain click with no drag and no Shift reduces the selection to this item. This
        /// completes the group-preserving logic in processMouseDown.
        /// </summary>
        public void OnInnerMouseUp(MouseButtonEventArgs e, bool wasDragged)
        {
            if (!wasDragged && Keyboard.Modifiers != ModifierKeys.Shift)
            {
                GetMainEditor().DeselectOthers(this);
            }
        }

        /// <summary>
        /// A null width or height leaves that dimension unchanged.
        /// </summary>
        public void Resize(double? width, double? height, VerticalAlignment vAlign, HorizontalAlignment hAlign)
        {
            if (width.HasValue)
            {
                _mainGrid.Width = width.Value;
            }
            if (height.HasValue)
            {
                _mainGrid.Height = height.Value;
            }
        }

        /// <summary>
        /// Unlike Move and setLocationForce, this writes only the Canvas attached properties, so
        /// TopProperty and LeftProperty keep their previous values.
        /// </summary>
        public void SetLocation(double? x, double? y)
        {
            if(x != null)
            {
                Canvas.SetLeft(_mainGrid, x.Value);
            }

            if(y != null)
            {
                Canvas.SetTop(_mainGrid, y.Value);
            }
        }

        /// <summary>
        /// Detaches the grid from the canvas, which removes the item's visuals and handlers from
        /// the display.
        /// </summary>
        public void Destroy()
        {
            _parentCanvas.Children.Remove(_mainGrid);
        }

        /// <summary>
        /// The element name is the full type name of the concrete class, and the four attributes
        /// hold the visual rectangle. Values are formatted with two decimals and a point, whatever
        /// the machine's culture, so 12.5 becomes "12.50".
        /// </summary>
        public virtual XElement Serialize()
        {
            // The element name is the runtime type, so the concrete subclass name appears in the
            // XML and overrides can add their own attributes to this element.
            var result = new XElement(this.GetType().FullName);
            var rect = GetVisualRectangle();

            result.SetAttributeValue("top", rect.Top.ToString("F2", CultureInfo.InvariantCulture));
            result.SetAttributeValue("left", rect.Left.ToString("F2", CultureInfo.InvariantCulture));
            result.SetAttributeValue("width", rect.Width.ToString("F2", CultureInfo.InvariantCulture));
            result.SetAttributeValue("height", rect.Height.ToString("F2", CultureInfo.InvariantCulture));

            return result;
        }

        /// <summary>
        /// The base returns null, so Clone yields null for every subclass that does not override
        /// this.
        /// </summary>
        protected virtual IEditorItem getClone()
        {
            return null;
        }

        /// <summary>
        /// ICloneable entry point. It forwards to getClone, which subclasses override to produce
        /// the actual copy.
        /// </summary>
        public object Clone()
        {
            return getClone();
        }

        public abstract Size GetMinimalSize();

        #endregion //IEditorItem implementation

        //------------------------------------------------------
        //
        //  Adapter support
        //
        //------------------------------------------------------

        /// <summary>
        /// Should adapt the element attributes(font size, etc.) 
        /// to the values specified in the DRAREREX.Misc.Msg
        /// </summary>
        /// <param name="message"></param>
        /// <param name="settings"></param>
        public abstract void Adapt(Msg message, AdaptSettings settings);
    }
}
