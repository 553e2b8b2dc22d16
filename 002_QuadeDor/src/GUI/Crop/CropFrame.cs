using System;
using System.Drawing;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Crop rectangle in image pixels drawn by the user (PhotoCropForm): a start point and an end
    /// point, kept inside MaxSize. The free frame takes any proportion.
    /// </summary>
    internal class CropFrame
    {
        protected Point _start;
        internal Guid Guid { get; }
        internal virtual string Name => "Free";
        internal Size MaxSize { get; set; }
        internal virtual bool IsValid => true;
        internal bool IsResizeEnabled { get; set; }
        internal Point Location { get; private protected set; }
        internal Size Size { get; private protected set; }

        internal CropFrame() : this(Guid.Empty) { }
        protected CropFrame(Guid guid) { Guid = guid; }

        internal void Reset()
        {
            Location = Point.Empty;
            Size = Size.Empty;
            IsResizeEnabled = false;
        }

        internal void SetStartPoint(Point p)
        {
            _start = clamp(p);
            Location = _start;
            Size = Size.Empty;
        }

        internal void SetEndPoint(Point p)
        {
            p = clamp(p);
            var size = fit(new Size(Math.Abs(p.X - _start.X), Math.Abs(p.Y - _start.Y)));
            // The frame grows from the start point towards the end point.
            Location = new Point(p.X < _start.X ? _start.X - size.Width : _start.X, p.Y < _start.Y ? _start.Y - size.Height : _start.Y);
            Size = size;
        }

        /// <summary>Moves the frame by offset, keeping it inside the image.</summary>
        internal void SetOffset(Size offset)
        {
            var x = Math.Max(0, Math.Min(Location.X + offset.Width, MaxSize.Width - Size.Width));
            var y = Math.Max(0, Math.Min(Location.Y + offset.Height, MaxSize.Height - Size.Height));
            Location = new Point(x, y);
        }

        /// <summary>Size the frame takes for a dragged size (the free frame keeps it).</summary>
        protected virtual Size fit(Size dragged) => dragged;

        Point clamp(Point p) => new Point(Math.Max(0, Math.Min(p.X, MaxSize.Width)), Math.Max(0, Math.Min(p.Y, MaxSize.Height)));
    }

    /// <summary>
    /// Frame of fixed proportion width:height; with a height it has that exact size in pixels
    /// and is valid only for images at least that large.
    /// </summary>
    internal class ProportionateCropFrame : CropFrame
    {
        readonly int _w, _h, _height;

        ProportionateCropFrame(Guid guid, int w, int h, int height) : base(guid) { _w = w; _h = h; _height = height; }

        internal static ProportionateCropFrame Create(string guid, int w, int h, int height) => new ProportionateCropFrame(new Guid(guid), w, h, height);

        internal override string Name => _height == 0 ? string.Format("{0}x{1}", _w, _h) : string.Format("{0}x{1} ({2}x{3})", _w, _h, fixedSize.Width, fixedSize.Height);

        internal override bool IsValid => fixedSize.Width <= MaxSize.Width && fixedSize.Height <= MaxSize.Height;

        Size fixedSize => new Size(_height * _w / _h, _height);

        protected override Size fit(Size dragged)
        {
            if (_height != 0)
                return fixedSize;
            // Width follows the drag; height keeps the proportion, both inside the image.
            var width = Math.Min(dragged.Width, MaxSize.Height * _w / _h);
            return new Size(width, width * _h / _w);
        }
    }

    /// <summary>Screen &lt;-&gt; image coordinates: image = (screen - offset) / scale.</summary>
    internal class CoordinateSystem
    {
        readonly SizeF _scale;
        readonly Size _offset;

        internal CoordinateSystem(SizeF scale, Size offset) { _scale = scale; _offset = offset; }

        internal Point ConvertPoint(Point screen) => new Point((int)((screen.X - _offset.Width) / _scale.Width), (int)((screen.Y - _offset.Height) / _scale.Height));

        internal Point ConvertPointBack(Point image) => new Point((int)(image.X * _scale.Width) + _offset.Width, (int)(image.Y * _scale.Height) + _offset.Height);

        internal Size ConvertSizeBack(Size image) => new Size((int)(image.Width * _scale.Width), (int)(image.Height * _scale.Height));
    }

    internal static class GeometryUtils
    {
        /// <summary>
        /// Scale that shows the image at no more than maxPart and, for small images, no less than
        /// minPart of the screen (parts 0..1, proportions kept; 1 when already within).
        /// </summary>
        internal static float GetAccommodationScale(Size image, Size screen, float minPart, float maxPart)
        {
            var fit = Math.Min((float)screen.Width / image.Width, (float)screen.Height / image.Height);
            var max = fit * maxPart;
            var min = fit * minPart;
            return Math.Max(min, Math.Min(1f, max));
        }

        internal static SizeF Multiply(SizeF size, float scale) => new SizeF(size.Width * scale, size.Height * scale);
    }
}
